/*
 * Checks the day-first short date parser on a valid date, an impossible day and a string with no
 * year.
 */
using System;
using Welnolin.SmartCitySpace;
using Xunit;

namespace Welnolin.Tests
{
    public class StringRulesTests
    {
        [Fact]
        public void ShortDatesReadDayFirstAndRejectImpossibleDays()
        {
            // 31.12.24 reads as 31 December 2024, while day 32 and the yearless 31.1 return null
            // instead of throwing.
            Assert.Equal(new DateTime(2024, 12, 31), "31.12.24".ParseDateTime222_LeadingDay());
            Assert.Null("32.12.24".ParseDateTime222_LeadingDay());
            Assert.Null("31.1".ParseDateTime222_LeadingDay());
        }
    }
}
