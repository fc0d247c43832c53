/*
 * Builds a countdown page that shows the days, hours, minutes and seconds left until
 * Utils.Christmas() moved back one day and forward five hours, measured from Utils.GetESTNow().
 * The constructor builds every view in code, fills the four value labels once, and stores a _tick
 * closure that recomputes the gap and refreshes them. OnAppearing starts a one-second timer that
 * calls _tick. Each appearance and each disappearance bumps _visits, so a timer left from an
 * earlier visit stops at its next tick. An ad view goes below the countdown unless the application
 * property for removed ads is true.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackSanta
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CountDown : ContentPage
    {
        public CountDown()
        {
            #region StackLayout
            // Puts the logo image in the navigation bar in place of a text title.
            StackLayout _sl = new StackLayout();
            Image _iLogo = new Image()
            {
                Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.logo_text.png")),
                HeightRequest = 45
            };
            _sl.Children.Add(_iLogo);

            NavigationPage.SetTitleView(this, _sl);
            #endregion

            // The same target expression is repeated inside _tick, so both must change together.
            // The result can be negative once the target has passed.
            var _timeTillChristmas = Utils.Christmas().AddDays(-1).AddHours(5) - Utils.GetESTNow();

            #region Labels
            Label _lDaysValue = new Label()
            {
                TextColor = Color.White,
                FontSize = 20
            };
            Frame _fDays = new Frame()
            {
                CornerRadius = 15,
                BackgroundColor = Color.DarkGreen,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Content = _lDaysValue
            };

            Label _lDaysText = new Label()
            {
                Text = "Days",
                TextColor = Color.Black,
                FontSize = 14
            };

            Label _lHoursValue = new Label()
            {
                TextColor = Color.White,
                FontSize = 20
            };
            Frame _fHours = new Frame()
            {
                CornerRadius = 15,
                BackgroundColor = Color.DarkRed,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Content = _lHoursValue
            };

            Label _lHoursText = new Label()
            {
                Text = "Hours",
                TextColor = Color.Black,
                FontSize = 14
            };

            Label _lMinutesValue = new Label()
            {
                TextColor = Color.White,
                FontSize = 20
            };
            Frame _fMinutes = new Frame()
            {
                CornerRadius = 15,
                BackgroundColor = Color.DarkGreen,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Content = _lMinutesValue
            };

            Label _lMinutesText = new Label()
            {
                Text = "Minutes",
                TextColor = Color.Black,
                FontSize = 14
            };

            Label _lSecondsValue = new Label()
            {
                TextColor = Color.White,
                FontSize = 20
            };
            Frame _fSeconds = new Frame()
            {
                CornerRadius = 15,
                BackgroundColor = Color.DarkRed,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Content = _lSecondsValue
            };

            Label _lSecondsText = new Label()
            {
                Text = "Seconds",
                TextColor = Color.Black,
                FontSize = 14
            };

            Label _lInfoText = new Label
            {
                Text = $"To shine a light on when Santa begins his journey across the globe in {Utils.Christmas().Year}, keep up to date with our second-by-second Santa Tracker Countdown clock",
                FontSize = 19,
                Margin = new Thickness(10, 10, 0, 0),
            };
            #endregion
            // One second is taken off before showing the parts, and each part is the truncated
            // component. For example, a gap of 1 day 02:03:04.6 becomes 1 day 02:03:03.6 and shows
            // 1, 2, 3 and 3.
            if (_timeTillChristmas > new TimeSpan(0, 0, 0))
            {
                _timeTillChristmas = _timeTillChristmas.Subtract(new TimeSpan(0, 0, 1));
                _lDaysValue.Text = _timeTillChristmas.Days.ToString();
                _lHoursValue.Text = _timeTillChristmas.Hours.ToString();
                _lMinutesValue.Text = _timeTillChristmas.Minutes.ToString();
                _lSecondsValue.Text = _timeTillChristmas.Seconds.ToString();
            }
            else
            {
                // A gap of zero or less shows zeros everywhere instead of negative components.
                _lDaysValue.Text = "0";
                _lHoursValue.Text = "0";
                _lMinutesValue.Text = "0";
                _lSecondsValue.Text = "0";
            }
            // The closure captures the local _timeTillChristmas and the four value labels. It
            // recomputes the gap from the clock on every call rather than counting down from the
            // last value, so late timer ticks do not make the display drift.
            _tick = () =>
            {
                _timeTillChristmas = Utils.Christmas().AddDays(-1).AddHours(5) - Utils.GetESTNow();
                if (_timeTillChristmas > new TimeSpan(0, 0, 0))
                {
                    _timeTillChristmas = _timeTillChristmas.Subtract(new TimeSpan(0, 0, 1));
                    _lDaysValue.Text = _timeTillChristmas.Days.ToString();
                    _lHoursValue.Text = _timeTillChristmas.Hours.ToString();
                    _lMinutesValue.Text = _timeTillChristmas.Minutes.ToString();
                    _lSecondsValue.Text = _timeTillChristmas.Seconds.ToString();
                }
                else
                {
                    _lDaysValue.Text = "0";
                    _lHoursValue.Text = "0";
                    _lMinutesValue.Text = "0";
                    _lSecondsValue.Text = "0";
                }

                // The callback returns true on every tick, even after the countdown reaches zero;
                // the timer that OnAppearing starts stops once the page disappears.
                return true; // True = Repeat again, False = Stop the timer
            };

            #region StackLayouts
            StackLayout _slDaysAndValue = new StackLayout
            {
                Children = { _fDays, _lDaysText },
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center
            };
            StackLayout _slHoursAndValue = new StackLayout
            {
                Children = { _fHours, _lHoursText },
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center
            };
            StackLayout _slMinutesAndValue = new StackLayout
            {
                Children = { _fMinutes, _lMinutesText },
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center
            };
            StackLayout _slSecondsAndValue = new StackLayout
            {
                Children = { _fSeconds, _lSecondsText },
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center
            };

            // The top margin of 127 leaves a gap between the info text and the row of four boxes.
            StackLayout _slAllOf = new StackLayout
            {
                Children = { _slDaysAndValue, _slHoursAndValue, _slMinutesAndValue, _slSecondsAndValue },
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 127, 0, 0)
            };

            StackLayout _slInfo = new StackLayout
            {
                Children = { _lInfoText, _slAllOf },
                Orientation = StackOrientation.Vertical
            };
            #endregion

            // remove ads
            if (!Utils.GetApplicationPropertyBoolValue("santa_tracker_remove_ads"))
            {
                // The ad is the last child of _slInfo, and EndAndExpand pushes it toward the
                // bottom of the page.
                AdMobView _adMobMain = new AdMobView
                {
                    AdUnitId = Utils.GetAdUnitID(),
                    HeightRequest = 100,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 0, 0)
                };
                _slInfo.Children.Add(_adMobMain);
            }

            Content = _slInfo;
        }

        /// <summary>
        /// Set once by the constructor and run only through timers started in OnAppearing.
        /// </summary>
        Func<bool> _tick;
        /// <summary>
        /// Generation counter that marks which timer is current; timers never stop themselves
        /// otherwise, because _tick always returns true.
        /// </summary>
        int _visits;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Each timer captures the generation it was started for. Trace: the first appearance
            // sets _visits to 1, and that timer runs. A disappearance makes _visits 2. The next
            // check finds 1 not equal to 2, so the timer returns false and stops. Reappearing sets
            // _visits to 3 and starts a new timer.
            int _visit = ++_visits;
            // The && short-circuits, so an outdated timer stops without calling _tick. Without the
            // check, every reappearance would add another live timer updating the same labels.
            Device.StartTimer(new TimeSpan(0, 0, 1), () => _visit == _visits && _tick());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Makes the running timer's captured generation out of date, so it ends on its next
            // tick, at most one second later.
            _visits++;
        }
    }
}
