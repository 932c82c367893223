/*
 * Builds a member selector for bill payment from the shared Session, listing only the session's
 * mobile members that have online bill pay. The picker is shown only when there are at least two
 * such members. It starts on the session's active member, and each new selection updates the
 * picker title and passes the chosen BillPayAccountModel to the bound SelectedMemberChanged
 * command. With zero or one member, the picker is hidden and collapsed to no height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALNONIX.Mobile.TorbeMex.Models;

namespace GALNONIX.Mobile.TorbeMex.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BillingMemberPicker : ContentView
	{
		/// <summary>
		/// Registered two-way with a change callback that does nothing, so the command is only read
		/// when a selection is made.
		/// </summary>
		public static readonly BindableProperty SelectedMemberChangedProperty = ToBindableProperty<ICommand>(nameof(SelectedMemberChanged), defaultValue: null, propertyChanged: (p, v) => { });

		public ICommand SelectedMemberChanged
		{
			get => (ICommand)GetValue(SelectedMemberChangedProperty);
			set => SetValue(SelectedMemberChangedProperty, value);
		}

		static BindableProperty ToBindableProperty<T>(string propertyName, object defaultValue, Action<BillingMemberPicker, ICommand> propertyChanged)
		{
			return BindableProperty.Create(propertyName, typeof(T), typeof(MemberPicker), defaultValue, BindingMode.TwoWay,
										   null,
										   new BindableProperty.BindingPropertyChangedDelegate((bindable, oldValue, newValue) => { propertyChanged(bindable as BillingMemberPicker, newValue as ICommand); }),
										   null, null, null);
		}

		public BillingMemberPicker()
		{
			InitializeComponent();
			var session = DependencyService.Get<Session>();
			// If the session, its member map or the filtered result is null, the list is empty, so
			// the picker is hidden.
			var availableMobileMembers = session?.AvailableMobileMembers?.Where(m => m.Value.HasOnlineBillPay).Select(kvp => new BillPayAccountModel(kvp.Value))?.ToList() ?? new List<BillPayAccountModel>();
			boxedPicker.IsVisible = availableMobileMembers.Count > 1;
			// With exactly one bill-pay member there is nothing to choose, so this branch needs at
			// least two.
			if (boxedPicker.IsVisible )
			{
				boxedPicker.ItemsSource = availableMobileMembers;
				// Stays null if the active member lacks online bill pay, leaving the picker with
				// no selection and no title.
				var defaultSelectedMember = availableMobileMembers.FirstOrDefault(a => a.MobileMember.Number == session.ActiveMemberNumber);
				boxedPicker.SelectedItem = defaultSelectedMember;
				boxedPicker.Title = defaultSelectedMember?.ToString();
				boxedPicker.SelectedIndexChanged = new Command(arg =>
				{
					var mm = arg as BillPayAccountModel;
					// Uses mm without a null check, so the argument must be a BillPayAccountModel.
					boxedPicker.Title = mm.ToString();
					SelectedMemberChanged?.Execute(mm);
				});
			}
			else
			{
				// Zeroing margin, padding and height keeps the hidden picker from taking layout
				// space.
				boxedPicker.Margin = 0;
				boxedPicker.Padding = 0;
				boxedPicker.HeightRequest = 0;
			}
		}


	}
}
