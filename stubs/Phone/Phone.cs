// Part of the phone stand-in (the Android/iOS platform projects are missing): it starts the app's own
// App, shows the current page as numbered text and carries out what the user does on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Services;
using GALNONIX.Mobile.TorbeMex;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Services;
using Xamarin.Forms;

namespace TorbeMex.Phone
{
    public class Phone
    {
        public static Phone Current { get; private set; }

        public static readonly string Commands = "tap N [text in row N] | type N text | pick N item | toggle N | scroll N | menu N item | follow N address | push TYPE [KEY [LINK]] | back | answer text | finger pass|fail | position LAT LON|off | quit";

        readonly MainLoop loop = new MainLoop();
        readonly List<string> notices = new List<string>();
        readonly List<object> shown = new List<object>();
        Dialog dialog;

        public TimeSpan SettleLimit { get; set; } = TimeSpan.FromSeconds(30);

        public Application App { get; private set; }

        public static Phone Start(EnvironmentType environment)
        {
            var phone = new Phone();
            Current = phone;
            phone.loop.IsWaitingForUser = () => phone.dialog != null;
            SynchronizationContext.SetSynchronizationContext(phone.loop);
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("en-US");

            DependencyService.Reset();
            DependencyService.Register<IDeviceInfo, PhoneDeviceInfo>();
            DependencyService.Register<IAppInfo, PhoneAppInfo>();
            DependencyService.Register<IBiometrics, PhoneBiometrics>();
            DependencyService.Register<IPushNotificationApi, PhonePushNotificationApi>();
            DependencyService.Register<IWalletApi, PhoneWalletApi>();
            DependencyService.Register<IDevicePositionApi, PhonePosition>();
            DependencyService.Register<IToaster, PhoneToaster>();
            Device.OpenUriHandler = uri => phone.Notice("Opened: " + uri);
            Page.AlertHandler = async (page, title, message, accept, cancel) => accept != null && await phone.Ask(new Dialog(title, message, cancel, accept)) == accept;
            Page.ActionSheetHandler = (page, title, cancel, destruction, buttons) =>
                phone.Ask(new Dialog(title, null, cancel, new[] { destruction }.Concat(buttons).ToArray()));

            phone.App = new App(environment);
            phone.loop.Settle(phone.SettleLimit);
            return phone;
        }

        public void Notice(string text)
        {
            lock (notices)
            {
                notices.Add(text);
            }
        }

        Task<string> Ask(Dialog question)
        {
            dialog = question;
            return question.Answer.Task;
        }

        // Carries out one command, lets the app's work settle and returns the screen.
        public string Do(string command)
        {
            var parts = (command ?? "").Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            var verb = parts.FirstOrDefault()?.ToLowerInvariant();
            string error = null;
            try
            {
                switch (verb)
                {
                    case "tap": Tap(Target(parts), parts.Length > 2 ? parts[2] : null); break;
                    case "type": Type(Target(parts), parts.Length > 2 ? parts[2] : ""); break;
                    case "pick": Pick(Target(parts), parts.Length > 2 ? parts[2] : ""); break;
                    case "toggle": Toggle(Target(parts)); break;
                    case "scroll": Scroll(Target(parts)); break;
                    case "menu": Menu(Target(parts), parts.Length > 2 ? parts[2] : ""); break;
                    case "push": Push(parts.Skip(1).FirstOrDefault(), parts.Length > 2 ? parts[2] : null); break;
                    case "follow": Follow(Target(parts), parts.Length > 2 ? parts[2] : ""); break;
                    case "position": SetPosition(parts.Skip(1).ToArray()); break;
                    case "back": Back(); break;
                    case "answer": Answer(string.Join(" ", parts.Skip(1))); break;
                    case "finger":
                        PhoneBiometrics.NextScanPasses = parts.ElementAtOrDefault(1) != "fail";
                        // the app's work on the scan counts until it ends, so that Settle waits for it
                        loop.OperationStarted();
                        ((PhoneBiometrics)DependencyService.Get<IBiometrics>()).TouchAsync().ContinueWith(_ => loop.OperationCompleted());
                        break;
                    case null: break;
                    default: error = "Commands: " + Commands; break;
                }
            }
            catch (PhoneException e)
            {
                error = e.Message;
            }
            loop.Settle(SettleLimit);
            var screen = Screen();
            return error == null ? screen : error + "\n" + screen;
        }

        object Target(string[] parts)
        {
            if (parts.Length < 2 || !int.TryParse(parts[1], out var number) || number < 1 || number > shown.Count)
                throw new PhoneException($"There is no element {parts.ElementAtOrDefault(1)} on the screen.");
            return shown[number - 1];
        }

        // "tap N text": the button or tappable view in row N that shows the text
        void Tap(object target, string inner)
        {
            if (dialog != null)
                throw new PhoneException("Answer the dialog first.");
            if (inner != null)
            {
                var cell = (target as ListRow)?.Cell
                    ?? throw new PhoneException("Only a row of a list has elements of its own to tap.");
                var views = Descendants(cell).OfType<View>().Where(v => v.IsVisible).ToList();
                var button = views.OfType<Button>().FirstOrDefault(b => string.Equals(b.Text, inner, StringComparison.OrdinalIgnoreCase));
                var tappable = views.LastOrDefault(v => Taps(v).Any() && Collapsed(new[] { v }).IndexOf(inner, StringComparison.OrdinalIgnoreCase) >= 0);
                if (button != null)
                    button.SendClicked();
                else if (tappable != null)
                    Taps(tappable).ToList().ForEach(tap => tap.SendTapped(tappable));
                else
                    throw new PhoneException($"Row {((ListRow)target).Index + 1} of that list has nothing '{inner}' to tap.");
                return;
            }
            switch (target)
            {
                case Button button:
                    button.SendClicked();
                    break;
                case ListRow row:
                    row.List.NotifyRowTapped(row.Index);
                    if (row.Cell is ViewCell cell && Tappable(cell.View) is View tappable)
                        foreach (var tap in Taps(tappable).ToList())
                            tap.SendTapped(tappable);
                    break;
                case View view when Taps(view).Any():
                    foreach (var tap in Taps(view).ToList())
                        tap.SendTapped(view);
                    break;
                default:
                    throw new PhoneException("That element can't be tapped.");
            }
        }

        void Type(object target, string text)
        {
            switch (target)
            {
                case Entry entry when entry.IsEnabled:
                    entry.Focus();
                    entry.Text = text;
                    entry.Unfocus();
                    break;
                case Editor editor when editor.IsEnabled:
                    editor.Text = text;
                    break;
                default:
                    throw new PhoneException("That element takes no text.");
            }
        }

        void Pick(object target, string item)
        {
            switch (target)
            {
                case Picker picker:
                    var items = PickerItems(picker);
                    var index = items.FindIndex(i => string.Equals(i, item, StringComparison.OrdinalIgnoreCase));
                    if (index < 0)
                        throw new PhoneException($"The picker has no item '{item}'.");
                    picker.SelectedIndex = index;
                    break;
                case DatePicker datePicker when DateTime.TryParse(item, out var date):
                    datePicker.Focus();
                    datePicker.Date = date;
                    datePicker.Unfocus();
                    break;
                default:
                    throw new PhoneException("That element has nothing to pick.");
            }
        }

        // scrolls the list that row N is in to its end: its last row comes into view
        void Scroll(object target)
        {
            if (!(target is ListRow row))
                throw new PhoneException("That element is not a row of a list.");
            var items = row.List.ItemsSource?.Cast<object>().ToList();
            if (items != null && items.Count > 0)
                row.List.SendItemAppearing(items[items.Count - 1]);
        }

        // chooses an item of the menu that a long press on row N shows
        void Menu(object target, string item)
        {
            var cell = (target as ListRow)?.Cell
                ?? throw new PhoneException("That element is not a row of a list.");
            var menuItem = cell.ContextActions.FirstOrDefault(m => string.Equals(m.Text, item, StringComparison.OrdinalIgnoreCase))
                ?? throw new PhoneException("The row's menu has: " + string.Join(", ", cell.ContextActions.Select(m => m.Text)));
            menuItem.Activate();
        }

        // a push notification arrives, as the platform hands it on: "push TYPE [KEY [LINK]]" ("-": no key)
        void Push(string actionType, string rest)
        {
            var api = DependencyService.Get<IPushNotificationApi>();
            if (string.IsNullOrEmpty(actionType) || api?.OnPushNotificationReceived == null)
                throw new PhoneException(actionType == null ? "Say: push TYPE [KEY [LINK]]." : "The app takes no push notifications.");
            var keyAndLink = (rest ?? "").Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            api.OnPushNotificationReceived(new PushNotificationModel
            {
                ActionType = actionType, ActionKey = keyAndLink.ElementAtOrDefault(0) is "-" ? null : keyAndLink.ElementAtOrDefault(0),
                ActionLink = keyAndLink.ElementAtOrDefault(1), CameFromBackground = true,
            });
            Notice($"Push delivered: {actionType} {rest}".TrimEnd());
        }

        // follows a link in web view N to the address
        void Follow(object target, string address)
        {
            if (!(target is WebView webView))
                throw new PhoneException("That element is not a web view.");
            if (!webView.SendNavigating(address))
                Notice("The app kept the web view from opening " + address);
        }

        void SetPosition(string[] where)
        {
            if (where.Length == 1 && where[0] == "off")
                PhonePosition.Current = null;
            else if (where.Length == 2 && double.TryParse(where[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                && double.TryParse(where[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
                PhonePosition.Current = new Position(latitude, longitude);
            else
                throw new PhoneException("Say: position LAT LON, or position off.");
        }

        void Toggle(object target)
        {
            if (!(target is Switch toggle))
                throw new PhoneException("That element is not a switch.");
            toggle.IsToggled = !toggle.IsToggled;
        }

        void Back()
        {
            if (dialog != null)
            {
                Answer(dialog.Cancel);
                return;
            }
            var modal = App.MainPage.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                    App.MainPage.Navigation.PopModalAsync();
                return;
            }
            var page = CurrentPage();
            if (page.SendBackButtonPressed())
                return;
            if (App.MainPage is NavigationPage navigationPage && navigationPage.Navigation.NavigationStack.Count > 1)
                navigationPage.PopAsync();
        }

        void Answer(string text)
        {
            var question = dialog ?? throw new PhoneException("There is no dialog to answer.");
            var choice = question.Buttons.FirstOrDefault(b => string.Equals(b, text, StringComparison.OrdinalIgnoreCase))
                ?? throw new PhoneException("Answer with one of: " + string.Join(", ", question.Buttons));
            dialog = null;
            question.Answer.SetResult(choice);
        }

        Page CurrentPage()
        {
            Page page = App.MainPage.Navigation.ModalStack.LastOrDefault() ?? App.MainPage;
            while (page is NavigationPage navigationPage && navigationPage.CurrentPage != null)
                page = navigationPage.CurrentPage;
            return page;
        }

        // The current page as text: its title, then each visible element with its number.
        public string Screen()
        {
            var text = new StringBuilder();
            lock (notices)
            {
                notices.ForEach(n => text.AppendLine("* " + n));
                notices.Clear();
            }
            shown.Clear();
            var page = CurrentPage();
            text.AppendLine($"== {page.Title ?? page.GetType().Name} ==");
            Show(page, text);
            if (dialog != null)
            {
                text.AppendLine($"-- {dialog.Title} --");
                if (!string.IsNullOrEmpty(dialog.Message))
                    text.AppendLine(dialog.Message);
                text.AppendLine("answer: " + string.Join(" | ", dialog.Buttons));
            }
            return text.ToString();
        }

        void Show(Element element, StringBuilder text)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Label label:
                    // icon-font glyphs (private use characters) have no font here
                    var words = System.Text.RegularExpressions.Regex.Replace(label.Text ?? label.FormattedText?.ToString() ?? "", "[\uE000-\uF8FF]", "");
                    if (!string.IsNullOrWhiteSpace(words))
                        Line(text, label, Taps(label).Any() ? $"({words.Trim()})" : words.Trim());
                    return;
                case Button button:
                    Line(text, button, $"[ {button.Text} ]" + (button.IsEnabled ? "" : " (disabled)"));
                    return;
                case Entry entry:
                    var value = entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text;
                    Line(text, entry, $"Entry \"{value}\"" + (string.IsNullOrEmpty(entry.Placeholder) ? "" : $" ({entry.Placeholder})"));
                    return;
                case Editor editor:
                    Line(text, editor, $"Editor \"{editor.Text}\"" + (string.IsNullOrEmpty(editor.Placeholder) ? "" : $" ({editor.Placeholder})"));
                    return;
                case Switch toggle:
                    Line(text, toggle, "Switch " + (toggle.IsToggled ? "on" : "off"));
                    return;
                case Picker picker:
                    Line(text, picker, $"Picker {picker.Title}: {picker.SelectedItem ?? PickerItems(picker).ElementAtOrDefault(picker.SelectedIndex)} [{string.Join(" | ", PickerItems(picker))}]");
                    return;
                case DatePicker datePicker:
                    Line(text, datePicker, $"Date {datePicker.Date:yyyy-MM-dd}");
                    return;
                case Image image:
                    if (image.Source != null)
                        Line(text, image, Taps(image).Any() ? $"(Image {Describe(image.Source)})" : $"Image {Describe(image.Source)}");
                    return;
                case WebView webView:
                    Line(text, webView, "WebView " + System.Text.RegularExpressions.Regex.Replace($"{webView.ShownAddress}", "base64,[A-Za-z0-9+/=]{16,}", "base64,..."));
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        text.AppendLine("(loading...)");
                    return;
                case ListView list:
                    ShowRows(list, text);
                    return;
                case View view when Taps(view).Any():
                    Line(text, view, $"({Collapsed(view.LogicalChildren)})");
                    return;
            }
            foreach (var child in element.LogicalChildren.ToList())
                Show(child, text);
        }

        void ShowRows(ListView list, StringBuilder text)
        {
            if (list.Header is Element header)
                Show(header, text);
            // a row set off in colour (a highlight): its background is not the one the list and the other rows have
            var backgrounds = list.TemplatedItems.Select(c => (c as ViewCell)?.View?.BackgroundColor ?? Color.Default).ToList();
            var usual = backgrounds.Contains(list.BackgroundColor) ? list.BackgroundColor
                : backgrounds.GroupBy(b => b).OrderByDescending(g => g.Count()).Select(g => g.Key).FirstOrDefault();
            for (var i = 0; i < list.TemplatedItems.Count; i++)
            {
                var cell = list.TemplatedItems[i];
                var content = cell is TextCell textCell ? $"{textCell.Text} {textCell.Detail}" : Collapsed(cell.LogicalChildren);
                var highlight = backgrounds[i].IsDefault || backgrounds[i].A == 0 || backgrounds[i] == usual ? "" : "(highlighted) ";
                var menu = cell.ContextActions.Count == 0 ? "" : $" {{menu: {string.Join(", ", cell.ContextActions.Select(m => m.Text))}}}";
                Line(text, new ListRow(list, i), "> " + highlight + content + menu);
            }
            if (list.Footer is Element footer)
                Show(footer, text);
        }

        // the elements of a tappable view or a row as one line, not numbered on their own
        string Collapsed(IEnumerable<Element> elements)
        {
            var inner = new StringBuilder();
            var before = shown.Count;
            foreach (var element in elements.ToList())
                Show(element, inner);
            shown.RemoveRange(before, shown.Count - before);
            return string.Join(" ", inner.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0)
                .Select(l => l.StartsWith("[") && l.Contains("] ") ? l.Substring(l.IndexOf("] ") + 2) : l));
        }

        void Line(StringBuilder text, object target, string line)
        {
            shown.Add(target);
            text.AppendLine($"[{shown.Count}] {line}");
        }

        // an image made from bytes is told by what they hold: a PNG by its size and its text chunks
        static string Describe(ImageSource source)
        {
            if (!(source is StreamImageSource streamSource) || source.ToString() != "stream")
                return source.ToString();
            var bytes = new System.IO.MemoryStream();
            using (var stream = streamSource.Stream())
                stream?.CopyTo(bytes);
            var b = bytes.ToArray();
            if (b.Length < 24 || Encoding.ASCII.GetString(b, 1, 3) != "PNG")
                return $"stream ({b.Length} bytes)";
            int BigEndian(int at) => b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
            var text = new StringBuilder($"stream (PNG {BigEndian(16)}x{BigEndian(20)}");
            for (var at = 8; at + 12 <= b.Length; at += BigEndian(at) + 12)
                if (Encoding.ASCII.GetString(b, at + 4, 4) == "tEXt")
                    text.Append(", " + Encoding.Latin1.GetString(b, at + 8, BigEndian(at)).Replace('\0', ':'));
            return text + ")";
        }

        static IEnumerable<Element> Descendants(Element element) =>
            element.LogicalChildren.SelectMany(child => new[] { child }.Concat(Descendants(child)));

        static IEnumerable<TapGestureRecognizer> Taps(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>();

        // what a finger on a row meets: the outermost view in it that takes taps
        static View Tappable(Element element) =>
            element is View view && Taps(view).Any() ? view : element?.LogicalChildren.Select(Tappable).FirstOrDefault(v => v != null);

        static List<string> PickerItems(Picker picker)
        {
            return picker.Items.ToList();
        }

        sealed class ListRow
        {
            public ListRow(ListView list, int index)
            {
                List = list;
                Index = index;
            }

            public ListView List { get; }
            public int Index { get; }
            public Cell Cell => List.TemplatedItems.ElementAtOrDefault(Index);
        }

        sealed class Dialog
        {
            public Dialog(string title, string message, string cancel, params string[] others)
            {
                Title = title;
                Message = message;
                Cancel = cancel;
                Buttons = others.Concat(new[] { cancel }).Where(b => b != null).ToArray();
            }

            public string Title { get; }
            public string Message { get; }
            public string Cancel { get; }
            public string[] Buttons { get; }
            public TaskCompletionSource<string> Answer { get; } = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        sealed class PhoneException : Exception
        {
            public PhoneException(string message) : base(message) { }
        }
    }
}
