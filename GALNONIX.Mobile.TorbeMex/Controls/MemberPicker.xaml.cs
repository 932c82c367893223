/*
 * Builds a picker of account members from the Session registered with DependencyService by pairing
 * each family's entries with that family's mobile member. It preselects the active member and
 * passes later picks to the bindable SelectedMemberChanged command. With no members, the picker is
 * collapsed and no handler is attached.
 */
using System;
using GALNONIX.Mobile.Shared.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Services;
using System.Linq;
using System.Windows.Input;

namespace GALNONIX.Mobile.TorbeMex.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberPicker : ContentView
    {
        public ICommand SelectedMemberChanged
        {
            get { return (ICommand)GetValue(SelectedMemberChangedProperty); }
            set { SetValue(SelectedMemberChangedProperty, value); }
        }

        public static readonly BindableProperty SelectedMemberChangedProperty =
            ToBindableProperty<ICommand>(
                nameof(SelectedMemberChanged),
                null,
                (p, v) => { });

        static BindableProperty ToBindableProperty<T>(string propertyName, object defaultValue, Action<MemberPicker, ICommand> propertyChanged)
        {
            // The old value is dropped, and the callback receives the control plus the new value
            // cast to ICommand, or null when it is not a command.
            return BindableProperty.Create(propertyName, typeof(T), typeof(MemberPicker), defaultValue, BindingMode.TwoWay, null, (BindableObject, oldValue, newValue) => propertyChanged(BindableObject as MemberPicker, newValue as ICommand));
        }

        public MemberPicker()
        {
            InitializeComponent();

            var s = DependencyService.Get<Session>();
            var ami = s
                ?.AvailableFamilies?
                .SelectMany(kvp => 
                    {
                        // When no key matches, mm is the Value of a default pair rather than an
                        // error.
                        var mm = s
                            ?.AvailableMobileMembers
                            ?.FirstOrDefault(amm => amm.Key == kvp.Key).Value;
                        return kvp.Value.Select(mmd =>
                        {
                            return new AccountMemberModel(mm, mmd);
                        });
                    }).ToList() ?? new System.Collections.Generic.List<AccountMemberModel>();

            boxedPicker.IsVisible = ami.Count > 0;
            if (!boxedPicker.IsVisible)
            {
                // Zeroing these keeps the hidden picker from taking layout space.
                boxedPicker.Margin = 0;
                boxedPicker.Padding = 0;
                boxedPicker.HeightRequest = 0;
                return;
            }
            boxedPicker.ItemsSource = ami;
            // The list is non-empty here only when s was non-null, so s is used directly.
            // SelectedItem stays null if no Number matches the active member.
            var item = boxedPicker.SelectedItem = ami.FirstOrDefault(a => a.MobileMemberDemographics?.Number == s.ActiveMemberNumber);
            boxedPicker.Title = item?.ToString();

            boxedPicker.SelectedIndexChanged = new Command(arg =>
            {
                var amdm = arg as AccountMemberModel;
                boxedPicker.Title = amdm?.ToString();
                // A null command leaves only the title updated.
                SelectedMemberChanged?.Execute(amdm);
            });
        }
    }
}
