// Stand-in for the Android phone that runs BRINOREL: it starts the real App on the stand-in
// platform, does what the platform renderers do (pages appear, lists show their items, dialogs
// wait for the user) and turns the screen commands of the README into touches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Acr.UserDialogs;
using BRINOREL;
using BRINOREL.Helpers;
using Plugin.DeviceInfo;
using Plugin.Fingerprint;
using Plugin.FirebasePushNotification;
using Plugin.Media;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneStandIn
{
    /// <summary>An exception that escaped to the UI loop: on a phone the app would crash.</summary>
    public class AppCrashException : Exception
    {
        public AppCrashException(Exception inner) : base("the app crashed: " + inner.Message, inner)
        {
        }
    }

    public class Phone
    {
        private static readonly UiLoop Loop = new UiLoop();
        private static readonly PlatformServices Services = new PlatformServices(Loop);
        private static Phone current;

        private readonly StringBuilder output = new StringBuilder();
        private readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> realized = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        private readonly List<AlertArguments> alerts = new List<AlertArguments>();
        private readonly List<ActionSheetArguments> actionSheets = new List<ActionSheetArguments>();
        private Page shownPage;

        static Phone()
        {
            Device.PlatformServices = Services;
            Device.SetIdiom(TargetIdiom.Phone);
            Device.Info = new PhoneDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        }

        /// <summary>
        /// A phone whose own files (secure storage, device id, push token) are kept in the folder,
        /// pointed at the school server's address.
        /// </summary>
        public Phone(string folder, string serverUrl)
        {
            Directory.CreateDirectory(folder);
            FileSystem.AppDataDirectory = folder;
            CrossDeviceInfo.Current = new Plugin.DeviceInfo.PhoneDeviceInfo(Kept(folder, "device-id"));
            CrossFirebasePushNotification.Current = new PhonePushNotification(Kept(folder, "push-token"));
            UserDialogs.Instance = new PhoneUserDialogs();
            CrossFingerprint.Current = new PhoneFingerprint();
            CrossMedia.Current = new PhoneMedia();
            Browser.Opened.Clear();

            serverUrl = serverUrl.TrimEnd('/');
            App.RegionsUrl = serverUrl + "/regions.json";
            AWS3Service.ServiceUrl = serverUrl;
            AWS3Service.BucketName = Server.SchoolServer.Bucket;
            AWS3Service.AccessKey = "phone";
            AWS3Service.SecretKey = "phone-secret";
        }

        public App App { get; private set; }

        public PhoneUserDialogs Dialogs => (PhoneUserDialogs)UserDialogs.Instance;

        public PhoneFingerprint Fingerprint => (PhoneFingerprint)CrossFingerprint.Current;

        public PhoneMedia Media => (PhoneMedia)CrossMedia.Current;

        /// <summary>Switches the phone on and starts the app, as Android does when it is tapped.</summary>
        public string Start()
        {
            output.Clear();
            current = this;
            Loop.Reset();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(Loop, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(Loop, Page.ActionSheetSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(Loop, Page.AlertSignalName, (page, args) => alerts.Add(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Loop, Page.ActionSheetSignalName, (page, args) => actionSheets.Add(args));
            SynchronizationContext.SetSynchronizationContext(Loop);
            OnUi(() =>
            {
                App = new App();
                App.SendStart();
            });
            RunUntilIdle();
            return output.ToString();
        }

        /// <summary>Does one screen command and gives what the phone printed for it.</summary>
        public string Do(string command)
        {
            output.Clear();
            SynchronizationContext.SetSynchronizationContext(Loop);
            command = command.Trim();
            var space = command.IndexOf(' ');
            var verb = space < 0 ? command : command.Substring(0, space);
            var rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            OnUi(() => Command(verb, rest));
            RunUntilIdle();
            return output.ToString();
        }

        private void Command(string verb, string rest)
        {
            switch (verb)
            {
                case "show": Show(); break;
                case "type": Type(rest); break;
                case "tap": Tap(rest); break;
                case "pick": Pick(rest); break;
                case "search": Search(rest); break;
                case "swipe": Swipe(rest); break;
                case "scroll": Scroll(); break;
                case "refresh": Refresh(); break;
                case "back": Back(); break;
                case "flyout": Flyout(rest); break;
                case "file": File(rest); break;
                case "finger": Finger(rest); break;
                case "sleep": App.SendSleep(); break;
                case "resume": App.SendResume(); break;
                // Quitting only sends sleep: the App object, its pages and static state stay in
                // memory, so a later resume or command goes on with the same App, unlike an
                // Android app whose process has ended.
                case "quit": App.SendSleep(); break;
                default: Say("unknown command: " + verb); break;
            }
        }

        private void Say(string line) => output.AppendLine(line);

        private static string Kept(string folder, string name)
        {
            var path = Path.Combine(folder, name);
            if (!System.IO.File.Exists(path))
                System.IO.File.WriteAllText(path, Guid.NewGuid().ToString("N"));
            return System.IO.File.ReadAllText(path).Trim();
        }

        // ---- the UI loop ----

        private void OnUi(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // Unlike a real crash, the process goes on: the wrapped exception reaches the
                // caller of Start or Do, and the App object is left as it was.
                throw new AppCrashException(e);
            }
        }

        private bool WaitingForUser =>
            alerts.Count > 0 || actionSheets.Count > 0 || Dialogs.PendingAlert != null
            || Fingerprint.PendingPrompt != null || Media.PendingPick != null || FilePicker.Pending;

        /// <summary>
        /// Runs the UI queue until the app is idle: nothing queued and no async void operation
        /// under way, or the app waits for the user. Pages that come on the screen appear.
        /// </summary>
        private void RunUntilIdle()
        {
            var clock = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            while (true)
            {
                bool ran;
                try
                {
                    ran = Loop.RunOne(5);
                }
                catch (Exception e)
                {
                    throw new AppCrashException(e);
                }
                if (ran || (Loop.Busy && !WaitingForUser))
                    quiet.Restart();
                else if (quiet.ElapsedMilliseconds > 40)
                {
                    if (!OnUiAppear())
                        return;
                    quiet.Restart();
                }
                if (clock.Elapsed > TimeSpan.FromSeconds(30))
                {
                    Say("(the app is still busy after 30 s; stopped waiting)");
                    return;
                }
            }
        }

        private bool OnUiAppear()
        {
            bool changed = false;
            OnUi(() => changed = Appear());
            return changed;
        }

        /// <summary>
        /// Makes the page now on the screen appear, as a renderer does after each navigation; gives
        /// whether another page came.
        /// </summary>
        private bool Appear()
        {
            var main = Application.Current?.MainPage;
            if (main != null)
                main.IsPlatformEnabled = true;
            // Only the page that is visible once the queue has been quiet for 40 ms gets
            // Appearing, so a page pushed and removed again within one command never appears or
            // disappears, whereas Xamarin.Forms on Android reports each navigation.
            var page = VisiblePage();
            if (page == shownPage)
                return false;
            var previous = shownPage;
            shownPage = page;
            if (previous != null)
                ((IPageController)previous).SendDisappearing();
            if (page != null)
            {
                page.IsPlatformEnabled = true;
                ((IPageController)page).SendAppearing();
            }
            return true;
        }

        private static Page VisiblePage()
        {
            var main = Application.Current?.MainPage;
            var modal = main?.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
                return modal;
            if (main is Shell shell)
            {
                var section = shell.CurrentItem?.CurrentItem;
                var pushed = section?.Navigation.NavigationStack.LastOrDefault();
                if (pushed != null)
                    return pushed;
                var content = section?.CurrentItem;
                return content == null ? null : ((IShellContentController)content).GetOrCreateContent();
            }
            return main;
        }

        // ---- what is on the screen ----

        /// <summary>One visible element, and the list item it belongs to, if any.</summary>
        private class Node
        {
            public Element Element;
            public ItemsView List;
            public object Item;
        }

        private List<Node> Visible(Element root)
        {
            var nodes = new List<Node>();
            if (root != null)
                Walk(root, nodes, null, null);
            return nodes;
        }

        private void Walk(Element element, List<Node> nodes, ItemsView list, object item)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            nodes.Add(new Node { Element = element, List = list, Item = item });
            if (element is ItemsView items)
            {
                foreach (var (entry, view, header) in Realize(items))
                    Walk(view, nodes, header ? null : items, header ? null : entry);
                return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Walk(child, nodes, list, item);
        }

        /// <summary>
        /// The views of a list's items and group headers (which cannot be selected), made from its
        /// templates.
        /// </summary>
        private IEnumerable<(object, View, bool)> Realize(ItemsView list)
        {
            var views = realized.GetOrCreateValue(list);
            var grouped = list is GroupableItemsView groupable && groupable.IsGrouped;
            var result = new List<(object, View, bool)>();
            // Every item and group header gets a view at once, whereas a real CollectionView
            // builds views only for the rows scrolled into sight, so here items far down the list
            // can be shown and tapped without scrolling.
            foreach (var entry in (list.ItemsSource ?? new object[0]).Cast<object>().ToList())
            {
                if (grouped)
                {
                    result.Add((entry, ItemView(list, views, entry, ((GroupableItemsView)list).GroupHeaderTemplate), true));
                    foreach (var inner in ((IEnumerable)entry).Cast<object>().ToList())
                        result.Add((inner, ItemView(list, views, inner, list.ItemTemplate), false));
                }
                else
                    result.Add((entry, ItemView(list, views, entry, list.ItemTemplate), false));
            }
            return result;
        }

        private static View ItemView(ItemsView list, Dictionary<object, View> views, object item, DataTemplate template)
        {
            if (views.TryGetValue(item, out var view))
                return view;
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, list);
            var content = template?.CreateContent() ?? new Label { Text = item?.ToString() };
            view = content is ViewCell cell ? cell.View : (View)content;
            view.BindingContext = item;
            view.Parent = list;
            views[item] = view;
            return view;
        }

        private static string ImageName(ImageSource source) => (source as FileImageSource)?.File;

        /// <summary>The name a page gives an element: its StyleId or the page's field holding it.</summary>
        private static string NameOf(Page page, Element element)
        {
            if (!string.IsNullOrEmpty(element.StyleId))
                return element.StyleId;
            return page?.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .FirstOrDefault(f => typeof(Element).IsAssignableFrom(f.FieldType) && f.GetValue(page) == element)?.Name;
        }

        private static string PickerText(Picker picker, object item)
        {
            return picker.ItemDisplayBinding == null ? item?.ToString() : picker.Items[picker.ItemsSource.IndexOf(item)];
        }

        /// <summary>What the screen shows of one element, or null for what shows nothing.</summary>
        private string Describe(Page page, Element element)
        {
            switch (element)
            {
                case Label label when !string.IsNullOrEmpty(label.Text ?? label.FormattedText?.ToString()):
                    return (label.Text ?? label.FormattedText.ToString()).Replace("\n", "\\n");
                case Entry entry:
                    return "entry " + entry.Placeholder + " = " + (entry.IsPassword ? new string('*', (entry.Text ?? "").Length) : entry.Text);
                case Editor editor:
                    return "editor " + editor.Placeholder + " = " + editor.Text;
                case SearchBar search:
                    return "search " + search.Placeholder + " = " + search.Text;
                case Button button:
                    return "[" + (string.IsNullOrEmpty(button.Text) ? NameOf(page, button) : button.Text) + "]";
                case ImageButton imageButton:
                    return "[" + (ImageName(imageButton.Source) ?? NameOf(page, imageButton)) + "]";
                case Image image when ImageName(image.Source) != null:
                    return "image " + ImageName(image.Source);
                case Picker picker:
                    return "picker" + Named(picker.Title ?? NameOf(page, picker)) + ": " + string.Join(" | ", picker.Items) + " = " + picker.SelectedItem;
                case SfComboBox combo:
                    return "combo" + Named(NameOf(page, combo)) + ": " + string.Join(" | ", (combo.DataSource ?? new object[0]).Cast<object>().Select(combo.DisplayText))
                        + " = " + (combo.SelectedItem == null ? "" : combo.DisplayText(combo.SelectedItem));
                case WebView web:
                    return "web " + (web.Source as UrlWebViewSource)?.Url;
                case SfPopupLayout popup when popup.IsOpen:
                    return "popup" + Named(NameOf(page, popup)) + ":";
                case ItemsView list:
                    return "list" + Named(NameOf(page, list)) + ":";
                default:
                    return null;
            }
        }

        private static string Named(string name) => string.IsNullOrEmpty(name) ? "" : " " + name;

        private void Show()
        {
            var page = VisiblePage();
            Say("== " + page?.GetType().Name + (string.IsNullOrEmpty(page?.Title) ? "" : " \"" + page.Title + "\""));
            if (page != null && page.ToolbarItems.Count > 0)
                Say("toolbar: " + string.Join(" ", page.ToolbarItems.Select(t => "[" + (ImageName(t.IconImageSource) ?? t.Text) + "]")));
            var nodes = Visible(page);
            foreach (var group in nodes.GroupBy(n => (object)n.Item ?? n))
            {
                var first = group.First();
                var texts = group.Select(n => Describe(page, n.Element)).Where(t => t != null).ToList();
                if (first.Item == null)
                    texts.ForEach(Say);
                else if (texts.Count > 0)
                    Say("  - " + string.Join(" | ", texts) + (Selected(first.List, first.Item) ? " (selected)" : ""));
            }
            if (Application.Current?.MainPage is Shell shell && page != null && Shell.GetFlyoutBehavior(page) != FlyoutBehavior.Disabled)
            {
                var header = Visible(shell.FlyoutHeader as Element).Select(n => Describe(page, n.Element)).Where(t => t != null);
                Say("flyout: " + string.Join(" | ", header.Concat(FlyoutContents(shell).Select(c => c.Title))));
            }
            foreach (var alert in alerts)
                Say("alert: " + alert.Title + ": " + alert.Message + " [" + alert.Accept + "] [" + alert.Cancel + "]");
            foreach (var sheet in actionSheets)
                Say("action sheet: " + sheet.Title + ": " + string.Join(" ", sheet.Buttons.Select(b => "[" + b + "]")) + " [" + sheet.Cancel + "]");
            if (Dialogs.PendingAlert != null)
                Say("dialog: " + Dialogs.PendingAlert);
            if (Fingerprint.PendingPrompt != null)
                Say("fingerprint: " + Fingerprint.PendingPrompt.Title + ": " + Fingerprint.PendingPrompt.Reason);
            if (Media.PendingPick != null || FilePicker.Pending)
                Say("pick a file: " + (Media.PendingPick ?? "document"));
            if (Dialogs.LoadingText != null)
                Say("loading: " + Dialogs.LoadingText);
            Dialogs.Toasts.ForEach(t => Say("toast: " + t));
            Dialogs.Toasts.Clear();
            Browser.Opened.ForEach(u => Say("browser: " + u));
            Browser.Opened.Clear();
        }

        private static bool Selected(ItemsView list, object item)
        {
            var selectable = list as SelectableItemsView;
            if (selectable == null)
                return false;
            return selectable.SelectionMode == SelectionMode.Multiple ? selectable.SelectedItems.Contains(item) : selectable.SelectedItem == item;
        }

        private static IEnumerable<ShellContent> FlyoutContents(Shell shell)
        {
            return shell.Items.Where(Shell.GetFlyoutItemIsVisible)
                .SelectMany(i => i.Items).SelectMany(s => s.Items)
                .Where(c => Shell.GetFlyoutItemIsVisible(c));
        }

        // ---- touches ----

        private static (string, string) Split(string rest)
        {
            var equals = rest.IndexOf('=');
            return equals < 0 ? (null, rest.Trim()) : (rest.Substring(0, equals).Trim(), rest.Substring(equals + 1).Trim());
        }

        private IEnumerable<T> OnScreen<T>() where T : Element
        {
            var page = VisiblePage();
            return Visible(page).Select(n => n.Element).OfType<T>();
        }

        private T Find<T>(string field, Func<T, string> extra) where T : Element
        {
            var page = VisiblePage();
            var all = OnScreen<T>().ToList();
            return all.FirstOrDefault(e => NameOf(page, e) == field) ?? all.FirstOrDefault(e => extra(e) == field);
        }

        private void Type(string rest)
        {
            var (field, text) = Split(rest);
            var target = Find<InputView>(field, v => (v as Entry)?.Placeholder ?? (v as Editor)?.Placeholder ?? (v as SearchBar)?.Placeholder);
            if (target == null)
                Say("no field to type into: " + field);
            else
                target.Text = text;
        }

        private void Tap(string target)
        {
            if (AnswerDialog(target))
                return;
            if (WaitingForUser)
            {
                Say("a dialog is waiting for an answer");
                return;
            }
            var page = VisiblePage();
            var nodes = Visible(page);
            var button = nodes.Select(n => n.Element).FirstOrDefault(e =>
                (e is Button b && (b.Text == target || NameOf(page, b) == target))
                || (e is ImageButton i && (ImageName(i.Source) == target || NameOf(page, i) == target)));
            if (button is Button tappedButton)
            {
                if (tappedButton.IsEnabled)
                    tappedButton.SendClicked();
                return;
            }
            if (button is ImageButton tappedImage)
            {
                if (tappedImage.IsEnabled)
                    tappedImage.SendClicked();
                return;
            }
            var tool = page?.ToolbarItems.FirstOrDefault(t => ImageName(t.IconImageSource) == target || t.Text == target);
            if (tool != null)
            {
                ((IMenuItemController)tool).Activate();
                return;
            }
            if (TapGesture(nodes, target))
                return;
            var item = ItemWith(nodes, target);
            if (item == null)
            {
                Say("nothing to tap: " + target);
                return;
            }
            if (item.List is SelectableItemsView selectable)
            {
                if (selectable.SelectionMode == SelectionMode.Single)
                    selectable.SelectedItem = item.Item;
                else if (selectable.SelectionMode == SelectionMode.Multiple)
                {
                    if (selectable.SelectedItems.Contains(item.Item))
                        selectable.SelectedItems.Remove(item.Item);
                    else
                        selectable.SelectedItems.Add(item.Item);
                }
            }
        }

        /// <summary>Taps the view with a tap gesture that holds the text.</summary>
        private bool TapGesture(List<Node> nodes, string target)
        {
            foreach (var view in nodes.Select(n => n.Element).OfType<View>().Where(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()))
            {
                if (Visible(view).Any(n => (n.Element as Label)?.Text == target))
                {
                    // SendTapped fires the first tap recognizer of the outermost view holding the
                    // label without counting taps, so a recognizer that needs two taps on a phone
                    // fires here on one.
                    view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
                    return true;
                }
            }
            return false;
        }

        /// <summary>The list item with a label of that text (or containing it).</summary>
        private static Node ItemWith(List<Node> nodes, string text)
        {
            var items = nodes.Where(n => n.Item != null && n.Element is Label).ToList();
            return items.FirstOrDefault(n => ((Label)n.Element).Text == text)
                ?? items.FirstOrDefault(n => ((Label)n.Element).Text?.Contains(text) == true);
        }

        private bool AnswerDialog(string answer)
        {
            var alert = alerts.FirstOrDefault();
            if (alert != null && (answer == alert.Accept || answer == alert.Cancel))
            {
                alerts.Remove(alert);
                alert.SetResult(answer == alert.Accept);
                return true;
            }
            var sheet = actionSheets.FirstOrDefault();
            if (sheet != null && (sheet.Buttons.Contains(answer) || answer == sheet.Cancel || answer == sheet.Destruction))
            {
                actionSheets.Remove(sheet);
                sheet.SetResult(answer);
                return true;
            }
            if (Dialogs.PendingAlert != null && Dialogs.PendingAlert.EndsWith("[" + answer + "]"))
            {
                Dialogs.AnswerAlert();
                return true;
            }
            return false;
        }

        private void Pick(string rest)
        {
            var (field, choice) = Split(rest);
            var page = VisiblePage();
            var pickers = OnScreen<Picker>().ToList();
            var combos = OnScreen<SfComboBox>().ToList();
            var picker = field == null && pickers.Count + combos.Count == 1 ? pickers.FirstOrDefault()
                : pickers.FirstOrDefault(p => NameOf(page, p) == field || p.Title == field || (p.SelectedItem as string) == field);
            if (picker != null)
            {
                var index = picker.Items.IndexOf(choice);
                if (index < 0)
                    Say("no such item: " + choice);
                else
                    picker.SelectedIndex = index;
                return;
            }
            var combo = field == null && combos.Count == 1 ? combos[0]
                : combos.FirstOrDefault(c => NameOf(page, c) == field || (c.SelectedItem != null && c.DisplayText(c.SelectedItem) == field));
            var item = combo?.DataSource?.Cast<object>().FirstOrDefault(i => combo.DisplayText(i) == choice);
            if (item == null)
                Say("nothing to pick: " + rest);
            else
                combo.PickItem(item);
        }

        private void Search(string text)
        {
            var bar = OnScreen<SearchBar>().FirstOrDefault();
            if (bar == null)
            {
                Say("no search bar on this page");
                return;
            }
            bar.Text = text;
            if (text.Length > 0)
                ((ISearchBarController)bar).OnSearchButtonPressed();
        }

        private void Swipe(string target)
        {
            var nodes = Visible(VisiblePage());
            var item = ItemWith(nodes, target);
            var swipe = item == null ? null : nodes.Where(n => n.Item == item.Item).Select(n => n.Element).OfType<SwipeView>().FirstOrDefault();
            // The first right item, or else the first left one, is invoked directly; the SwipeView
            // is never opened, and items that are not a SwipeItem are skipped.
            var action = swipe?.RightItems.Concat(swipe.LeftItems).OfType<SwipeItem>().FirstOrDefault();
            if (action == null)
                Say("nothing to swipe: " + target);
            else
                action.OnInvoked();
        }

        private void Scroll()
        {
            // This fires RemainingItemsThresholdReached once per command on the first list whose
            // threshold is not -1 (disabled), however many items are left, while a real list fires
            // it only when scrolling comes within the threshold of its end.
            var list = OnScreen<ItemsView>().FirstOrDefault(l => l.RemainingItemsThreshold >= 0);
            if (list == null)
                Say("nothing to scroll");
            else
                list.SendRemainingItemsThresholdReached();
        }

        private void Refresh()
        {
            var refresh = OnScreen<RefreshView>().FirstOrDefault();
            if (refresh == null)
                Say("nothing to refresh");
            else
                refresh.IsRefreshing = true;
        }

        private void Back()
        {
            var main = Application.Current.MainPage;
            // When back is not handled, Android would close the activity and the app would get
            // OnSleep; here only a note is printed, and the app keeps running on the screen.
            if (!main.SendBackButtonPressed())
                Say("(back was not handled: the app goes to the background)");
        }

        private void Flyout(string title)
        {
            var page = VisiblePage();
            if (!(Application.Current.MainPage is Shell shell) || Shell.GetFlyoutBehavior(page) == FlyoutBehavior.Disabled)
            {
                Say("no flyout on this page");
                return;
            }
            var content = FlyoutContents(shell).FirstOrDefault(c => c.Title == title);
            if (content != null)
                ((IShellController)shell).OnFlyoutItemSelected(content);
            else if (!TapGesture(Visible(shell.FlyoutHeader as Element), title))
                Say("no flyout item: " + title);
        }

        private void File(string path)
        {
            var chosen = path == "none" ? null : Path.GetFullPath(path);
            if (Media.PendingPick != null)
                Media.Answer(chosen);
            else if (FilePicker.Pending)
                FilePicker.Answer(chosen);
            else
                Say("no file is asked for");
        }

        private void Finger(string answer)
        {
            if (Fingerprint.PendingPrompt == null)
                Say("no fingerprint is asked for");
            else
                Fingerprint.Answer(answer == "ok");
        }
    }
}
