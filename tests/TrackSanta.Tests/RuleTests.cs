/*
 * Drives a simulated phone through the Tracker and About screens and checks what their labels
 * show. A short four-pin route, or the full route from the database, is set against a given
 * Eastern time, and each test asserts the status, the last stop and the presents count. Culture
 * changes are undone in a finally block, and the ad test clears its stored flag before setting it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TrackSanta.Models;
using Xunit;

namespace TrackSanta.Tests
{
    /// <summary>The rules the Tracker and the ad banner rest on.</summary>
    public class RuleTests : PhoneTest
    {
        /// <summary>
        /// Four pins over two days with rising basket counts, so each time below falls between or
        /// after known pins.
        /// </summary>
        static readonly List<BunnyPin> route = new List<BunnyPin>
        {
            new BunnyPin { Day = "Eve", Time = "5:00 AM", Location = "Stop A", BasketsDeliveredLow = 0 },
            new BunnyPin { Day = "Eve", Time = "6:00 AM", Location = "Stop B", BasketsDeliveredLow = 1000 },
            new BunnyPin { Day = "Eve", Time = "7:00 AM", Location = "Stop C", BasketsDeliveredLow = 50000 },
            new BunnyPin { Day = "Day", Time = "1:00 AM", Location = "Stop D", BasketsDeliveredLow = 90000 },
        };

        /// <summary>
        /// The cast throws if tapping leaves another screen showing.
        /// </summary>
        static Tracker OpenTracker(Phone.Phone phone)
        {
            Tap(phone, "Tracker");
            return (Tracker)Showing(phone);
        }

        /// <summary>
        /// The 4:59 AM case falls before the first pin at 5:00 AM, and the 5:30 AM case lies
        /// between Stop A and Stop B.
        /// </summary>
        [Theory]
        [InlineData("12/24/2026 4:59 AM", "Making a list, checking it twice", "The North Pole", "Presents Made")]
        [InlineData("12/24/2026 5:30 AM", "Stop A", "The North Pole", "0")]
        [InlineData("12/24/2026 9:00 PM", "Stop C", "Stop B", "Presents Delivered")]
        [InlineData("12/25/2026 2:00 AM", "Stop D", "Stop C", "Presents Delivered")]
        public void MoveSantaPlacesSantaAtTheEarlierPinAndTheOneBefore(string easternTime, string status, string lastStop, string presents)
        {
            MoveSanta(OpenTracker(Start()), route, easternTime);

            Assert.Equal(status, App.StatusValueLabel.Text);
            Assert.Equal(lastStop, App.LocationValueLabel.Text);
            // The expected text may be either the heading or the count, so both labels are
            // checked.
            Assert.Contains(presents, new[] { App.ActionLabel.Text, App.ActionValueLabel.Text });
        }

        [Theory]
        [InlineData("en-US", "3,146,949,802")]
        [InlineData("de-DE", "3.146.949.802")]
        public void PresentsCountUpEachSecondWhileSantaIsOutAndStopAtTheTotalAfterPagoPago(string culture, string total)
        {
            // Group separators in the totals depend on culture, so the original is kept for the
            // finally block.
            CultureInfo phoneCulture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            try
            {
                var phone = Start();
                Tracker tracker = OpenTracker(phone);
                MoveSanta(tracker, route, "12/24/2026 9:00 PM");
                long before = Count(App.ActionValueLabel.Text);
                // Waiting over two seconds lets at least one per-second tick land.
                phone.Wait(TimeSpan.FromSeconds(2.2));
                Assert.True(Count(App.ActionValueLabel.Text) > before);

                MoveSanta(tracker, App.Database.GetBunnyPinAsync().Result, "12/25/2026 7:30 AM");
                Assert.Equal("Pago Pago, American Samoa", App.LocationValueLabel.Text);
                // Waiting past a tick shows the count has stopped at the total.
                phone.Wait(TimeSpan.FromSeconds(1.2));
                Assert.Equal(total, App.ActionValueLabel.Text);
            }
            finally
            {
                CultureInfo.CurrentCulture = phoneCulture;
            }
        }

        [Theory]
        [InlineData("Y", false)]
        [InlineData("yEs", false)]
        [InlineData("N", true)]
        [InlineData(null, true)]
        public void RemoveAdsFlagReadsTrueOnlyForYOrYes(string flag, bool banner)
        {
            var phone = Start();
            // Clearing first makes the null case see no stored flag at all.
            phone.App.Properties.Remove("santa_tracker_remove_ads");
            if (flag != null) phone.App.Properties["santa_tracker_remove_ads"] = flag;

            Assert.Equal(banner, Tap(phone, "About US").Contains("(ad banner)"));
        }
    }
}
