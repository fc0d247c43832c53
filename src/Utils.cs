/*
 * Shared helpers: status strings that Tracker compares with label text, an ad unit id chosen by
 * platform, Eastern-time date helpers, loading of embedded resources, and Y/N flags kept in
 * Application.Current.Properties.
 */
using Xamarin.Forms;
using System;
using System.Reflection;
using System.IO;

namespace TrackSanta
{
	class Utils
  {
    /// <summary>
    /// Tracker decides state by exact text match with these strings, so the label text and these
    /// constants must stay identical.
    /// </summary>
    public const string HOME_RESTING = "Making a list, checking it twice";
    public const string HOME_LOCATION = "The North Pole";
    public const string LAST_STOP = "Pago Pago, American Samoa";

    public const string AD_UNIT_ID_ANDROID = "YOUR_ANDROID_AD_UNIT_ID";
    public const string AD_UNIT_ID_IOS = "YOUR_IOS_AD_UNIT_ID";
    public const string AD_UNIT_ID_TEST = "ca-app-pub-3940256099942544/6300978111";

    public const string NO_ADS = "santa_tracker_remove_ads";
    public const string MUSIC_PLAYING = "music_playing";
    
    public static String GetAdUnitID()
    {
      // Android and iOS each get their own id, and any other platform gets the test id.
      if (Device.RuntimePlatform == Device.Android) return AD_UNIT_ID_ANDROID;
      else if (Device.RuntimePlatform == Device.iOS) return AD_UNIT_ID_IOS;
      else return AD_UNIT_ID_TEST;
    }//GetAdUnitID

    public static DateTime Christmas()
    {
      // Midnight Dec 25 of the current Eastern year; on Dec 26 to 31 it still returns this year's
      // date, already passed.
      return new DateTime(Utils.GetESTNow().Year, 12, 25);
    }//Christmas

    public static DateTime GetESTNow()
    {
      DateTime utcNow = DateTime.UtcNow;
      // Uses the IANA zone id; FindSystemTimeZoneById throws TimeZoneNotFoundException if the
      // platform does not know it.
      TimeZoneInfo est = TimeZoneInfo.FindSystemTimeZoneById("America/New_York");
      DateTime estNow = TimeZoneInfo.ConvertTimeFromUtc(utcNow, est);

      return estNow;
    }//GetESTNow

    public static Stream GetStream(string embeddedResource)
    {
      // Resources are looked up in the assembly that holds Index; GetManifestResourceStream
      // returns null for an unknown name.
      var assembly = typeof(Index).GetTypeInfo().Assembly;
      return assembly.GetManifestResourceStream(embeddedResource);
    }//GetStream

    public static Boolean GetApplicationPropertyBoolValue(string key)
    {
      // A missing key gives an empty string and so false; "y", "Yes" and similar match
      // case-insensitively after ToUpper.
      string result = GetApplicationPropertyStringValue(key).ToUpper();

      if (result == "Y" || result == "YES") return true;
      else return false;
    }//GetApplicationPropertyBoolValue

    private static String GetApplicationPropertyStringValue(string key)
    {
      string result = string.Empty;

      if (Application.Current.Properties.ContainsKey(key))
      {
        result = Application.Current.Properties[key].ToString();
      }

      return result;
    }//GetApplicationPropertyStringValue

    public static void SetApplicationProperty(string key, object value)
    {
      // Overwrites an existing key and adds a missing one, so a set never fails on duplicates.
      if (Application.Current.Properties.ContainsKey(key)) Application.Current.Properties[key] = value;
      else Application.Current.Properties.Add(key, value);
    }//SetApplicationProperty
  }//Utils
}//namespace
