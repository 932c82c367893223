/*
 * Base for modal search pages. Typed text goes through GetCannotSearchReason and then the
 * subclass's SearchAsync, and the results replace every non-static option while static ones stay.
 * Picking an option, or the Cancel nav-bar action, pops the modal and raises this page's Finished
 * with the choice or null. Subclasses override GetCannotSearchReason and GetResultMessage to
 * change the length rule and the instruction text.
 */
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels
{
    public abstract class TextSearchPageViewModel<T> : BaseNavBarViewModel
    {
        private string instructions;
        private bool isInstructions;
        private string searchText;

        public event TextSearchViewModel<T>.TextSearchFinishedEventHandler Finished;

        /// <summary>
        /// Overloads without models pass an empty list; the header-and-models overload leaves
        /// instructions null, so IsInstructions starts false.
        /// </summary>
        public TextSearchPageViewModel() : this(new DependencyServiceWrapper(), null, null, new List<TextSearchViewModel<T>>())
        {
        }

        public TextSearchPageViewModel(string headerText, string instructionText) : this(new DependencyServiceWrapper(), headerText, instructionText, new List<TextSearchViewModel<T>>())
        {
        }

        public TextSearchPageViewModel(string headerText, List<TextSearchViewModel<T>> initialModels) : this(new DependencyServiceWrapper(),headerText, null, initialModels)
        {
        }

        public TextSearchPageViewModel(IDependencyService dependencyService, string headerText, string instructionText, List<TextSearchViewModel<T>> initialModels) : base(dependencyService)
        {
            HeaderText = headerText;

            Instructions = instructionText;

            IsInstructions = !string.IsNullOrWhiteSpace(instructionText);

            ActionButtonText = "Cancel";

            ShowHeaderBottomDividerBar = false;

            ShowFooter = false;

            // Options already exists here because field initializers run before the constructor
            // body; initial models get the same Finished forwarding as search results.
            initialModels?.ForEach(m =>
            {
                m.Finished += async (s, e) =>
                {
                    await FinishedAsync(s, e);
                };

                Options.Add(m);
            });

            NavBarActionCommand = new Command(async () =>
            {
                await Navigation.PopModalAsync();

                Finished?.Invoke(this, null);
            });
        }

        public string Instructions
        {
            get { return instructions; }
            private set { SetProperty(ref instructions, value); }
        }

        public bool IsInstructions
        {
            get { return isInstructions; }
            private set { SetProperty(ref isInstructions, value); }
        }

        ObservableCollection<TextSearchViewModel<T>> options = new ObservableCollection<TextSearchViewModel<T>>();
        public ObservableCollection<TextSearchViewModel<T>> Options
        {
            get { return options; }
            private set { SetProperty(ref options, value); }
        }

        public abstract Task<Errorable<List<TextSearchViewModel<T>>>> SearchAsync(string text);

        /// <summary>
        /// Returns null to allow a search, an empty string to skip it silently, or a message to
        /// show as a toast. The default skips text that is blank or shorter than four characters:
        /// "abc" is skipped and "abcd" searches.
        /// </summary>
        public virtual string GetCannotSearchReason(TextChangedEventArgs args)
        {
            return string.IsNullOrWhiteSpace(args.NewTextValue)
                || args.NewTextValue.Length < 4
                        ? string.Empty : null;
        }

        public virtual string GetResultMessage(int resultCount)
        {
            return null;
        }

        public ICommand TextChangedCommand => new Command<TextChangedEventArgs>(async args =>
       {
           // Remembers the latest text so that an older search finishing late can be detected
           // after its await.
           searchText = args.NewTextValue;
           var cannotSearchReason = GetCannotSearchReason(args);

           if (cannotSearchReason != null)
           {
               if (!string.IsNullOrWhiteSpace(cannotSearchReason))
               {
                   dependencyService.Get<GALNONIX.Mobile.Shared.Helpers.Launcher>().Toast(cannotSearchReason);
               }
               return;
           }

           var searchResult = await SearchAsync(args.NewTextValue);
           // Drops stale results: if "abcd" is still searching when the text becomes "abcde",
           // searchText no longer matches and the "abcd" results are ignored. On an error, or when
           // a search is skipped, the current options stay as they are.
           if (searchResult.IsError() || searchText != args.NewTextValue)
           {
               return;
           }

           // ToList copies the matches first so that items can be removed from Options during the
           // loop.
           foreach (var initial in Options.Where(l => !l.IsStatic).ToList())
           {
               Options.Remove(initial);
           }

           foreach (var model in searchResult.Model)
           {
               model.Finished += async (s, e) =>
               {
                   await FinishedAsync(s, e);
               };

               Options.Add(model);
           }

           // A null message leaves the current instructions unchanged; any other value replaces
           // them and makes them visible.
           var resultMessage = GetResultMessage(searchResult.Model.Count);
           if (resultMessage != null)
           {
               Instructions = resultMessage;
               IsInstructions = true;
           }
       });

        protected override Task CustomLoadAsync()
        {
            return Task.CompletedTask;
        }

        async Task FinishedAsync(object sender, TextSearchViewModel<T> selected)
        {
            await Navigation.PopModalAsync();

            Finished?.Invoke(sender, selected);
        }
    }
}
