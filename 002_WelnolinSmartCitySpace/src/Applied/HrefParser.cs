/*
 * Splits text containing HTML anchors into ordered sections, where plain runs carry only Text and
 * each anchor carries its href as Link and its tag-stripped content as Text. Matches are walked
 * left to right, and the text between matches is emitted before each anchor. Any text after the
 * last match is appended at the end.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Welnolin.SmartCitySpace.Applied
{
    public class HrefParser
    {
        public IList<StringSection> ProcessString(string rawText)
        {
            var result = new List<StringSection>();
            if (string.IsNullOrWhiteSpace(rawText))
            {
                // Null, empty or whitespace-only input gives an empty list rather than a single
                // section.
                return result;
            }

            // The lazy quantifiers make each match end at the first closing tag. Singleline lets
            // an anchor span line breaks.
            var hrefPattern = "(<a.*?>.*?</a>)";
            var allAHrefs = Regex.Matches(rawText, hrefPattern, RegexOptions.Singleline);
            var endOfLastEntry = 0;
            var lastMatchEnd = 0;
            foreach (Match singleHrefMatch in allAHrefs)
            {
                if ((singleHrefMatch.Index - lastMatchEnd) > 0)
                {
                    result.Add(new StringSection
                    {
                        Text = rawText.Substring(lastMatchEnd, singleHrefMatch.Index - lastMatchEnd)
                    });
                }
                lastMatchEnd = singleHrefMatch.Index + singleHrefMatch.Length;
                endOfLastEntry = singleHrefMatch.Index + singleHrefMatch.Length;
                // Only a double-quoted href with no whitespace is captured. Single quotes, spaces
                // or a missing href give an empty Link.
                var targetLink = Regex.Match(singleHrefMatch.Value, "(?<=href=\\\")[\\S]+(?=\\\")").Value;

                var entry = new StringSection
                {
                    Link = targetLink,
                    Text = Regex.Replace(singleHrefMatch.Value, "<.*?>", string.Empty)
                };
                result.Add(entry);
            }

            // For `see <a href="x">here</a>.` the sections are "see ", then Link "x" with Text
            // "here", then ".". Text with no anchors becomes one section.
            if (endOfLastEntry < rawText.Length)
            {
                result.Add(new StringSection
                {
                    Text = rawText.Substring(endOfLastEntry)
                });
            }

            return result;
        }
    }

    public class StringSection
    {
        public string Text { get; set; }
        public string Link { get; set; }

    }
}
