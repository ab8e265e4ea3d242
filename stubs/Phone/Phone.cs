// Phone stand-in (the host's part): starts ZALROZA's App, shows its screen as text, and carries
// out a person's taps, typing, picks, swipes, tab changes, back and answers to alerts, prompts
// and popups, as a phone and the Forms renderers would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZALROZA.Phone
{
    /// <summary>A command the phone can't carry out, such as a tap on a view that isn't there.</summary>
    public class PhoneException : Exception
    {
        public PhoneException(string message) : base(message) { }
    }

    public class Phone
    {
        static Phone current;

        public readonly UiThread Ui = new UiThread();
        public TimeSpan Timeout = TimeSpan.FromSeconds(30);
        public AlertArguments Alert;
        public PromptArguments Prompt;
        public BasePopup Popup;
        Page shown;

        static Phone()
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-US");
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            Device.PlatformServices = new PhoneServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            // The app's data folder and its documents folder, which a phone always has.
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, args) => current.Alert = args);
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, (page, args) => current.Prompt = args);
            MessagingCenter.Subscribe<BasePopup>(subscriber, BasePopup.ShowSignalName, popup =>
            {
                current.Popup = popup;
                popup.Dismissed += (sender, e) => { if (current.Popup == sender) current.Popup = null; };
            });
        }

        // MessagingCenter holds its subscribers weakly: this one lives as long as the phone.
        static readonly object subscriber = new object();

        /// <summary>Starts the app, as a tap on its icon would.</summary>
        public void Start()
        {
            current = this;
            Do(() => new App());
        }

        public Page Page => shown;

        // A page that is not shown yet can't show its alert: the phone shows it first.
        bool WaitingForUser() => Alert != null || Prompt != null || Popup != null || TopPage() != shown;

        /// <summary>Runs an action on the UI thread, then shows the page that is now on top.</summary>
        public void Do(Action action)
        {
            current = this;
            Ui.Run(action, WaitingForUser, Timeout);
            for (int i = 0; i < 20; i++)
            {
                var page = TopPage();
                if (page == shown)
                    return;
                var old = shown;
                shown = page;
                Ui.Run(() =>
                {
                    if (old != null)
                        ((IPageController)old).SendDisappearing();
                    // Only IsPlatformEnabled is set here and no renderer is made, so nothing is
                    // measured or laid out, and pages see Appearing and Disappearing only when
                    // this method finds a new top page.
                    page.IsPlatformEnabled = true;
                    ((IPageController)page).SendAppearing();
                }, WaitingForUser, Timeout);
            }
        }

        static Page TopPage()
        {
            var main = Application.Current.MainPage;
            if (main is Shell shell)
            {
                var section = shell.CurrentItem.CurrentItem;
                if (section.Navigation.ModalStack.Count > 0)
                    return section.Navigation.ModalStack.Last();
                var stack = section.Navigation.NavigationStack;
                if (stack.Count > 1)
                    return stack.Last();
                return ((IShellContentController)section.CurrentItem).GetOrCreateContent();
            }
            return main.Navigation.ModalStack.Count > 0 ? main.Navigation.ModalStack.Last() : main;
        }

        // ---------------------------------------------------------------- commands

        /// <summary>Carries out one command line, as the README lists them.</summary>
        public void Command(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            string Rest(int from) => string.Join(" ", words.Skip(from));
            string verb = words[0].ToLowerInvariant();
            if ((Alert != null || Prompt != null) && verb != "answer")
                throw new PhoneException("an alert is open: answer it first");
            switch (verb)
            {
                case "tap" when words.Length >= 4 && IsRow(words[1], words[2]):
                    Tap(InRow(words[1], int.Parse(words[2]), Rest(3)));
                    break;
                case "tap" when words.Length >= 2:
                    Tap(Find(Rest(1)));
                    break;
                case "type" when words.Length >= 2:
                    // What follows the name and one space is typed as it is, spaces and all.
                    int start = line.IndexOf(words[1], line.IndexOf(words[0]) + words[0].Length) + words[1].Length + 1;
                    TypeText(words[1], start < line.Length ? line.Substring(start) : "");
                    break;
                case "select" when words.Length == 3:
                    Select(words[1], int.Parse(words[2]));
                    break;
                case "pick" when words.Length == 5:
                    PickIn(InRow(words[1], int.Parse(words[2]), words[3]), int.Parse(words[4]));
                    break;
                case "pick" when words.Length == 3:
                    PickIn(Find(words[1]), int.Parse(words[2]));
                    break;
                case "date" when words.Length == 3:
                    var picker = Find(words[1]) as DatePicker ?? throw new PhoneException(words[1] + " is not a date picker");
                    Do(() => picker.Date = DateTime.ParseExact(words[2], "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    break;
                case "swipe" when words.Length >= 4:
                    Swipe(words[1], int.Parse(words[2]), Rest(3));
                    break;
                case "tab" when words.Length >= 2:
                    ChangeTab(Rest(1));
                    break;
                case "back":
                    Back();
                    break;
                case "answer":
                    Answer(Rest(1));
                    break;
                default:
                    throw new PhoneException("unknown command: " + line);
            }
        }

        public void Tap(Element view)
        {
            if (view is VisualElement visual && !visual.IsEnabled)
                throw new PhoneException(Name(view) + " is not enabled");
            switch (view)
            {
                case Button button:
                    // Only Clicked is raised here, unlike a real Android button, which also raises
                    // Pressed and Released around the click.
                    Do(() => ((IButtonController)button).SendClicked());
                    break;
                case View other when other.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    // Each tap recognizer fires once per tap here, whatever its
                    // NumberOfTapsRequired, whereas Forms fires a recognizer only when the count
                    // of taps matches.
                    Do(() => { foreach (var tap in other.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) tap.SendTapped(other); });
                    break;
                default:
                    throw new PhoneException(Name(view) + " does nothing when tapped");
            }
        }

        public void TypeText(string name, string text)
        {
            var entry = Find(name) as Entry ?? throw new PhoneException(name + " is not an entry");
            // The whole text is set in one step and then Completed is raised, so TextChanged fires
            // once rather than once per key. Focused and Unfocused are never raised, and IsEnabled
            // and IsReadOnly are not checked, unlike typing on a phone.
            Do(() =>
            {
                entry.Text = text;
                entry.SendCompleted();
            });
        }

        public void Select(string listName, int row)
        {
            switch (Find(listName))
            {
                case ListView list:
                    var cell = RowCell(list, row);
                    Do(() => list.NotifyRowTapped(row, cell));
                    break;
                case SelectableItemsView collection:
                    var item = Items(collection.ItemsSource).ElementAtOrDefault(row) ?? throw new PhoneException("no row " + row);
                    // The item is selected whatever the view's SelectionMode, whereas a real
                    // CollectionView does not select on tap when the mode is None.
                    Do(() => collection.SelectedItem = item);
                    break;
                default:
                    throw new PhoneException(listName + " is not a list");
            }
        }

        void PickIn(Element view, int index)
        {
            var picker = view as Picker ?? throw new PhoneException(Name(view) + " is not a picker");
            if (index < 0 || index >= picker.Items.Count)
                throw new PhoneException(Name(view) + " has no choice " + index);
            Do(() => picker.SelectedIndex = index);
        }

        void Swipe(string listName, int row, string text)
        {
            var swipe = Descendants(RowView(listName, row)).OfType<SwipeView>().FirstOrDefault() ?? throw new PhoneException("row " + row + " has nothing to swipe");
            var item = swipe.LeftItems.Concat(swipe.RightItems).OfType<SwipeItem>().FirstOrDefault(i => i.Text == text) ?? throw new PhoneException("no swipe item " + text);
            Do(() => item.OnInvoked());
        }

        void ChangeTab(string title)
        {
            var shell = Application.Current.MainPage as Shell ?? throw new PhoneException("no tabs on this screen");
            var tab = shell.CurrentItem.Items.FirstOrDefault(t => t.Title == title) ?? throw new PhoneException("no tab " + title);
            Do(() => shell.CurrentItem.CurrentItem = tab);
        }

        public void Back()
        {
            if (Popup != null)
            {
                var popup = Popup;
                Do(() => popup.LightDismiss());
                return;
            }
            var page = shown;
            if (page.Navigation.ModalStack.Count > 0)
                Do(() => page.Navigation.PopModalAsync());
            else if (page.Navigation.NavigationStack.Count > 1)
                Do(() => page.Navigation.PopAsync());
            else
                throw new PhoneException("nothing to go back to");
        }

        public void Answer(string text)
        {
            if (Alert != null)
            {
                var alert = Alert;
                if (text != alert.Accept && text != alert.Cancel)
                    throw new PhoneException("the alert's buttons are: " + string.Join(", ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null)));
                Alert = null;
                Do(() => alert.SetResult(text == alert.Accept));
            }
            else if (Prompt != null)
            {
                var prompt = Prompt;
                Prompt = null;
                Do(() => prompt.SetResult(text == prompt.Cancel && text != "" ? null : text));
            }
            else
                throw new PhoneException("no alert is open");
        }

        // ---------------------------------------------------------------- finding views

        /// <summary>What is on top: the open popup, else the page.</summary>
        public Element Screen => (Element)Popup ?? shown;

        bool IsRow(string listName, string row) =>
            int.TryParse(row, out _) && Visible(Screen).Any(v => v.StyleId == listName && (v is ListView || v is ItemsView));

        /// <summary>A visible view of the screen by its name, or else by its text.</summary>
        public Element Find(string name)
        {
            var views = Visible(Screen).ToList();
            return views.FirstOrDefault(v => v.StyleId == name)
                ?? views.FirstOrDefault(v => Text(v) == name)
                ?? throw new PhoneException("no " + name + " on the screen");
        }

        /// <summary>A visible view of a list's row by its name, or else by its text.</summary>
        public Element InRow(string listName, int row, string name)
        {
            var views = Visible(RowView(listName, row)).ToList();
            return views.FirstOrDefault(v => v.StyleId == name)
                ?? views.FirstOrDefault(v => Text(v) == name)
                ?? throw new PhoneException("no " + name + " in row " + row + " of " + listName);
        }

        Element RowView(string listName, int row)
        {
            var view = Find(listName);
            if (view is ListView list)
                return RowCell(list, row);
            if (view is ItemsView items)
                return Rows(items).ElementAtOrDefault(row) ?? throw new PhoneException("no row " + row);
            throw new PhoneException(listName + " is not a list");
        }

        static Cell RowCell(ListView list, int row)
        {
            if (row < 0 || row >= Items(list.ItemsSource).Count())
                throw new PhoneException("no row " + row + " in " + list.StyleId);
            return list.TemplatedItems[row];
        }

        static IEnumerable<object> Items(IEnumerable source) => source == null || source is string ? Enumerable.Empty<object>() : source.Cast<object>();

        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<ItemsView, List<View>> rows = new System.Runtime.CompilerServices.ConditionalWeakTable<ItemsView, List<View>>();

        /// <summary>A CollectionView's rows, made from its template as its renderer would.</summary>
        static List<View> Rows(ItemsView items)
        {
            var made = rows.GetOrCreateValue(items);
            var source = Items(items.ItemsSource).ToList();
            if (made.Count != source.Count || made.Where((v, i) => v.BindingContext != source[i]).Any())
            {
                made.Clear();
                foreach (var item in source)
                {
                    var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
                    var view = template == null ? new Label { Text = item.ToString() } : (View)template.CreateContent();
                    view.BindingContext = item;
                    made.Add(view);
                }
            }
            return made;
        }

        static IEnumerable<Element> Children(Element element)
        {
            switch (element)
            {
                case BasePopup popup:
                    return new Element[] { popup.Content };
                case ViewCell cell:
                    return new Element[] { cell.View };
                case ListView _:
                case ItemsView _:
                    return Enumerable.Empty<Element>();
                default:
                    return ((IElementController)element).LogicalChildren;
            }
        }

        /// <summary>Every view inside, hidden or not.</summary>
        public static IEnumerable<Element> Descendants(Element element)
        {
            foreach (var child in Children(element).Where(c => c != null))
            {
                yield return child;
                foreach (var grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        /// <summary>The views a person can see: hidden ones and whatever is inside them are left out.</summary>
        static IEnumerable<Element> Visible(Element element)
        {
            foreach (var child in Children(element).Where(c => c != null))
            {
                if (child is VisualElement visual && !visual.IsVisible)
                    continue;
                yield return child;
                foreach (var grandChild in Visible(child))
                    yield return grandChild;
            }
        }

        static string Name(Element view) => view.StyleId ?? Text(view) ?? view.GetType().Name;

        /// <summary>What a view shows, or null for one that shows no text.</summary>
        public static string Text(Element view) => view switch
        {
            Label label => label.FormattedText?.ToString() ?? label.Text,
            Button button => button.Text,
            Entry entry => entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text ?? "",
            Picker picker => picker.SelectedItem == null ? picker.Title : picker.Items[picker.SelectedIndex],
            DatePicker date => date.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
            Xamarin.Forms.Image image => (image.Source as FileImageSource)?.File,
            ActivityIndicator busy => busy.IsRunning ? "running" : null,
            TextCell cell => cell.Text + (string.IsNullOrEmpty(cell.Detail) ? "" : " | " + cell.Detail),
            _ => null,
        };

        // ---------------------------------------------------------------- the screen as text

        /// <summary>The screen as text: title, tabs, each named view, each list's rows, an open alert.</summary>
        public string Show()
        {
            var text = new StringBuilder();
            if (Application.Current.MainPage is Shell shell && Popup == null)
                text.AppendLine("tabs: " + string.Join(" | ", shell.CurrentItem.Items.Select(t => t == shell.CurrentItem.CurrentItem ? "[" + t.Title + "]" : t.Title)));
            text.AppendLine(Popup != null ? "== popup ==" : "== " + shown?.Title + " ==");
            foreach (var view in Visible(Screen).Where(v => v.StyleId != null))
            {
                string shows = Text(view);
                if (view is ListView || view is ItemsView)
                    text.AppendLine(view.StyleId + ":" + ListRows(view));
                else if (shows != null || view is Button)
                    text.AppendLine(view.StyleId + ": " + shows + (view is VisualElement v && !v.IsEnabled ? "  (not enabled)" : ""));
            }
            if (Alert != null)
                text.AppendLine("ALERT " + Alert.Title + ": " + Alert.Message + "  [" + string.Join("] [", new[] { Alert.Accept, Alert.Cancel }.Where(b => b != null)) + "]");
            if (Prompt != null)
                text.AppendLine("PROMPT " + Prompt.Title + ": " + Prompt.Message + " (" + Prompt.InitialValue + ")  [" + Prompt.Accept + "]");
            return text.ToString();
        }

        string ListRows(Element view)
        {
            var rowViews = view is ListView list
                ? Items(list.ItemsSource).Select((item, i) => (Element)list.TemplatedItems[i]).ToList()
                : Rows((ItemsView)view).Cast<Element>().ToList();
            if (rowViews.Count == 0)
                return " (empty)";
            var text = new StringBuilder();
            for (int i = 0; i < rowViews.Count; i++)
                text.Append("\n  [" + i + "] " + RowText(rowViews[i]));
            return text.ToString();
        }

        /// <summary>A row: its named views as name=text, its other texts as they are.</summary>
        public string RowText(Element row)
        {
            var parts = new List<string>();
            foreach (var view in new[] { row }.Concat(Visible(row)))
            {
                string shows = Text(view);
                if (view.StyleId != null && string.IsNullOrEmpty(shows) && view is Button)
                    parts.Add("[" + view.StyleId + "]");
                else if (view.StyleId != null && shows != null)
                    parts.Add(view.StyleId + "=" + shows);
                else if (!string.IsNullOrEmpty(shows))
                    parts.Add(shows);
            }
            return string.Join("  ", parts);
        }

        /// <summary>A row of a list on the screen, as text.</summary>
        public string Row(string listName, int row) => RowText(RowView(listName, row));
    }
}
