/*
 * Wraps one search result or fixed entry around a model value for TextSearchPageViewModel. Tapping
 * an item highlights it, clears the previous item's highlight and raises Finished with itself.
 * Static items are drawn in the theme's primary color and are kept when the page replaces results
 * after a new search.
 */
using GALNONIX.Mobile.Shared.Helpers;
using System.Windows.Input;
using Xamarin.Forms;
using GALNONIX.Mobile.Shared.Services;

namespace GALNONIX.Mobile.TorbeMex.ViewModels
{
    public class TextSearchViewModel<T> : ObservableObject
    {
        private readonly IDependencyService dependencyService;

        /// <summary>
        /// Shared by all instances with the same T, so only the most recently tapped item keeps the
        /// Gray2 background.
        /// </summary>
        private static TextSearchViewModel<T> PreviouslySelected;

        string text;
        bool isStatic;

        public event TextSearchFinishedEventHandler Finished;

        public delegate void TextSearchFinishedEventHandler(object sender, TextSearchViewModel<T> selected);

        public T Model { get; private set; }

        /// <summary>
        /// The two-argument form creates a non-static item; both short forms resolve services
        /// through DependencyServiceWrapper.
        /// </summary>
        public TextSearchViewModel(T model, string text) : this(new DependencyServiceWrapper(), model, text, false)
        {
        }
        public TextSearchViewModel(T model, string text, bool isStatic) : this(new DependencyServiceWrapper(), model, text, isStatic)
        {
        }

        Color backgroundColor = Color.Transparent;
        public Color BackgroundColor
        {
            get { return backgroundColor; }
            set { SetProperty(ref backgroundColor, value); }
        }

        public string Text
        {
            get { return text; }
            set { SetProperty(ref text, value); }
        }

        public bool IsStatic
        {
            get { return isStatic; }
            set { SetProperty(ref isStatic, value); }
        }

        Color textColor = Color.Black;
        public Color TextColor
        {
            get { return textColor; }
            set { SetProperty(ref textColor, value); }
        }



        public ICommand OnTapped =>
            new Command<object>(selected =>
            {
                // There is no selectable check here, so every tap raises Finished.
                if (PreviouslySelected != null)
                {
                    PreviouslySelected.BackgroundColor = Color.Transparent;
                }

                PreviouslySelected = this;

                BackgroundColor = (Color)Application.Current.Resources["Gray2"];

                Finished?.Invoke(this, this);
            });


        public TextSearchViewModel(IDependencyService dependencyService, T model, string text, bool isStatic)
        {
            this.dependencyService = dependencyService;

            Model = model;

            IsStatic = isStatic;
            // Themer is looked up only for static items, so the service must supply it when
            // isStatic is true.
            if (isStatic)
            {
                TextColor = this.dependencyService.Get<GALNONIX.Mobile.Shared.Themer>().PrimaryColor;
            }

            Text = text;
        }
    }
}
