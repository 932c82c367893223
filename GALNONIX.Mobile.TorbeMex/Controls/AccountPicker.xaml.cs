/*
 * Builds a dropdown of the session's mobile members and reports each new pick through the bindable
 * SelectedAccountChanged command. The constructor reads the session once, keeps only members whose
 * plan has a type short description, and wraps each in an AccountModel. With fewer than two such
 * accounts, the picker is collapsed and no selection handler is attached, so the command is never
 * executed.
 */
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Views;

namespace GALNONIX.Mobile.TorbeMex.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountPicker : ContentView
    {
        public static readonly BindableProperty SelectedAccountChangedProperty =
            AccountPicker.ToBindableProperty<ICommand>("SelectedAccountChanged", null, (p, v) => { });

        public AccountPicker()
        {
            InitializeComponent();

            // A null session yields an empty list below, which hides the picker.
            var session = DependencyService.Get<Session>();

            var availableMobileMembers = session?.AvailableMobileMembers
                ?.Where(d => d.Value?.Plan?.TypeShortDescription != null)
                .Select(d => new AccountModel(d.Value))
                .ToList() ?? new System.Collections.Generic.List<AccountModel>();

            this.boxedPicker.IsVisible = availableMobileMembers.Count > 1;

            // Hiding alone may leave a gap, so margin, padding and height are zeroed to collapse
            // the space fully.
            if (!this.boxedPicker.IsVisible)
            {
                this.boxedPicker.Margin = 0;
                this.boxedPicker.Padding = 0;
                this.boxedPicker.HeightRequest = 0;
                return;
            }

            this.boxedPicker.ItemsSource = availableMobileMembers;
            
            // The session is non-null here, because more than one account can only come from it;
            // if the active member was filtered out, this is null and the title is cleared.
            var selectedAccount = availableMobileMembers.FirstOrDefault(a => a.MobileMember.Number == session.ActiveMemberNumber);
            this.boxedPicker.SelectedItem = selectedAccount;
            this.boxedPicker.Title = selectedAccount?.ToString();

            // The handler's argument is the picked item; the command receives its MobileMember, or
            // null if the item is not an AccountModel.
            this.boxedPicker.SelectedIndexChanged = new Command<object>(arg =>
            {
                var selectedAccountModel = arg as AccountModel;
                var selectedMember = selectedAccountModel?.MobileMember;
                this.boxedPicker.Title = selectedAccountModel?.ToString();
                this.SelectedAccountChanged?.Execute(selectedMember);
            });
        }

        public ICommand SelectedAccountChanged
        {
            get { return (ICommand)this.GetValue(SelectedAccountChangedProperty); }
            set { this.SetValue(SelectedAccountChangedProperty, value); }
        }

        /// <summary>
        /// T sets the property type, but the change callback always casts the new value to
        /// ICommand; properties made here default to two-way binding.
        /// </summary>
        private static BindableProperty ToBindableProperty<T>(string propertyName, object defaultValue, System.Action<AccountPicker, ICommand> propertyChanged)
        {
            return BindableProperty.Create(propertyName, typeof(T), typeof(AccountPicker), defaultValue,
                BindingMode.TwoWay, null, (bindable, oldValue, newValue) => propertyChanged.Invoke(bindable as AccountPicker, newValue as ICommand));
        }
    }
}
