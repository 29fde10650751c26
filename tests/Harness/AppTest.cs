using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using PhoneStandIn;
using PortalStandIn;
using Phone = PhoneStandIn.Phone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welnolin.Tests.Harness
{
    /// <summary>A test with the portal backend stand-in in process and phones (the phone stand-in) run
    /// against it, each with its own data folder.</summary>
    public abstract class AppTest : IAsyncLifetime
    {
        readonly List<Phone> phones = new List<Phone>();
        static int phoneNumbers = 1000000;

        protected PortalServer Server { get; private set; }

        public async Task InitializeAsync() => Server = await Task.Run(() => PortalServer.StartAsync());

        public async Task DisposeAsync()
        {
            foreach (var p in phones) if (!p.Ended) p.Dispose();
            await Server.DisposeAsync();
        }

        /// <summary>Launches the app on a phone (a fresh app process); the same data folder is the same phone.
        /// The phone before it is switched off.</summary>
        protected Phone Launch(string dataFolder = null, params (string Name, string Value)[] settings)
        {
            foreach (var p in phones) if (!p.Ended) p.Dispose();
            foreach (var name in new[] { "WELNOLIN_REST_WEBADDRESS", "WELNOLIN_FILEREST_WEBADDRESS", "WELNOLIN_LK_WEBADDRESS" })
                Environment.SetEnvironmentVariable(name, Server.Url);
            foreach (var name in new[] { "DEVICE_NIGHT_MODE", "DEVICE_NETWORK", "DEVICE_FINGERPRINT" })
                Environment.SetEnvironmentVariable(name, null);
            Environment.SetEnvironmentVariable("DEVICE_DATA", DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "welnolin-tests", Guid.NewGuid().ToString("N")));
            foreach (var (name, value) in settings) Environment.SetEnvironmentVariable(name, value);
            var phone = Phone.Start();
            phones.Add(phone);
            Screen = phone.StartOutput;
            return phone;
        }

        /// <summary>The data folder of the last phone launched.</summary>
        protected string DataFolder { get; private set; }

        /// <summary>The last screen printed.</summary>
        protected string Screen { get; private set; }

        /// <summary>Runs the commands on the phone one after another; returns the last screen.</summary>
        protected string Do(Phone phone, params string[] commands)
        {
            foreach (var c in commands) Screen = phone.Run(c);
            return Screen;
        }

        /// <summary>A phone number nobody has registered yet (ten digits, as typed after +7).</summary>
        protected static string NewPhoneNumber() => "900" + System.Threading.Interlocked.Increment(ref phoneNumbers).ToString("D7");

        /// <summary>The number of the element whose line on the screen holds the text.</summary>
        protected static int Number(string screen, string text)
        {
            foreach (var line in screen.Split('\n'))
            {
                var m = Regex.Match(line, @"^\s*\[(\d+)\]");
                if (m.Success && line.Contains(text)) return int.Parse(m.Groups[1].Value);
            }
            throw new Xunit.Sdk.XunitException($"no element with \"{text}\" on the screen:\n{screen}");
        }

        /// <summary>Taps the element whose line holds the text.</summary>
        protected string Tap(Phone phone, string text) => Do(phone, "tap " + Number(Screen, text));

        /// <summary>Types into the element whose line holds the text (an entry's placeholder or label).</summary>
        protected string Type(Phone phone, string text, string value) => Do(phone, $"type {Number(Screen, text)} {value}");

        /// <summary>Registers a new user from the phone-entry page, as a user does: number, password, the SMS code.
        /// Ends back on the phone-entry page.</summary>
        protected string Register(Phone phone, string number, string password)
        {
            Type(phone, "Телефон", number);
            Tap(phone, "Далее");
            Type(phone, "Введите пароль", password);
            Tap(phone, "Зарегистрироваться");
            Type(phone, "Код", Server.State.LastCode("+7" + number));
            return Tap(phone, "Подтвердить номер");
        }

        /// <summary>Signs in from the phone-entry page with a registered number; ends on the home tab.</summary>
        protected string SignIn(Phone phone, string number, string password)
        {
            Type(phone, "Телефон", number);
            Tap(phone, "Далее");
            Type(phone, "entry \"Пароль\"", password);
            return Tap(phone, "Войти");
        }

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

        /// <summary>On the add page: searches the address, picks the suggestion, types the unit and account, submits.</summary>
        protected string AddRealty(Phone phone, string search, string suggestion, string unit, string account)
        {
            Type(phone, "Улица и номер дома", search);
            Tap(phone, "button: " + suggestion);
            Type(phone, "\"0000\"", unit);
            Type(phone, "\"00000000\"", account);
            return Tap(phone, "Добавить объект");
        }

        /// <summary>From the home tab: adds the realty on the realties tab as AddRealty does; ends on the home tab.</summary>
        Phone AddOnRealtiesTab(Phone phone, string search, string suggestion, string unit, string account)
        {
            Do(phone, "tab 3");
            Tap(phone, "Добавить");
            AddRealty(phone, search, suggestion, unit, account);
            Do(phone, "answer Ок", "tab 1");
            return phone;
        }

        /// <summary>A new user who added a unit of Примерная 1 with an account of it; ends on the home tab.</summary>
        protected Phone NewUserWith(string unit, string account) =>
            AddOnRealtiesTab(SignedIn(out _), "Примерная 1", "ул. Примерная, д. 1", unit, account);

        /// <summary>A new user who added the realties 9392 (Примерная 1, 114) and 17833 (Тестовая 2, 230); ends on the home tab.</summary>
        protected Phone NewUserWithTwoRealties() =>
            AddOnRealtiesTab(NewUserWith("114", "10000001"), "Тестовая", "ул. Тестовая, д. 2", "230", "10000002");

        /// <summary>Registers a new user (password secret1) on a new phone, gives it the realties on the server and
        /// signs in; ends on the home tab.</summary>
        protected Phone SignedIn(out string number, params string[] realties)
        {
            var phone = Launch();
            number = NewPhoneNumber();
            Register(phone, number, "secret1");
            lock (Server.State.Sync) Server.State.FindUser("+7" + number).Realties.AddRange(realties);
            SignIn(phone, number, "secret1");
            return phone;
        }
    }
}
