/*
 * Base for modal picker pages: callers add PickerViewModel options. Either an option's Finished
 * event or the Cancel nav-bar action closes the modal and raises this page's Finished with the
 * choice or with nulls.
 */
using GALNONIX.Mobile.Shared.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels
{
    public abstract class PickerPageViewModel<T> : BaseNavBarViewModel
    {
        public event PickerViewModel<T>.PickerFinishedEventHandler Finished;

        public PickerPageViewModel() : this(new DependencyServiceWrapper())
        {
        }

        public PickerPageViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            ActionButtonText = "Cancel";

            ShowHeaderBottomDividerBar = false;

            ShowFooter = false;

            // Cancel reports null text and a null selection, which is how listeners tell it apart
            // from a pick.
            NavBarActionCommand = new Command(async () =>
            {
                await Navigation.PopModalAsync();

                Finished?.Invoke(this, null, null);
            });
        }

        ObservableCollection<PickerViewModel<T>> options = new ObservableCollection<PickerViewModel<T>>();
        public ObservableCollection<PickerViewModel<T>> Options
        {
            get { return options; }
            private set { SetProperty(ref options, value); }
        }

        public void AddOption(PickerViewModel<T> option)
        {
            // Each add attaches a handler that forwards the option's Finished to FinishedAsync;
            // RemoveOption only takes the option out of Options.
            option.Finished += async (sender, selectedText, selected) =>
            {
                await FinishedAsync(sender, selectedText, selected);
            };

            Options.Add(option);
        }

        public void AddOptions(IEnumerable<PickerViewModel<T>> options)
        {
            foreach (var option in options)
            {
                AddOption(option);
            }
        }

        public void RemoveOption(PickerViewModel<T> option)
        {
            Options.Remove(option);
        }

        protected override Task CustomLoadAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Pops the modal before raising Finished, so listeners run once the picker is gone; the
        /// sender passed on is the tapped option, not this page.
        /// </summary>
        async Task FinishedAsync(object sender, string selectedText, PickerViewModel<T> selected)
        {
            await Navigation.PopModalAsync();

            Finished?.Invoke(sender, selectedText, selected);
        }
    }
}
