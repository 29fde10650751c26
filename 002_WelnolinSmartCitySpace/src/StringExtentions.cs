/*
 * String helpers: indenting multi-line text, parsing two-digit "dd?MM?yy" dates, capitalization, a
 * UTF-8 Base64 round trip, a character-set membership test, truncation with an ellipsis, and
 * turning a hex code into a single character.
 */
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using System;
using System.Linq;
using System.Text;

namespace Welnolin.SmartCitySpace
{
  public static class StringExtentions
  {
    public static string Shift(this string str, byte countShifts = 1, char shiftFill = '\t')
    {
      // Inserts the fill after every "\n", so the first line is not indented. `ToStringMembers`
      // output starts with "\r\n", so every one of its lines is shifted.
      return str?.Replace("\n", "\n" + new string(shiftFill, countShifts));
    }


    public static DateTime? ParseDateTime222_LeadingDay(this string date222)
    {
      try
      {
        // Reads the day from chars 0–1, the month from 3–4 and the year from 6–7, adding 2000 to
        // the year. "31.02.20" passes both range checks, but `new DateTime` throws for February
        // 31, so the result is null.
        var day = Convert.ToInt32(date222.Substring(0, 2));
        if (!day.InRange(1, 31)) return null;
        var month = Convert.ToInt32(date222.Substring(3, 2));
        if (!month.InRange(1, 12)) return null;
        var year = Convert.ToInt32(date222.Substring(6, 2)) + 2000;
        return new DateTime(year, month, day);
      }
      catch
      {
        return null;
      }
    }

    public static string ToUpperStart(this string str)
    {
      if (string.IsNullOrWhiteSpace(str)) return str;
      // The rest is lowercased: "hELLO wORLD" becomes "Hello world".
      return str.Substring(0, 1).ToUpper() + str.Substring(1).ToLower();
    }

    public static string Base64Encode(this string plainText)
    {
      var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
      return System.Convert.ToBase64String(plainTextBytes);
    }

    public static string Base64Decode(this string base64EncodedData)
    {
      var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
      return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
    }

    public static bool IsConsistOf(this string str, char[] alphabet)
    {
      // Null or empty input gives false. Otherwise every character must be in `alphabet`.
      if (string.IsNullOrEmpty(str)) return false;

      var len = str.Length;
      for (int i = 0; i < len; i++)
      {
        if (!alphabet.Contains(str[i]))
          return false;
      }

      return true;
    }

    public static string Ellipsis(this string input, int limit)
    {
      if (string.IsNullOrEmpty(input))
      {
        return string.Empty;
      }

      // Only strings shorter than `limit` are returned as they are. With `limit` 5, "hello"
      // becomes "hello...".
      if (input.Length < limit)
      {
        return input;
      }

      return $"{input.Substring(0, limit)}...";
    }

    public static string ParseAsUnicodeIcon(this string input)
    {
      if (input == null) return string.Empty;

      try
      {
        return ((char)Convert.ToInt32(input
                                    .Replace(@"#x", string.Empty)
                                    .Replace(@"\u", string.Empty)
                                    .Replace(@";", string.Empty), 16)
                                    ).ToString();
      }
      catch (Exception ex)
      {
        return '\uF039'.ToString();
      }
    }
  }
}
