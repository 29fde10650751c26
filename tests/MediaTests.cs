/*
 * Drives the app through a simulated phone and checks the rendered screen text for the newspaper
 * list, the unseen-issue marker on its menu tile, camera favourites and camera playback. Each test
 * signs a user in with harness helpers, taps items by their visible labels, then reads Screen.
 * Some tests change Server.State under its Sync lock to alter what the server returns. Launching
 * again with DataFolder keeps the phone's stored data, which is how survival across restarts is
 * checked.
 */
using System;
using System.Text.RegularExpressions;
using PortalStandIn;
using Welnolin.Tests.Harness;
using Xunit;
using Phone = PhoneStandIn.Phone;

namespace Welnolin.Tests
{
    /// <summary>Newspapers (with the "new" marker on the menu) and the yard cameras.</summary>
    public class MediaTests : AppTest
    {
        /// <summary>The menu tile's lines on the home page.</summary>
        static string Tile(string screen, string title)
        {
            // The match runs from an "] item:" header through two-space-indented lines holding no
            // "[" up to the line equal to title. Since every header holds "[", the block cannot
            // cross into another item, so a marker such as "(icon:circle)" found in it belongs to
            // that tile.
            var m = Regex.Match(screen, @"\] item:\n(  [^\[\n]*\n)*?  " + title + "\n");
            // Passing the whole screen as the message prints it when the tile is missing.
            Assert.True(m.Success, screen);
            return m.Value;
        }

        [Fact]
        public void NewspapersListAndOpenAnIssue()
        {
            var phone = NewUserWith("115", "10000004");
            TapItem(phone, "Газета");
            Assert.Contains("== Газета (MediaListPage)", Screen);
            // Issue №3 must appear above №1, so the list runs newest first.
            Assert.True(Screen.IndexOf("Вестник дома №3") < Screen.IndexOf("Вестник дома №1"), Screen);
            Assert.DoesNotContain("Загрузить еще", Screen);
            TapItem(phone, "Вестник дома №2");
            // The port is assigned per run, hence \d+; only the host and file path are fixed.
            Assert.Matches(@"opened: http://127\.0\.0\.1:\d+/files/newspapers/6c1e4f0a-0000-4000-8000-000000000102\.pdf", Screen);
        }

        [Fact]
        public void NewMarkerShowsWhileAnIssueIsUnseenAndGoesOnceTheListWasOpened()
        {
            // a user with realty 9392 signs in on a new phone, which has seen no issue yet
            var phone = SignedIn(out _, "9392");
            Assert.Contains("(icon:circle)", Tile(Screen, "Газета"));
            // the menu is not rebuilt on a return to the home tab, so the marker stays
            Do(phone, "tab 2", "tab 1");
            Assert.Contains("(icon:circle)", Tile(Screen, "Газета"));
            // Server state is shared with the running server, so it is changed only under Sync;
            // issue 104 becomes a new unseen issue for the next launch.
            lock (Server.State.Sync) Server.State.Newspapers.Add(new MediaItem
                { Id = Guid.NewGuid().ToString(), Title = "Вестник дома №4", Teaser = "Весна.", IncrementId = 104, Date = DateTime.Now });
            // The relaunch reuses DataFolder, so whatever the app stored about seen issues carries
            // over.
            phone = Launch(DataFolder);
            Assert.Contains("(icon:circle)", Tile(Screen, "Газета"));
            TapItem(phone, "Газета");
            Assert.Contains("Вестник дома №4", Screen);
            Do(phone, "back");
            // Opening the list and going back clears the marker; the next relaunch checks that
            // this is stored too.
            Assert.DoesNotContain("(icon:circle)", Tile(Screen, "Газета"));
            Launch(DataFolder);
            Assert.DoesNotContain("(icon:circle)", Tile(Screen, "Газета"));
        }

        [Fact]
        public void StarredCameraIsAmongTheFavouritesAfterAReload()
        {
            var phone = NewUserWith("115", "10000004");
            TapItem(phone, "Видеонаблюдение");
            Assert.Contains("Нет избранных камер", Screen);
            Tap(phone, "button: Все");
            // The image button on a camera row toggles its star, which adds it to Избранные.
            TapItem(phone, "Подъезд 1", "image button");
            Tap(phone, "button: Избранные");
            Assert.Contains("Подъезд 1", Screen);
            Do(phone, "back");
            // Reopening the page reloads favourites, so the star must still be there.
            TapItem(phone, "Видеонаблюдение");
            Assert.Contains("Подъезд 1", Screen);
            // Tapping the star again removes the camera from the favourites view.
            TapItem(phone, "Подъезд 1", "image button");
            Assert.DoesNotContain("Подъезд 1", Screen);
            Do(phone, "back");
            TapItem(phone, "Видеонаблюдение");
            Assert.Contains("Нет избранных камер", Screen);
        }

        [Fact]
        public void StarOnARealtyWithoutAHousingAccountIsIgnored()
        {
            // 10000002, the only account of 17833, becomes a capital repair account, so 17833 has no
            // primary account; the list still shows the cameras of 9392 after the switch
            lock (Server.State.Sync)
            {
                // Changing the service type takes away 17833's only housing account before
                // sign-in.
                var account = Server.State.FindAccount("10000002");
                (account.ServiceName, account.ServiceType) = ("Капитальный ремонт", "CAPITAL_REPAIR");
            }
            var phone = SignedIn(out _, "9392", "17833");
            TapItem(phone, "Видеонаблюдение");
            TapItem(phone, "Тестовая 2, 230");
            TapItem(phone, "Подъезд 1", "image button");
            // The star tap must raise no error even though that realty has no housing account.
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void RefreshingTheRightsShowsTheHouseCameras()
        {
            var phone = NewUserWith("115", "10000004");
            TapItem(phone, "Видеонаблюдение");
            Tap(phone, "button: Все");
            Assert.Contains("Подъезд 1", Screen);
            Assert.DoesNotContain("Двор", Screen);
            // The element labelled Add is tapped through the numeric id shown before it on screen;
            // afterwards the Все list also holds Двор and Парковка.
            Do(phone, "tap " + Regex.Match(Screen, @"\[(\d+)\] Add").Groups[1].Value);
            Tap(phone, "button: Все");
            Assert.Contains("Двор", Screen);
            Assert.Contains("Парковка", Screen);
        }

        [Fact]
        public void WatchingACameraPlaysItsStreamInLandscape()
        {
            var phone = NewUserWith("115", "10000004");
            TapItem(phone, "Видеонаблюдение");
            Tap(phone, "button: Все");
            TapItem(phone, "Подъезд 1");
            Assert.Contains("== Подъезд 1 (CCTVPage) == [light] [landscape]", Screen);
            var url = Regex.Match(Screen, @"video playing: (\S+)").Groups[1].Value;
            Assert.Matches(@"^http://127\.0\.0\.1:\d+/cctv/cam-5001-1\.mp4$", url);
            using (var http = new System.Net.Http.HttpClient())
                Assert.Equal("video/mp4", http.GetAsync(url).Result.Content.Headers.ContentType.MediaType);
            Do(phone, "back");
            // After going back, the list header ends right after [light], so the page is no longer
            // in landscape.
            Assert.Contains("(CCTVListPage) == [light]\n", Screen);
        }
    }
}
