/*
 * Builds a member selector for claims by flattening every family in the Session into
 * ClaimMemberModel entries and dropping the disabled ones. Each entry gets the plan of the mobile
 * member whose key matches its family key, and a flag telling whether it is the active member. The
 * picker is shown only for two or more entries and starts on the active member. Each selection
 * updates the title and is passed to the bound SelectedMemberChanged command; otherwise the picker
 * collapses to no height.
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
	public partial class ClaimMemberPicker : ContentView
	{
		public static readonly BindableProperty SelectedMemberChangedProperty = ToBindableProperty<ICommand>(nameof(SelectedMemberChanged), defaultValue: null, propertyChanged: (p, v) => { });

		public ICommand SelectedMemberChanged
		{
			get => (ICommand)GetValue(SelectedMemberChangedProperty);
			set => SetValue(SelectedMemberChangedProperty,value);
		}

		static BindableProperty ToBindableProperty<T>(string propertyName, object defaultValue, Action<MemberPicker, ICommand> propertyChanged)
		{
			return BindableProperty.Create(propertyName, typeof(T), typeof(MemberPicker), defaultValue, BindingMode.TwoWay,
										   null,
										   new BindableProperty.BindingPropertyChangedDelegate((bindable, oldValue, newValue) => { propertyChanged(bindable as MemberPicker, newValue as ICommand); }),
										   null, null, null);
		}
		
		public ClaimMemberPicker()
		{
			InitializeComponent();
			var session = DependencyService.Get<Session>();
			// When no mobile member matches a family key, FirstOrDefault returns a default pair
			// with a null Value, so ?.Plan passes a null plan rather than throwing. Disabled
			// entries are removed before the count decides whether the picker is visible.
			var availableMemberModels = session?.AvailableFamilies?.SelectMany(
				kvp => kvp.Value.Select(mmd => new ClaimMemberModel(mmd, session?.AvailableMobileMembers?.FirstOrDefault(amm => amm.Key == kvp.Key).Value?.Plan, mmd.Number == session.ActiveMemberNumber))).Where(cmm => !cmm.Disabled)?.ToList() ?? new List<ClaimMemberModel>();
			boxedPicker.IsVisible = availableMemberModels.Count > 1;
			if (boxedPicker.IsVisible)
			{
				boxedPicker.ItemsSource = availableMemberModels;
				// Matches on Number, so the first active-member entry across all families is
				// chosen, or none if it was filtered out as disabled.
				var defaultSelectedMember = availableMemberModels.FirstOrDefault(a => a?.Number == session.ActiveMemberNumber);
				boxedPicker.SelectedItem = defaultSelectedMember;
				boxedPicker.Title = defaultSelectedMember?.ToString();
				boxedPicker.SelectedIndexChanged = new Command(arg =>
				{
					var mm = arg as ClaimMemberModel;
					// Null-safe here, so a null argument clears the title and still runs the
					// command with null.
					boxedPicker.Title = mm?.ToString();
					SelectedMemberChanged?.Execute(mm);
				});
			}
			else
			{
				// Collapses the hidden picker so it takes no layout space.
				boxedPicker.Margin = 0;
				boxedPicker.Padding = 0;
				boxedPicker.HeightRequest = 0;
			}
		}


	}
}
