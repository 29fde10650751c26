/*
 * Shared helpers: date format strings, a shared `Random` and the en-US culture, epoch timestamp
 * conversion, enum attribute lookup, URI query editing, a generic clamp, color brightness and hex
 * output, and loading of theme `ResourceDictionary` objects from embedded XAML.
 * `LoadResourceDictionaries` calls `FindResourceDictionaryOrReturnNull` once per theme and
 * includes only the themes whose XAML it finds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.WebWork;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Essentials;
using Newtonsoft.Json;
using Welnolin.SmartCitySpace.Services;

using System.IO.Compression;

namespace Welnolin.SmartCitySpace
{
  public static class General
  {
    /// <summary>
    /// Round-trip pattern with seven fractional digits and the UTC offset, for example +03:00.
    /// </summary>
    public const string ISO = "yyyy-MM-ddTHH:mm:ss.fffffffzzz";

    //2018-09-29T00:00:00.0000000
    public const string ISO_WITHOUT_TZ = "yyyy-MM-ddTHH:mm:ss.fffffff";

    public const string DATE = "yyyy-MM-dd";
    /// <summary>
    /// A single shared instance, also used by `Chance` and `OfflineDemo`.
    /// </summary>
    public static readonly Random Rnd = new Random();
    public static readonly CultureInfo CultureUS = new CultureInfo("en-US");



    public static bool Chance(double chance)
    {
      // `NextDouble` lies in [0, 1). So 0.25 is true for about a quarter of calls, 0 or less is
      // never true, and 1 or more is always true.
      return Rnd.NextDouble() < chance;
    }

    public static bool InRange(this int num, int min, int max)
    {
      // Both bounds are inclusive: `5.InRange(1, 5)` is true.
      return num >= min && num <= max;
    }

    public static DateTime UnixTimeStampToDateTime(decimal unixTimeStamp)
    {
      return UnixTimeStampToDateTime(Convert.ToDouble(unixTimeStamp));
    }

    public static DateTime JavaTimeStampToDateTime(decimal javaTimeStamp)
    {
      return JavaTimeStampToDateTime(Convert.ToDouble(javaTimeStamp));
    }

    public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
    {
      var dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
      // Seconds since 1970-01-01 UTC, converted to device local time. For example, 86400 is one
      // day after the epoch, shown in the local zone.
      dateTime = dateTime.AddSeconds(unixTimeStamp).ToLocalTime();
      return dateTime;
    }

    public static DateTime JavaTimeStampToDateTime(double javaTimeStamp)
    {
      var dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
      // Same as the Unix variant, but the input is in milliseconds.
      dateTime = dateTime.AddMilliseconds(javaTimeStamp).ToLocalTime();
      return dateTime;
    }

    public static TAttribute GetAttribute<TAttribute>(this Enum value)
                    where TAttribute : Attribute
    {
      var enumType = value.GetType();
      var name = Enum.GetName(enumType, value);
      // Reads attributes from the enum member's field. Returns null when the member has no
      // attribute of that type.
      return enumType.GetField(name)        // I prefer to get attributes this way
                    .GetCustomAttributes(false)
                    .OfType<TAttribute>()
                    .SingleOrDefault();
    }

    public static Uri AddParameter(this Uri url, string paramName, string paramValue)
    {
      var uriBuilder = new UriBuilder(url);
      // The existing query is decoded into a collection. Assigning replaces any earlier value with
      // the same name, and `ToString` re-encodes the query when it is set back on the builder.
      var query = HttpUtility.ParseQueryString(uriBuilder.Query);
      query[paramName] = paramValue;
      uriBuilder.Query = query.ToString();
      return uriBuilder.Uri;
    }

    public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
    {
      // `min` is tested first, so a value below `min` always returns `min`.
      if (val.CompareTo(min) < 0) return min;
      else if (val.CompareTo(max) > 0) return max;
      else return val;
    }

    public static Xamarin.Forms.Color ChangeColorBrightness(Xamarin.Forms.Color color, float correctionFactor)
    {
      float red = (float)color.R * 255;
      float green = (float)color.G * 255;
      float blue = (float)color.B * 255;
      // A negative factor scales each channel toward 0: -0.25 multiplies it by 0.75. A positive
      // factor moves it toward 255: red 100 with 0.5 gives 155*0.5+100 = 177.5, truncated to 177.
      // The factor is meant to lie in [-1, 1].
      if (correctionFactor < 0)
      {
        correctionFactor = 1 + correctionFactor;
        red *= correctionFactor;
        green *= correctionFactor;
        blue *= correctionFactor;
      }
      else
      {
        red = (255 - red) * correctionFactor + red;
        green = (255 - green) * correctionFactor + green;
        blue = (255 - blue) * correctionFactor + blue;
      }
      Console.WriteLine(color.ToString());
      Console.WriteLine(Xamarin.Forms.Color.FromRgb((int)red, (int)green, (int)blue));
      return Xamarin.Forms.Color.FromRgb((int)red, (int)green, (int)blue);
    }

    public static string GetHexString(this Xamarin.Forms.Color color)
    {
      int red = (int)(color.R * 255);
      int green = (int)(color.G * 255);
      int blue = (int)(color.B * 255);
      int alpha = (int)(color.A * 255);
      // Alpha comes first (ARGB), so opaque red gives "#FFFF0000".
      string hex = String.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", alpha, red, green, blue);

      return hex;
    }

    public static Dictionary<Theme, ResourceDictionary> LoadResourceDictionaries(Assembly assembly)
    {
      var DictionaryList = new Dictionary<Theme, ResourceDictionary>();

      var LightResources = FindResourceDictionaryOrReturnNull("LightResources.xaml", assembly);
      var DarkResources = FindResourceDictionaryOrReturnNull("DarkResources.xaml", assembly);


      if (LightResources != null)
        DictionaryList.Add(Theme.Light, LightResources);

      if (DarkResources != null)
        DictionaryList.Add(Theme.Dark, DarkResources);

      return DictionaryList;
    }

    public static ResourceDictionary FindResourceDictionaryOrReturnNull(string suffix, Assembly assembly)
    {
      // The first embedded resource whose name ends with the suffix is used, in the order
      // `GetManifestResourceNames` returns them.
      foreach (var resource in assembly.GetManifestResourceNames().Where(x => x.EndsWith(suffix)))
      {
        using (Stream stream = assembly.GetManifestResourceStream(resource))
        {
          using (StreamReader reader = new StreamReader(stream))
          {
            var resourceContent = reader.ReadToEnd();
            // Parses the XAML text into a new `ResourceDictionary`.
            return Xamarin.Forms.Xaml.Extensions.LoadFromXaml(new ResourceDictionary(), resourceContent);
          }
        }
      }

      return null;
    }
  }
}
