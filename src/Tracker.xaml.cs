/*
 * Builds the Santa tracking page: one full-screen grid that layers a web map or a static image, a
 * status panel, a music toggle and an optional ad banner. The four status rows show label objects
 * owned by App, so every update below writes straight to those shared labels. MoveSanta fills them
 * by finding which bunny pin's time window holds the current Eastern time. A one-second timer then
 * nudges the presents count, and a nineteen-second timer re-runs MoveSanta and bumps the food
 * count. Music playback state is read from and saved to application properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.IO;
using Plugin.SimpleAudioPlayer;

namespace TrackSanta
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public class Tracker : ContentPage
	{
    /// <summary>
    /// Blocks on the pin load and starts two repeating timers; each Tracker built starts its own
    /// pair, and every pair writes the same App labels.
    /// </summary>
    public Tracker()
    {
      #region NAV_BAR_SETUP
      //Show the logo as the title view of the navigation bar
      var stackNavigation = new StackLayout();
      var imageNavigationLeft = new Image();
      // FromStream calls the lambda when the image loads, so a wrong resource name yields a null
      // stream rather than failing here.
      imageNavigationLeft.Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.logo_text.png"));
      imageNavigationLeft.HeightRequest = 45;
      stackNavigation.Children.Add(imageNavigationLeft);
      NavigationPage.SetTitleView(this, stackNavigation);
      #endregion

      #region MUSIC
      //music enabled/disabled
      Stream streamMusic = Utils.GetStream("TrackSanta.Audio.here-comes-santa.wav");
      // The player comes from CrossSimpleAudioPlayer.Current, so MusicButton_Clicked later toggles
      // this same loaded track.
      var _player = CrossSimpleAudioPlayer.Current;
      _player.Load(streamMusic);
      //Get the music button
      Button musicButton = new Button();
      //Check which toggle should be enabled depending on if music is playing
      if (Utils.GetApplicationPropertyBoolValue("music_playing"))
      {
        // A missing "music_playing" property reads as false, so music plays only after a click has
        // stored "Y".
        _player.Play();
        //Assign image since Xamarin doesn't do this in XAML...
        musicButton.ImageSource = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.Tracker.unmute_dullish_green.png"));
      }
      else
      {
        _player.Stop();
        //Assign image since Xamarin doesn't do this in XAML...
        musicButton.ImageSource = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.Tracker.mute_dullish_red.png"));
      }
      #endregion

      #region MAP
      var gridUrlTracker = "https://santa-map.example/santa";
      // No row or column definitions are added, so every child below shares one cell, stacks over
      // the map in add order, and is placed by its alignment options.
      var gridSantaTracker = new Grid { Margin = 0, Padding = 0 };
      var timeNow = Utils.GetESTNow();
      var tDecember25ThisYear = Utils.Christmas();
      var tDecember24ThisYear = tDecember25ThisYear.AddDays(-1);

      // The window is seven days either side of midnight Dec 25 in the current Eastern year; for
      // example, Dec 18 00:00 shows the web map, Dec 17 23:59 shows the static image, and any day
      // in January falls outside it.
      if (tDecember25ThisYear.AddDays(-7) <= timeNow && timeNow <= tDecember25ThisYear.AddDays(7))
      {
        var webView = new WebView();
        webView.Source = gridUrlTracker;
        webView.Margin = 0;
        gridSantaTracker.Children.Add(webView);
      }
      else
      {
        var imageMapView = new Image();
        imageMapView.Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.north_pole_static.png"));
        gridSantaTracker.Children.Add(imageMapView);
      }
      Content = gridSantaTracker;
      #endregion

      #region STATUS
      // The panel is a fixed 270 by 175 box at the bottom-left, slightly see-through over the map.
      var gridStatus = new Grid();
      gridStatus.Padding = new Thickness(7, 4, 0, 2);
      gridStatus.Margin = new Thickness(0, 0, 0, 0);
      gridStatus.Opacity = 0.9d;
      gridStatus.BackgroundColor = Color.White;
      gridStatus.HorizontalOptions = LayoutOptions.Start;
      gridStatus.VerticalOptions = LayoutOptions.End;
      gridStatus.WidthRequest = 270;
      gridStatus.HeightRequest = 175;
      gridSantaTracker.Children.Add(gridStatus);
      #endregion

      #region MUSIC
      //music enabled/disabled
      musicButton.HorizontalOptions = LayoutOptions.End;
      musicButton.VerticalOptions = LayoutOptions.End;
      musicButton.Opacity = 0.9d;
      //Also remove margin so it looks pretty
      musicButton.Padding = new Thickness(0, 0, 0, 0);
      musicButton.Margin = new Thickness(7d, 7d, 7d, 7d);
      musicButton.BackgroundColor = Color.White;
      musicButton.HeightRequest = 27;
      musicButton.WidthRequest = 27;
      //Trigger event when user is toggling it
      musicButton.Clicked += MusicButton_Clicked;

      // Added after the status panel, so it draws above it, pinned to the bottom-right with a
      // 7-unit margin.
      gridSantaTracker.Children.Add(musicButton);
      #endregion

      #region COLUMN_ROW_DEFINITION
      //add column and row definition so we can properly render our grid status
      gridStatus.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
      // The star widths split in the ratio 0.5 : 2.5 : 5 out of 8. Of about 263 units left after
      // the 7-unit left padding, that gives about 16 for the icon, 82 for the caption and 164 for
      // the value.
      gridStatus.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2.5, GridUnitType.Star) });
      gridStatus.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
      // Four Auto rows, one per status line, each as tall as its tallest child.
      gridStatus.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      gridStatus.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      gridStatus.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      gridStatus.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      #endregion

      #region ROW_1
      var imageStatus = new Image();
      imageStatus.Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.status.png"));

      gridStatus.Children.Add(imageStatus, 0, 0);
      // These labels are shared objects on App, so MoveSanta and the timers update the panel
      // through them and never through this grid.
      gridStatus.Children.Add(App.StatusLabel, 1, 0);
      gridStatus.Children.Add(App.StatusValueLabel, 2, 0);
      #endregion

      #region ROW_2
      var imageDelivered = new Image();
      imageDelivered.Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.deliverable.png"));

      gridStatus.Children.Add(imageDelivered, 0, 1);
      gridStatus.Children.Add(App.ActionLabel, 1, 1);
      gridStatus.Children.Add(App.ActionValueLabel, 2, 1);
      #endregion

      #region ROW_3
      var imageFood = new Image();
      imageFood.Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.food.png"));

      gridStatus.Children.Add(imageFood, 0, 2);
      gridStatus.Children.Add(App.FoodEatenLabel, 1, 2);
      gridStatus.Children.Add(App.FoodEatenValueLabel, 2, 2);
      #endregion

      #region ROW_4
      var imageLastStop = new Image();
      imageLastStop.Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.last_stop.png"));

      gridStatus.Children.Add(imageLastStop, 0, 3);
      gridStatus.Children.Add(App.LocationLabel, 1, 3);
      gridStatus.Children.Add(App.LocationValueLabel, 2, 3);
      #endregion

      #region ADS
      // The key is the same one as Utils.NO_ADS; only a stored "Y" or "YES" hides the banner.
      if (!Utils.GetApplicationPropertyBoolValue("santa_tracker_remove_ads"))
      {
        var _adMob = new AdMobView ()
                   {
                     AdUnitId = Utils.GetAdUnitID (),
                     VerticalOptions = LayoutOptions.Start,
                     HorizontalOptions = LayoutOptions.Center,
                     HeightRequest = 100,
                     Margin = new Thickness (0, 0, 0, 0)
                   };
        gridSantaTracker.Children.Add (_adMob);
      }//No ads
      #endregion

      #region MAP_LOGIC
      // .Result blocks the constructor until the database returns the pins, whose list order
      // MoveSanta treats as route order.
      List<TrackSanta.Models.BunnyPin> _bunnyPinList = App.Database.GetBunnyPinAsync().Result;

      // firstLoad true makes MoveSanta write the labels even when the last stop already matches.
      MoveSanta(_bunnyPinList, tDecember24ThisYear, tDecember25ThisYear, timeNow, true);
      var rand = new Random();

      //every 1 sec
      Device.StartTimer(TimeSpan.FromSeconds(1), () =>
      {
        // Counting runs only while Santa is away from home and the last stop is not the final one.
        if (App.StatusValueLabel.Text != Utils.HOME_RESTING &&
            App.LocationValueLabel.Text != Utils.LAST_STOP)
        {
          // "{0:n0}" writes group separators and AllowThousands reads them back. For example,
          // "1,801" parses to 1801 and gains 0 to 126 per tick, while "42" gains 0 to 2.
          if (long.Parse(App.ActionValueLabel.Text, NumberStyles.AllowThousands) > 1800)
          {
            //Entering the last city, super fast
            App.ActionValueLabel.Text = String.Format("{0:n0}",
                long.Parse(App.ActionValueLabel.Text, NumberStyles.AllowThousands) + rand.Next(0, 127));
          }
          else
          {
            App.ActionValueLabel.Text = String.Format("{0:n0}",
                long.Parse(App.ActionValueLabel.Text, NumberStyles.AllowThousands) + rand.Next(0, 3));
          }
        }//ActionValueLabel update if home is not resting
        else if (App.LocationValueLabel.Text == Utils.LAST_STOP)
        {
          // Once the last stop is shown, the count is pinned to this fixed total on every tick.
          App.ActionValueLabel.Text = String.Format("{0:n0}", 3146949802);
        }
        // Returning true keeps the timer repeating.
        return true;
      });

      //every 19 secs, create artificial OOP event
      Device.StartTimer(TimeSpan.FromSeconds(19), () =>
      {
        // Dates are recomputed on each tick, so the windows follow the clock, and firstLoad false
        // means the labels change only when the stop changes.
        MoveSanta(_bunnyPinList, Utils.Christmas().AddDays(-1), Utils.Christmas(), Utils.GetESTNow(), false);

        if (App.StatusValueLabel.Text != Utils.HOME_RESTING &&
                 App.StatusValueLabel.Text != Utils.LAST_STOP)
        {
          // Adds one per 19-second tick while Santa is away from home.
          App.FoodEatenValueLabel.Text = String.Format("{0:n0}",
              long.Parse(App.FoodEatenValueLabel.Text, NumberStyles.AllowThousands) + 1);
        }//FoodEatenValueLabel

        return true;
      });
      #endregion
    }//Tracker

    #region METHODS
    /// <summary>
    /// Walks the pins in list order and stops at the first whose time window holds rightNow, then
    /// writes that pin and the stop before it into the App labels. If rightNow is before the first
    /// pin, home values are written instead. An empty list, or no window matching, leaves the
    /// labels as they are.
    /// </summary>
    private void MoveSanta(List<TrackSanta.Models.BunnyPin> bunnyPinList,
      DateTime christmasEve, DateTime christmasDay, DateTime rightNow, bool firstLoad)
    {
      TrackSanta.Models.BunnyPin _currentPin = null;
      int _counter = 0;
      var _lastStop = "";
      var rand = new Random();

      foreach (TrackSanta.Models.BunnyPin _pin in bunnyPinList)
      {
        // Any Day value other than "Eve" counts as Christmas Day, and the pin's Time string is
        // appended to the short date, so both must parse in the current culture.
        DateTime timeForLocation = _pin.Day == "Eve" ?
                                   DateTime.Parse(christmasEve.ToShortDateString() + " " + _pin.Time) :
                                   DateTime.Parse(christmasDay.ToShortDateString() + " " + _pin.Time);

        // Before the first pin, Santa is home. _currentPin stays null here, so later pins find no
        // match and the home values stand.
        if (_counter == 0)
        {
          //if timeNow is before before god's origin time, then set status to home
          if (rightNow < timeForLocation)
          {
            App.StatusLabel.Text = "Status";
            App.StatusValueLabel.Text = Utils.HOME_RESTING;
            App.ActionLabel.Text = "Presents Made";
            App.LocationLabel.Text = "Current Location";
            // Scales by days gone since the previous Christmas. For example, 100 days before
            // Christmas gives 265 × 8.627397E+06 = 2,286,260,205 presents and 265 × 27 = 7,155
            // food.
            App.ActionValueLabel.Text = String.Format("{0:n0}", Math.Round((365 - Utils.Christmas().Subtract(rightNow).TotalDays) * 8.627397E+06));
            App.FoodEatenValueLabel.Text = String.Format("{0:n0}", Math.Round((365 - Utils.Christmas().Subtract(rightNow).TotalDays) * 27));
            App.LocationValueLabel.Text = Utils.HOME_LOCATION;
          }
        }
        else
        {
          DateTime timeForPrevLocation;

          //if it's the last pin based off of origin time, just compare it to next day...
          if (_counter == bunnyPinList.Count - 1 && rightNow > timeForLocation)
          {
            // Reached only for the final pin once its time has passed; its window runs to Dec 31
            // 23:59:59, so Santa stays there with the previous pin as last stop.
            timeForPrevLocation = timeForLocation;
            timeForLocation = new DateTime(rightNow.Year, 12, 31, 23, 59, 59);//fake it till we break it...

            //determines if current time is within the peroid
            if (rightNow >= timeForPrevLocation &&
               rightNow < timeForLocation)
            {
              _currentPin = bunnyPinList[_counter];
              _lastStop = bunnyPinList[_counter - 1].Location;
              }
          }//fake ending check
          else
          {
            //if prev is christmas eve, otherwise christmas day
            timeForPrevLocation = bunnyPinList[_counter - 1].Day == "Eve" ?
                                  DateTime.Parse(christmasEve.ToShortDateString() + " " +
                             bunnyPinList[_counter - 1].Time) :
                             DateTime.Parse(christmasDay.ToShortDateString() + " " +
                             bunnyPinList[_counter - 1].Time);

            //determines if current time is within the peroid
            if (rightNow >= timeForPrevLocation &&
                rightNow < timeForLocation)
            {
              // A window spans the previous pin's time up to this pin's time. For example, with
              // pins A at 22:00 and B at 23:00 on Eve and now 22:30, counter 1 matches, so Santa
              // is at A and the last stop is the North Pole because counter is below 2.
              _currentPin = bunnyPinList[_counter - 1];
              _lastStop = _counter >= 2 ? bunnyPinList[_counter - 2].Location : Utils.HOME_LOCATION;
            }
          }
        }

        if (_currentPin != null)
        {
          // Labels are rewritten only on first load, when the last stop changes, or on leaving
          // home; otherwise the timers' running counts are kept.
          if ((firstLoad || _lastStop != App.LocationValueLabel.Text) ||
            (_lastStop == Utils.HOME_LOCATION && App.StatusValueLabel.Text == Utils.HOME_RESTING))
          {
            App.StatusLabel.Text = "Current Location";
            App.StatusValueLabel.Text = _currentPin.Location;
            App.ActionLabel.Text = "Presents Delivered";
            App.LocationLabel.Text = "Last Stop";
            App.LocationValueLabel.Text = _lastStop;
            // A zero low value shows exactly "0", with no random amount added.
            if (_currentPin.BasketsDeliveredLow == 0)
            {
              App.ActionValueLabel.Text = "0";
            }
            else
            {
              App.ActionValueLabel.Text = String.Format("{0:n0}", _currentPin.BasketsDeliveredLow + rand.Next(3, 19));
            }
            App.FoodEatenValueLabel.Text = String.Format("{0:n0}", _currentPin.CarrotsEatenLow + rand.Next(0, 4));
          }
          // Stops at the first matching window, so later pins are never checked.
          break;
        }
        _counter++;
      }
    }//MoveSanta
    #endregion

    #region EVENT_HANDLERS
    /// <summary>
    /// Toggles by the player's live IsPlaying state, not by the stored property.
    /// </summary>
    private void MusicButton_Clicked(Object sender, EventArgs e)
    {
      var _player = CrossSimpleAudioPlayer.Current;

      if (_player.IsPlaying)
      {
        _player.Stop();
        // "N" and "Y" are the values GetApplicationPropertyBoolValue reads back as false and true
        // at the next page build.
        Utils.SetApplicationProperty("music_playing", "N");
        ((Button)sender).ImageSource = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.Tracker.mute_dullish_red.png"));
      }
      else
      {
        _player.Play();
        Utils.SetApplicationProperty("music_playing", "Y");
        ((Button)sender).ImageSource = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.Tracker.unmute_dullish_green.png"));
      }
    }//musicButton_Clicked
    #endregion
  }//Tracker
}//TrackSanta
