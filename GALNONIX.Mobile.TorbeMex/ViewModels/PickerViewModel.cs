/*
 * Wraps one picker choice around a model value and gives it bindable display properties. Tapping a
 * selectable item highlights it, clears the last tapped item's highlight and raises Finished with
 * its text.
 */
using System.Windows.Input;
using Xamarin.Forms;
using GALNONIX.Mobile.Shared.Helpers;

namespace GALNONIX.Mobile.TorbeMex.ViewModels
{
    public class PickerViewModel<T> : ObservableObject
    {
        /// <summary>
        /// Static per closed generic type, so every instance with the same T shares it, across
        /// pickers too; it holds the last tapped item so only that one stays highlighted.
        /// </summary>
        static PickerViewModel<T> PreviouslySelected;

        public event PickerFinishedEventHandler Finished;

        public delegate void PickerFinishedEventHandler(object sender, string selectedText, PickerViewModel<T> selected);

        public T Model { get; private set; }

        Color backgroundColor = Color.Transparent;
        public Color BackgroundColor
        {
            get { return backgroundColor; }
            set { SetProperty(ref backgroundColor, value); }
        }

        string text;
        public string Text
        {
            get { return text; }
            set { SetProperty(ref text, value); }
        }

        Color textColor = Color.Black;
        public Color TextColor
        {
            get { return textColor; }
            set { SetProperty(ref textColor, value); }
        }

        /// <summary>
        /// Starts at the named size Default; the TypeConverter lets XAML assign named sizes as
        /// strings.
        /// </summary>
        double fontSize = "Default".ToFontSize();
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get { return fontSize; }
            set { SetProperty(ref fontSize, value); }
        }

        FontAttributes fontAttributes;
        public FontAttributes FontAttributes
        {
            get { return fontAttributes; }
            set { SetProperty(ref fontAttributes, value); }
        }

        bool isSelectable;
        public bool IsSelectable
        {
            get { return isSelectable; }
            set { SetProperty(ref isSelectable, value); }
        }

        public ICommand OnTapped =>
            new Command<object>(selected =>
            {
                // Items whose IsSelectable is false, which is the default, ignore taps entirely:
                // they get no highlight and raise no Finished.
                if (!IsSelectable) return;

                if (PreviouslySelected != null)
                {
                    PreviouslySelected.BackgroundColor = Color.Transparent;
                }

                PreviouslySelected = this;

                // Gray2 must be defined in the application resources, or the lookup throws.
                BackgroundColor = (Color) Application.Current.Resources["Gray2"];

                Finished?.Invoke(this, Text, this);
            });

        public PickerViewModel(T model)
        {
            Model = model;
        }
    }
}
