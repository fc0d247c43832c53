// Stand-in for the phone: no phone and no Xamarin.Forms platform can be had here. It starts App
// as a platform does, sends start, sleep, Appearing and Disappearing, answers alerts, and shows the
// page on show as text, one view a line, with a number on each thing a finger can tap.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using TrackSanta;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public class Phone
    {
        static readonly object alerts = new object();
        readonly List<Page> shown = new List<Page>();
        readonly List<Action<string>> taps = new List<Action<string>>();

        public MainLoop Loop { get; } = new MainLoop();

        public App App { get; }

        static Phone()
        {
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertyStore>();
            // The one-button alerts the app shows are dismissed with their button at once.
            MessagingCenter.Subscribe<Page, AlertArguments>(alerts, "Xamarin.SendAlert", (page, alert) =>
            {
                Console.WriteLine($"(alert) {alert.Title}: {alert.Message} [{alert.Cancel}]");
                alert.SetResult(false);
            });
        }

        /// <summary>What Forms.Init and the platform's launch do: then App starts and shows its page.</summary>
        public Phone()
        {
            SynchronizationContext.SetSynchronizationContext(Loop);
            Device.PlatformServices = new PlatformServices(Loop);
            Device.Info = new PhoneDeviceInfo();
            App = new App();
            App.SendStart();
            Settle();
        }

        /// <summary>A line of input: a number taps that thing ("N URL" follows a link in a web view),
        /// "back" goes back, an empty line only lets the screen be shown again.</summary>
        public void Input(string line)
        {
            string[] words = line.Trim().Split(' ', 2);
            if (words[0] == "back")
            {
                App.MainPage.SendBackButtonPressed();
            }
            else if (int.TryParse(words[0], out int number) && number >= 1 && number <= taps.Count)
            {
                taps[number - 1](words.Length > 1 ? words[1].Trim() : null);
            }
            else if (words[0].Length > 0)
            {
                Console.WriteLine("(phone) type a number on the screen, N URL for a link in a web view, back, quit, or nothing");
            }
            Settle();
        }

        /// <summary>The app goes to sleep, and its properties are saved.</summary>
        public void Quit()
        {
            App.SendSleep();
            Loop.Drain();
            Loop.Quit = true;
        }

        /// <summary>Lets the main loop run timers and work for a while, as time passes on a phone.</summary>
        public void Wait(TimeSpan time)
        {
            Loop.Run(Environment.TickCount64 + (long)time.TotalMilliseconds);
            Settle();
        }

        void Settle()
        {
            do
            {
                Loop.Drain();
            } while (UpdateShown());
        }

        /// <summary>The pages on show, outermost first: a navigation page shows its current page,
        /// a flyout page its detail (its side menu is drawn beside it).</summary>
        static List<Page> Shown(Page page)
        {
            var chain = new List<Page>();
            while (page != null)
            {
                chain.Add(page);
                page = page is NavigationPage navigation ? navigation.CurrentPage : page is FlyoutPage flyout ? flyout.Detail : null;
            }
            return chain;
        }

        bool UpdateShown()
        {
            List<Page> now = Shown(App.MainPage);
            if (now.SequenceEqual(shown)) return false;
            foreach (Page page in Enumerable.Reverse(shown).Where(page => !now.Contains(page)).ToList())
            {
                page.SendDisappearing();
            }
            shown.Clear();
            shown.AddRange(now);
            foreach (Page page in now)
            {
                // As a platform does once the page has its native view: alerts can show.
                page.IsPlatformEnabled = true;
                page.SendAppearing();
            }
            return true;
        }

        /// <summary>The screen as text. Its numbers are what Input taps next.</summary>
        public string Screen()
        {
            taps.Clear();
            var text = new StringBuilder();
            foreach (Page page in shown)
            {
                if (page is FlyoutPage flyout)
                {
                    text.AppendLine("== side menu ==");
                    Draw(flyout.Flyout, text);
                }
                else if (!(page is NavigationPage))
                {
                    text.AppendLine($"== {page.GetType().Name} ==");
                    Draw(page, text);
                }
            }
            return text.ToString();
        }

        void Line(StringBuilder text, string view, Action<string> tap)
        {
            if (tap == null)
            {
                text.AppendLine("     " + view);
                return;
            }
            taps.Add(tap);
            text.AppendLine($"[{taps.Count,2}] {view}");
        }

        void Draw(Element element, StringBuilder text)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            switch (element)
            {
                case Label label:
                    TapGestureRecognizer tap = label.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    Line(text, label.Text, tap == null ? (Action<string>)null : _ => tap.SendTapped(label));
                    break;
                case Button button:
                    Line(text, button.Text ?? "(image button)", _ => button.SendClicked());
                    break;
                case ImageButton imageButton:
                    Line(text, "(image button)", _ => imageButton.SendClicked());
                    break;
                case WebView web:
                    string source = web.Source is UrlWebViewSource url ? url.Url : (web.Source as HtmlWebViewSource)?.Html;
                    Line(text, "(web view) " + source, link =>
                    {
                        if (link != null) web.SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, link));
                    });
                    break;
                case AdMobView ad:
                    Line(text, "(ad banner) " + ad.AdUnitId, null);
                    break;
                case ListView list:
                    var rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    for (int index = 0; index < rows.Count; index++)
                    {
                        int row = index;
                        Cell cell = rows[row];
                        var cellText = new StringBuilder();
                        Draw((cell as ViewCell)?.View, cellText);
                        string[] views = cellText.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                        Line(text, string.Join(" ", views), _ => list.NotifyRowTapped(row, cell));
                    }
                    break;
                case null:
                    break;
                default:
                    foreach (Element child in ((IElementController)element).LogicalChildren)
                    {
                        Draw(child, text);
                    }
                    break;
            }
        }
    }
}
