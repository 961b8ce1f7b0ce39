using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AndroidHost;
using Cyvito.Server;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using Platform = Xamarin.Forms.Platform.Android.Platform;

namespace Cyvito.Tests
{
    // Tests that launch the app share the process-wide headless platform: they run one at a time.
    [CollectionDefinition("app", DisableParallelization = true)]
    public class AppCollection
    {
    }

    /// <summary>
    /// A local server, a data folder whose preferences point the app at it (Env Custom), and the
    /// app launched as Android starts it. The test then acts as a user on the current page: it types
    /// into its entries, picks and taps (or sets what the views bind to and runs the bound commands)
    /// and answers the dialogs.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public AppSession()
        {
            Platform.Answers.Clear();
            lock (Platform.Dialogs) Platform.Dialogs.Clear();
            Prefs(new { Env = "Custom", RoamingApi = Server.Url, VersionApi = Server.Url, RegionApi = Server.Url, IsFirstRun = false });
        }

        public ServerApp Server { get; } = ServerApp.Start(0);

        public State State => Server.State;

        public string DataDir { get; } = Directory.CreateTempSubdirectory("cyvito-").FullName;

        public RunningApp App { get; private set; }

        public VisualElement Page => App.CurrentPage;

        public object Vm => Page.BindingContext;

        // Writes these preferences over the stored ones (anonymous object or dictionary).
        public void Prefs(object values)
        {
            var path = Path.Combine(DataDir, "preferences.json");
            var prefs = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
            prefs.Merge(JObject.FromObject(values));
            File.WriteAllText(path, prefs.ToString());
        }

        // A registered client on the server whose credentials the app has stored, as after a login
        // (the fingerprint offer already answered), so the start logs it in.
        public Account SignIn(string phone = "501234567", string password = "Secret12", string countryCode = "994")
        {
            var account = State.AddAccount(countryCode.PadLeft(3, '0') + phone, null, password, State.Regions[0].RgnId);
            Prefs(new { CountryCode = countryCode, UserPhone = phone, UserPassword = password, IsFirstLogin = false });
            return account;
        }

        public JObject StoredPrefs => JObject.Parse(File.ReadAllText(Path.Combine(DataDir, "preferences.json")));

        // Starts the app (ending a running one, as a restart does) and waits for the given page.
        public async Task<VisualElement> Launch(string page)
        {
            App?.Stop();
            // A new process starts in the system's culture, whatever the last one chose.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = null;
            Environment.SetEnvironmentVariable("CYVITO_DATA_DIR", DataDir);
            App = RunningApp.Launch();
            return await WaitFor(page);
        }

        // Waits for the page, and, as a user waits for it to load, for its view model's Init.
        public async Task<VisualElement> WaitFor(string page)
        {
            var shown = await App.WaitForPage(page, 60);
            await Until(() => !(shown.BindingContext?.GetType().GetField("IsInitialized")?.GetValue(shown.BindingContext) is false));
            return shown;
        }

        public Task Set(string property, object value) => App.RunAsync(() => Prop(Vm, property).SetValue(Vm, value));

        public Task<T> Get<T>(string property) => App.RunAsync(() => (T)Prop(Vm, property).GetValue(Vm));

        // Runs the command the view binds (as a tap does).
        public Task Run(string command, object parameter = null) => App.RunAsync(() => ((ICommand)Prop(Vm, command).GetValue(Vm)).Execute(parameter));

        // Types into the page's shown entry with this placeholder, as the keyboard does.
        public Task Type(string placeholder, string text) => App.RunAsync(() => { Shown<Entry>(e => e.Placeholder == placeholder).Text = text; });

        // Picks the item with this text in the first of the page's pickers that lists it (a
        // PhoneBox's too, which shows its picker only while it is picked from).
        public Task Pick(string item) => App.RunAsync(() =>
        {
            var picker = Descendants(Page).OfType<Picker>().First(p => p.Items.Contains(item));
            picker.SelectedIndex = picker.Items.IndexOf(item);
        });

        // Taps the page's shown button with this text; one that is off fails the test.
        public Task Tap(string text) => App.RunAsync(() =>
        {
            var button = Shown<Button>(b => b.Text == text);
            Assert.True(button.IsEnabled, $"{text} is off on {Page.GetType().Name}");
            ((IButtonController)button).SendClicked();
        });

        // Taps the back button of the page's top bar.
        public Task Back() => App.RunAsync(() =>
            ((IButtonController)Descendants(Descendants(Page).First(e => e.GetType().Name == "NavBar")).OfType<Button>().First()).SendClicked());

        // The page's first view of this type that matches and is shown.
        internal T Shown<T>(Func<T, bool> match) where T : VisualElement => Descendants(Page).OfType<T>().First(v => match(v) && IsShown(v));

        // The view a list's template selector draws for the item, bound to it.
        internal static View ItemView(ItemsView list, object item)
        {
            var view = (View)((DataTemplateSelector)list.ItemTemplate).SelectTemplate(item, list).CreateContent();
            view.BindingContext = item;
            return view;
        }

        // Whether the view and all that holds it are visible.
        internal static bool IsShown(Element e)
        {
            for (; e != null; e = e.Parent)
                if (e is VisualElement v && !v.IsVisible)
                    return false;
            return true;
        }

        // Runs a command of the side menu, as a tap on its item does, and waits for the page it opens.
        public async Task Menu(string command, string page = null)
        {
            await App.RunAsync(() =>
            {
                var menu = ((FlyoutPage)Application.Current.MainPage).Flyout.BindingContext;
                ((ICommand)Prop(menu, command).GetValue(menu)).Execute(null);
            });
            if (page != null)
                await WaitFor(page);
        }

        // Queues the buttons (or prompt texts) the next dialogs are answered with.
        public static void Answer(params string[] answers)
        {
            foreach (var a in answers)
                Platform.Answers.Enqueue(a);
        }

        public static List<string> Dialogs
        {
            get
            {
                lock (Platform.Dialogs) return Platform.Dialogs.ToList();
            }
        }

        // Waits until the condition, read on the main thread, holds.
        public async Task Until(Func<bool> condition, int seconds = 60)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!await App.RunAsync(condition))
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException($"Condition not met on {Page?.GetType().Name}; dialogs: {string.Join(" | ", Dialogs)}", App.Crash);
                await Task.Delay(100);
            }
        }

        // The texts the current page shows (labels, buttons, entries), in tree order.
        public Task<List<string>> Texts() => App.RunAsync(() => Descendants(Page).Select(e => e switch
        {
            Label l when l.IsVisible => l.Text ?? l.FormattedText?.ToString(),
            Button b when b.IsVisible => b.Text,
            Entry en when en.IsVisible => en.Text,
            _ => null
        }).Where(t => !string.IsNullOrEmpty(t)).ToList());

        // An element and all it holds, in tree order.
        internal static IEnumerable<Element> Descendants(Element e)
        {
            yield return e;
            // A popup's content is no logical child of it in the toolkit stand-in.
            var children = e is Xamarin.CommunityToolkit.UI.Views.BasePopup popup ? new[] { popup.Content } : (IEnumerable<Element>)((IElementController)e).LogicalChildren;
            foreach (var child in children.Where(c => c != null))
                foreach (var d in Descendants(child))
                    yield return d;
        }

        static System.Reflection.PropertyInfo Prop(object o, string name) =>
            o.GetType().GetProperty(name) ?? throw new MissingMemberException(o.GetType().Name, name);

        public void Dispose()
        {
            App?.Stop();
            Server.Dispose();
            // What the stopped app still had in flight may write there meanwhile; the folder is temporary.
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
