/*
 * Checks the first launch path (splash activity, then shell, then phone entry) and that device
 * night mode selects the dark theme.
 */
using Welnolin.Tests.Harness;
using Xunit;

namespace Welnolin.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void FirstStartShowsSplashThenShellThenPhoneEntry()
        {
            Launch();
            Assert.Contains("-- activity SplashActivity", Screen);
            Assert.Contains("-- shows LiMainPage", Screen);
            // A plain launch shows phone entry in the light theme.
            Assert.Contains("== (EnteringPhonePage) == [light]", Screen);
            Assert.Contains("entry \"Телефон\"", Screen);
        }

        [Fact]
        public void NightModeShowsTheDarkTheme()
        {
            Launch(settings: ("DEVICE_NIGHT_MODE", "yes"));
            Assert.Contains("[dark]", Screen);
        }
    }
}
