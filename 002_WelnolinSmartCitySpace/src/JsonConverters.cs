/*
 * Json.NET converters. `CatchOnParse` accepts every type and hands back the reader's raw token
 * value. `SmartDateTimeJsonConverter` reads `DateTime` values from native date tokens, epoch
 * numbers, several compact date-string shapes and finally general parsing. Neither converter
 * writes anything.
 */
using System;
using Newtonsoft.Json;

using Xamarin.Forms;

namespace Welnolin.SmartCitySpace
{
  public class CatchOnParse : JsonConverter
  {
    public override bool CanConvert(Type objectType)
    {
      // Claims every type, so wherever it is attached the current token's raw `Value` is returned
      // without conversion.
      return true;
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      var val = reader.Value;
      return val;
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
    }
  }

  public class SmartDateTimeJsonConverter : JsonConverter
  {
    public override bool CanConvert(Type objectType)
    {
      return objectType == typeof(DateTime);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      // A null token yields null, because `default` of `object` is null.
      if (reader.Value == null) return default;


      if (reader.Value is DateTime)
      {
        // Native dates come back converted to UTC; an Unspecified kind is treated as local. Epoch
        // numbers come back as local time, and parsed strings keep Unspecified kind.
        return TimeZoneInfo.ConvertTimeToUtc((DateTime)reader.Value);

      }

      // Only `long` and `double` are converted below. Other numeric kinds in this list continue to
      // the final `Convert.ToDateTime`.
      if (reader.Value is int ||
        reader.Value is long ||
        reader.Value is UInt32 ||
        reader.Value is UInt64 ||
        reader.Value is byte ||
        reader.Value is Double)
      {
        if (reader.Value is long ts1)
        {
          // Values above 9999999999 are taken as milliseconds and others as seconds. So 1700000000
          // (ten digits) is read as seconds, and 1700000000000 as milliseconds.
          if (ts1 > 9999999999e+0)
          {
            return General.JavaTimeStampToDateTime(Convert.ToDouble(ts1));
          }
          else
          {
            return General.UnixTimeStampToDateTime(Convert.ToDouble(ts1));
          }
        }

        if (reader.Value is double ts2)
        {
          if (ts2 > 9999999999e+0)
          {
            return General.JavaTimeStampToDateTime(ts2);
          }
          else
          {
            return General.UnixTimeStampToDateTime(ts2);
          }
        }
      }

      if (reader.Value is string sDate)
      {
        // "yyyyMM" yields the first day of that month.
        if (sDate.Length == 6 &&
            int.TryParse(sDate.Substring(0, 4), out int year) &&
            int.TryParse(sDate.Substring(4, 2), out int month) &&
            month > 0 && month <= 12)
        {
          return new DateTime(year, month, 1);
        }
        // "yyyy?MM", with any separator at index 4. This is tested before "MM?yyyy", whose first
        // four characters include the separator and so fail `int.TryParse`.
        if (sDate.Length == 7 &&
            int.TryParse(sDate.Substring(0, 4), out year) &&
            int.TryParse(sDate.Substring(5, 2), out month) &&
            month > 0 && month <= 12)
        {
          return new DateTime(year, month, 1);
        }
        if (sDate.Length == 7 &&
            int.TryParse(sDate.Substring(3, 4), out year) &&
            int.TryParse(sDate.Substring(0, 2), out month) &&
            month > 0 && month <= 12)
        {
          return new DateTime(year, month, 1);
        }
        // "yyyyMMdd". The day is checked against the length of the month.
        if (sDate.Length == 8 &&
            int.TryParse(sDate.Substring(0, 4), out year) &&
            int.TryParse(sDate.Substring(4, 2), out month) &&
            int.TryParse(sDate.Substring(6, 2), out int day) &&
            month > 0 && month <= 12 && day > 0 && day <= DateTime.DaysInMonth(year, month))
        {
          return new DateTime(year, month, day);
        }

        // "yyyy-MM-dd", with the day checked against the length of the month.
        if (sDate.Length == 10 &&
            int.TryParse(sDate.Substring(0, 4), out year) &&
            int.TryParse(sDate.Substring(5, 2), out month) &&
            int.TryParse(sDate.Substring(8, 2), out day) &&
            month > 0 && month <= 12 && day > 0 && day <= DateTime.DaysInMonth(year, month))
        {
          return new DateTime(year, month, day);
        }


        // Falls back to `DateTime.TryParse` with the current culture. A string matching none of
        // the shapes yields null.
        if (DateTime.TryParse(sDate, out var dt))
        {
          return dt;
        }
        return null;
      }

      // Any remaining token kind, such as a boolean, goes to `Convert.ToDateTime`.
      return Convert.ToDateTime(reader.Value);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      return;
    }
  }
}
