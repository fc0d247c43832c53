/*
 * The tests drive the app one job at a time, as a user would. Each test starts the app with
 * PhoneTest.Start and picks a numbered line with Tap, which also returns the next screen. It reads
 * values with Lines and After, and captures what the browser, mail app, speaker and alerts print
 * with Printed. Shared state carries over between tests: App.Database, the static audio player and
 * billing instances, the BLOG_FEED_URL variable, and the database copy in the tests' data folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Plugin.SimpleAudioPlayer;
using TrackSanta.Models;
using Xunit;

namespace TrackSanta.Tests
{
    /// <summary>One test a job, through App and its pages as the app joins them.</summary>
    public class JobTests : PhoneTest
    {
        /// <summary>
        /// This is the exact line Phone.Draw writes for an AdMobView, "(ad banner) " plus its
        /// AdUnitId. Tests compare whole lines against it, so another unit id fails them.
        /// </summary>
        const string Banner = "(ad banner) ca-app-pub-3940256099942544/6300978111";

        [Fact]
        public void HomeShowsItsEightButtonsAndTheBanner()
        {
            string screen = Start().Screen();
            // The side menu is drawn before the page, so cutting at the page header keeps only the
            // home page's lines.
            string[] home = Lines(screen.Substring(screen.IndexOf("== Index ==")));

            // Only numbered lines start with "[" after Lines trims them. Substring(5) drops the
            // "[NN] " prefix, so "[ 9] Tracker" gives "Tracker".
            Assert.Equal(new[] { "Tracker", "Countdown", "No Ads", "Activities", "Blog", "FAQ", "About US", "Contact US" },
                home.Where(line => line.StartsWith("[")).Select(line => line.Substring(5)));
            Assert.Contains(Banner, home);
        }

        [Fact]
        public void TrackerShowsSantaOnTheBundledRouteAndBackGoesHome()
        {
            var phone = Start();
            Tap(phone, "Tracker");
            // Santa is placed at a fixed Eastern time on the Eve, with the Eve and Day taken from
            // that year, so the result does not depend on the clock.
            MoveSanta((Tracker)Showing(phone), App.Database.GetBunnyPinAsync().Result, "12/24/2026 3:30 PM");
            string[] lines = Lines(phone.Screen());

            // After returns the line below a caption, which is where each value is drawn.
            Assert.Equal("Dubai, United Arab Emirates", After(lines, "Current Location"));
            Assert.Equal("Karachi, Pakistan", After(lines, "Last Stop"));
            // Count parses a thousands-separated number. The range allows 16 values around the
            // expected total.
            Assert.InRange(Count(After(lines, "Presents Delivered")), 2090897384, 2090897399);
            phone.Input("back");
            // Showing descends through navigation and flyout pages to the innermost page.
            Assert.IsType<Index>(Showing(phone));
        }

        [Fact]
        public void MusicButtonTogglesThePlayerAndIsRememberedAfterAStart()
        {
            var phone = Start();
            Tap(phone, "Tracker");
            // The properties file was deleted by Start, so this expects music to start on a first
            // visit.
            Assert.True(CrossSimpleAudioPlayer.Current.IsPlaying);

            Tap(phone, "(image button)");
            Assert.False(CrossSimpleAudioPlayer.Current.IsPlaying);
            // Sleep saves Application.Properties to TrackSanta.properties. The new Phone below
            // skips Start, so the file survives and its values come back as strings such as "N".
            phone.Quit();

            phone = new Phone.Phone();
            Assert.Equal("N", phone.App.Properties["music_playing"]);
            Tap(phone, "Tracker");
            // The player is one static instance shared by both phones and by every test.
            Assert.False(CrossSimpleAudioPlayer.Current.IsPlaying);
            Tap(phone, "(image button)");
            Assert.True(CrossSimpleAudioPlayer.Current.IsPlaying);
            Assert.Equal("Y", phone.App.Properties["music_playing"]);
        }

        [Fact]
        public void CountdownShowsTheTimeLeftTillTheEveAtFiveEastern()
        {
            string[] lines = Lines(Tap(Start(), "Countdown"));
            // The target is 5:00 AM on 24 December in Eastern time. Once that moment has passed,
            // the expected time left is clamped to zero.
            DateTime eastern = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById("America/New_York"));
            TimeSpan left = new DateTime(eastern.Year, 12, 24, 5, 0, 0) - eastern;
            // Each number is drawn on the line above its caption.
            int Box(string caption) => int.Parse(lines[Array.IndexOf(lines, caption) - 1]);
            var shown = new TimeSpan(Box("Days"), Box("Hours"), Box("Minutes"), Box("Seconds"));

            // The screen was read before this clock, so the shown time may exceed the true
            // remaining time by up to 3 seconds. For example, with 1 day 0:00:02 left, the screen
            // may show 1 day 0:00:05.
            Assert.InRange((left > TimeSpan.Zero ? left : TimeSpan.Zero) - shown, TimeSpan.Zero, TimeSpan.FromSeconds(3));
        }

        [Fact]
        public void NoAdsGoesOnlyWithAnOwnedPurchase()
        {
            var phone = Start();
            // The billing instance owns nothing and its purchase returns null, so the failure
            // alert is expected. Phone prints the alert and dismisses it.
            Assert.Contains("(alert) Alert: The purchase did not go through.  Please try again. [OK]", Printed(() => Tap(phone, "No Ads")));
            Assert.Equal("N", phone.App.Properties["santa_tracker_remove_ads"]);

            OwningRemoveAds(() =>
            {
                Assert.Contains("has been restored", Printed(() => Tap(phone, "No Ads")));
                Assert.Equal("Y", phone.App.Properties["santa_tracker_remove_ads"]);
                // Tap's match is case-sensitive, so "About US" hits the home button and not the
                // side menu's "About Us".
                Tap(phone, "About US");
                phone.Input("back");
                string home = phone.Screen();
                // The line is expected to read "Restore" once the purchase is restored.
                Assert.Contains("] Restore", home);
                Assert.DoesNotContain("(ad banner)", home);
            });
        }

        [Fact]
        public void ActivitiesLinkOpensInTheBrowser()
        {
            var phone = Start();
            Tap(phone, "Activities");
            // The browser line is captured through Printed.
            Assert.Contains("(browser) opens https://northpolelive.example/what-is-your-elf-name/",
                Printed(() => Tap(phone, "what-is-your-elf-name")));
        }

        [Fact]
        public void FaqsAdditionalFaqsOpensInTheBrowser()
        {
            var phone = Start();
            Tap(phone, "FAQ");
            Assert.Contains("(browser) opens https://polarskywatch.example/faqs/", Printed(() => Tap(phone, "Additional FAQs")));
        }

        [Fact]
        public void FaqsQuestionShowsItsAnswerAndASecondTapHidesIt()
        {
            var phone = Start();
            const string answer = "Santa Claus does occasionally wear glasses";
            Assert.DoesNotContain(answer, Tap(phone, "FAQ"));
            Assert.Contains(answer, Tap(phone, "Does Santa wear glasses?"));
            // A second tap on the same question is expected to hide its answer again.
            Assert.DoesNotContain(answer, Tap(phone, "Does Santa wear glasses?"));
        }

        [Fact]
        public void ContactUsOpensItsLinksAndComposesToSupport()
        {
            var phone = Start();
            Tap(phone, "Contact US");
            // The body format follows the subject in the printed line, so Contains checks only the
            // recipient and the subject.
            const string mail = "(mail) composes to support@contact.example, subject \"Contact Us\"";

            Assert.Contains("(browser) opens https://www.twitter.com/exampleapp", Printed(() => Tap(phone, "Twitter")));
            Assert.Contains(mail, Printed(() => Tap(phone, "Support@Contact.example")));
            Assert.Contains(mail, Printed(() => Tap(phone, "(image button)")));
        }

        [Fact]
        public void BlogListsEachPostOfTheFeedAndOpensItsLinks()
        {
            // The variable is set before Start and stays set for later tests in the process.
            string feed = Path.GetTempFileName();
            File.WriteAllText(feed, "<rss xmlns:dc='http://purl.org/dc/elements/1.1/'><channel>" +
                "<item><title>Sleigh check</title><pubDate>Fri, 04 Dec 2026 12:00:00 GMT</pubDate><dc:creator>Elf One</dc:creator>" +
                "<description>&lt;a href='https://blog.example/sleigh'&gt;Read&lt;/a&gt;</description></item>" +
                "<item><title>Cookies</title><pubDate>Tue, 01 Dec 2026 12:00:00 GMT</pubDate><dc:creator>Mrs. Claus</dc:creator>" +
                "<description>Milk too</description></item></channel></rss>");
            Environment.SetEnvironmentVariable("BLOG_FEED_URL", feed);
            var phone = Start();
            Tap(phone, "Blog");
            // The wait lets the main loop run the feed load's continuations and timers.
            phone.Wait(TimeSpan.FromSeconds(1));
            string[] lines = Lines(phone.Screen());

            Assert.Equal("DECEMBER 04, 2026 BY ELF ONE", After(lines, "Sleigh check"));
            // EndsWith is used because the web view line carries a "[NN] " prefix.
            Assert.EndsWith("(web view) <a href='https://blog.example/sleigh'>Read</a>", After(lines, "DECEMBER 04, 2026 BY ELF ONE"));
            Assert.Equal("DECEMBER 01, 2026 BY MRS. CLAUS", After(lines, "Cookies"));
            Assert.EndsWith("(web view) Milk too", After(lines, "DECEMBER 01, 2026 BY MRS. CLAUS"));
            // With a URL, Tap sends "N URL", which Phone turns into a Navigating event on the web
            // view.
            Assert.Contains("(browser) opens https://blog.example/sleigh", Printed(() => Tap(phone, "Read", "https://blog.example/sleigh")));
        }

        [Fact]
        public void BlogShowsAtOnceAndAlertsWhenTheFeedCannotBeRead()
        {
            // Port 0 lets the operating system pick a free port.
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            Environment.SetEnvironmentVariable("BLOG_FEED_URL", $"http://localhost:{((IPEndPoint)server.LocalEndpoint).Port}/feed/");
            // The feed's server takes the request and drops it a second later, with no answer.
            Task.Run(async () =>
            {
                Socket request = await server.AcceptSocketAsync();
                await Task.Delay(1000);
                request.Close();
                server.Stop();
            });
            var phone = Start();

            // The page is expected to appear at once, with no alert, while the feed request is
            // still unanswered.
            Assert.DoesNotContain("(alert)", Printed(() => Assert.Contains("== Blog ==", Tap(phone, "Blog"))));
            // Six seconds covers the one-second drop of the connection.
            Assert.Contains("(alert) Alert: The blog could not be loaded.  Please try again. [OK]", Printed(() => phone.Wait(TimeSpan.FromSeconds(6))));
        }

        [Fact]
        public void AboutUsShowsNoBannerOnceAdsAreRemoved()
        {
            OwningRemoveAds(() =>
            {
                // Start runs inside OwningRemoveAds, so the owned purchase is visible when the app
                // checks at start.
                string screen = Tap(Start(), "About US");
                Assert.Contains("Our JaltaRix is available", screen);
                Assert.DoesNotContain("(ad banner)", screen);
            });
        }

        [Fact]
        public void SideMenuEntryReplacesThePageAndTheLogoOpensHome()
        {
            var phone = Start();
            // Skip(2) passes the "== side menu ==" header and the line drawn before the entries.
            Assert.Equal(new[] { "Santa Tracker", "FAQs", "Christmast Countdown", "Blog", "About Us", "Contact Us" },
                Lines(phone.Screen()).Skip(2).Take(6).Select(line => line.Substring(5)));

            string screen = Tap(phone, "About Us");
            Assert.Contains("== AboutUs ==", screen);
            Assert.DoesNotContain("== Index ==", screen);

            // Tap takes the last image button on screen. The test expects it to bring Index in
            // front of AboutUs, which is why "back" below returns to AboutUs.
            screen = Tap(phone, "(image button)");
            Assert.DoesNotContain("== side menu ==", screen);
            Assert.Contains("== Index ==", screen);
            phone.Input("back");
            Assert.IsType<AboutUs>(Showing(phone));
        }

        [Fact]
        public void TrackerDatabaseKeepsTheRouteInOrderAndSavedPins()
        {
            Start();
            // App.Database is the static database the app opened at start.
            var route = App.Database.GetBunnyPinAsync().Result;
            Assert.Equal(("Eve", "5:00 AM", "Kiritimati, Kiribati", 0L), (route[0].Day, route[0].Time, route[0].Location, route[0].BasketsDeliveredLow));
            Assert.Equal("Pago Pago, American Samoa", route[route.FindIndex(pin => pin.Location == "The North Pole") - 1].Location);

            // The database is copied only when missing, so this saved stop remains for later tests
            // in the same run.
            App.Database.SaveBunnyPinAsync(new BunnyPin { Day = "Day", Time = "11:00 PM", Location = "Saved stop" }).Wait();
            Assert.Equal("Saved stop", App.Database.GetBunnyPinAsync().Result.Last().Location);
            // The bundled EggPin rows for marker 7 are expected to come back in this order.
            Assert.Equal(new[] { 1.5m, 2.25m }, App.Database.GetEggPinAsync(7m).Result.Select(egg => egg.BunnyPinMarker));
        }
    }
}
