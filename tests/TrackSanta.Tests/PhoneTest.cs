using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Plugin.InAppBilling;
using TrackSanta.Models;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TrackSanta.Tests
{
    /// <summary>
    /// Starts the app on the stand-in phone, with a data folder of the tests' own, and reads and
    /// taps its screen as a user does.
    /// </summary>
    public abstract class PhoneTest
    {
        static readonly string dataFolder = Path.Combine(Path.GetTempPath(), "TrackSanta.Tests." + Guid.NewGuid().ToString("N"));

        static PhoneTest()
        {
            Directory.CreateDirectory(dataFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataFolder);
        }

        /// <summary>A first start: no properties kept from an earlier run.</summary>
        protected static Phone.Phone Start()
        {
            File.Delete(Path.Combine(dataFolder, "TrackSanta.properties"));
            return new Phone.Phone();
        }

        /// <summary>Taps the last numbered view whose line holds the text, and returns the next screen.</summary>
        protected static string Tap(Phone.Phone phone, string view, string link = null)
        {
            string line = phone.Screen().Split('\n').Last(l => l.StartsWith("[") && l.Contains(view));
            phone.Input(line.Substring(1, 2) + " " + link);
            return phone.Screen();
        }

        protected static string[] Lines(string screen) => screen.Split('\n').Select(line => line.Trim()).ToArray();

        protected static string After(string[] lines, string line) => lines[Array.IndexOf(lines, line) + 1];

        protected static long Count(string text) => long.Parse(text, NumberStyles.AllowThousands);

        /// <summary>What the phone's browser, mail app, speaker and alerts printed meanwhile.</summary>
        protected static string Printed(Action action)
        {
            TextWriter console = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return printed.ToString();
        }

        /// <summary>Runs the action while the billing stand-in holds an owned remove-ads purchase.</summary>
        protected static void OwningRemoveAds(Action action)
        {
            CrossInAppBilling.Current.Owned.Add(new InAppBillingPurchase { ProductId = "santa_tracker_remove_ads" });
            try
            {
                action();
            }
            finally
            {
                CrossInAppBilling.Current.Owned.Clear();
            }
        }

        protected static Page Showing(Phone.Phone phone)
        {
            Page page = phone.App.MainPage;
            while (page is NavigationPage || page is FlyoutPage)
            {
                page = page is NavigationPage navigation ? navigation.CurrentPage : ((FlyoutPage)page).Detail;
            }
            return page;
        }

        /// <summary>Places Santa on the route at an Eastern time, through the Tracker's own MoveSanta.</summary>
        protected static void MoveSanta(Tracker tracker, List<BunnyPin> route, string easternTime)
        {
            DateTime now = DateTime.Parse(easternTime, CultureInfo.InvariantCulture);
            DateTime christmas = new DateTime(now.Year, 12, 25);
            typeof(Tracker).GetMethod("MoveSanta", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(tracker, new object[] { route, christmas.AddDays(-1), christmas, now, true });
        }
    }
}
