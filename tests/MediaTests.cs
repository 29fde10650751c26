using System;
using System.Text.RegularExpressions;
using PortalStandIn;
using Welnolin.Tests.Harness;
using Xunit;
using Phone = PhoneStandIn.Phone;

namespace Welnolin.Tests
{
    /// <summary>Helpers for the home menu's pages, used by the media and marketplace tests.</summary>
    public abstract class HomeMenuTest : AppTest
    {
        /// <summary>The number of the element the line with the text lies in (the text on its own line or
        /// under it, e.g. a menu tile), or with kind: the first such element after that line.</summary>
        protected static int Item(string screen, string text, string kind = null)
        {
            var lines = screen.Split('\n');
            var i = Array.FindIndex(lines, l => l.Contains(text));
            if (i < 0) throw new Xunit.Sdk.XunitException($"no \"{text}\" on the screen:\n{screen}");
            var indent = lines[i].Length - lines[i].TrimStart().Length + 1;
            for (int k = kind == null ? i : i + 1; kind == null ? k >= 0 : k < lines.Length; k += kind == null ? -1 : 1)
            {
                var m = Regex.Match(lines[k], @"^(\s*)\[(\d+)\]");
                if (m.Success && (kind == null ? m.Groups[1].Length < indent : lines[k].Contains(kind))) return int.Parse(m.Groups[2].Value);
            }
            throw new Xunit.Sdk.XunitException($"no element for \"{text}\" on the screen:\n{screen}");
        }

        protected string TapItem(Phone phone, string text, string kind = null) => Do(phone, "tap " + Item(Screen, text, kind));

        /// <summary>A new user who added flat 115 of Примерная 1 (account 10000004: sees camera Подъезд 1,
        /// no favourites, no orders); ends on the home tab.</summary>
        protected Phone NewUserHome()
        {
            var phone = SignedIn(out var number);
            if (Screen.Contains("(EnteringPhonePage)")) SignIn(phone, number, "secret1");
            Do(phone, "tab 3");
            Tap(phone, "Добавить");
            Type(phone, "Улица и номер дома", "Примерная 1");
            Tap(phone, "ул. Примерная, д. 1");
            Type(phone, "\"0000\"", "115");
            Type(phone, "\"00000000\"", "10000004");
            Tap(phone, "Добавить объект");
            Do(phone, "answer Ок", "tab 1");
            return phone;
        }
    }

    /// <summary>Newspapers (with the "new" marker on the menu) and the yard cameras.</summary>
    public class MediaTests : HomeMenuTest
    {
        /// <summary>The menu tile's lines on the home page.</summary>
        static string Tile(string screen, string title)
        {
            var m = Regex.Match(screen, @"\] item:\n(  [^\[\n]*\n)*?  " + title + "\n");
            Assert.True(m.Success, screen);
            return m.Value;
        }

        [Fact]
        public void NewspapersListAndOpenAnIssue()
        {
            var phone = NewUserHome();
            TapItem(phone, "Газета");
            Assert.Contains("== Газета (MediaListPage)", Screen);
            Assert.True(Screen.IndexOf("Вестник дома №3") < Screen.IndexOf("Вестник дома №1"), Screen);
            TapItem(phone, "Вестник дома №2");
            Assert.Matches(@"opened: http://127\.0\.0\.1:\d+/files/newspapers/6c1e4f0a-0000-4000-8000-000000000102\.pdf", Screen);
        }

        [Fact]
        public void NewMarkerShowsWhileAnIssueIsUnseenAndGoesOnceTheListWasOpened()
        {
            NewUserHome();
            lock (Server.State.Sync) Server.State.Newspapers.Add(new MediaItem
                { Id = Guid.NewGuid().ToString(), Title = "Вестник дома №4", Teaser = "Весна.", IncrementId = 104, Date = DateTime.Now });
            var phone = Launch(DataFolder);
            Assert.Contains("(icon:circle)", Tile(Screen, "Газета"));
            TapItem(phone, "Газета");
            Assert.Contains("Вестник дома №4", Screen);
            Do(phone, "back");
            Assert.DoesNotContain("(icon:circle)", Tile(Screen, "Газета"));
            Launch(DataFolder);
            Assert.DoesNotContain("(icon:circle)", Tile(Screen, "Газета"));
        }

        [Fact]
        public void StarredCameraIsAmongTheFavouritesAfterAReload()
        {
            var phone = NewUserHome();
            TapItem(phone, "Видеонаблюдение");
            Assert.Contains("Нет избранных камер", Screen);
            Tap(phone, "button: Все");
            TapItem(phone, "Подъезд 1", "image button");
            Tap(phone, "button: Избранные");
            Assert.Contains("Подъезд 1", Screen);
            Do(phone, "back");
            TapItem(phone, "Видеонаблюдение");
            Assert.Contains("Подъезд 1", Screen);
            TapItem(phone, "Подъезд 1", "image button");
            Assert.DoesNotContain("Подъезд 1", Screen);
            Do(phone, "back");
            TapItem(phone, "Видеонаблюдение");
            Assert.Contains("Нет избранных камер", Screen);
        }

        [Fact]
        public void RefreshingTheRightsShowsTheHouseCameras()
        {
            var phone = NewUserHome();
            TapItem(phone, "Видеонаблюдение");
            Tap(phone, "button: Все");
            Assert.Contains("Подъезд 1", Screen);
            Assert.DoesNotContain("Двор", Screen);
            Do(phone, "tap " + Regex.Match(Screen, @"\[(\d+)\] Add").Groups[1].Value);
            Tap(phone, "button: Все");
            Assert.Contains("Двор", Screen);
            Assert.Contains("Парковка", Screen);
        }

        [Fact]
        public void WatchingACameraPlaysItsStreamInLandscape()
        {
            var phone = NewUserHome();
            TapItem(phone, "Видеонаблюдение");
            Tap(phone, "button: Все");
            TapItem(phone, "Подъезд 1");
            Assert.Contains("== Подъезд 1 (CCTVPage) == [light] [landscape]", Screen);
            var url = Regex.Match(Screen, @"video playing: (\S+)").Groups[1].Value;
            Assert.Matches(@"^http://127\.0\.0\.1:\d+/cctv/cam-5001-1\.mp4$", url);
            using (var http = new System.Net.Http.HttpClient())
                Assert.Equal("video/mp4", http.GetAsync(url).Result.Content.Headers.ContentType.MediaType);
            Do(phone, "back");
            Assert.Contains("(CCTVListPage) == [light]\n", Screen);
        }
    }
}
