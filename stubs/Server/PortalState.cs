// Part of the portal backend stand-in: the in-memory state, seeded from seed.json, and the calls tests make on it.
using Newtonsoft.Json;

namespace PortalStandIn;

public sealed class PortalState
{
    // ---- seeded ----
    public Organization Organization { get; set; } = new();
    public List<House> Houses { get; set; } = new();
    public Dictionary<string, MeterLimit> MeterLimits { get; set; } = new();
    public List<ProblemType> ProblemTypes { get; set; } = new();
    public List<Poll> Polls { get; set; } = new();
    public List<Notice> Notifications { get; set; } = new();
    public List<NewsItem> News { get; set; } = new();
    public List<MediaItem> Newspapers { get; set; } = new();
    public List<MediaItem> Videos { get; set; } = new();
    public List<Category> Categories { get; set; } = new();
    public List<Service> Services { get; set; } = new();
    public List<PaymentOption> PaymentOptions { get; set; } = new();
    public List<Rule> NotificationRules { get; set; } = new();
    public List<BillFileSetting> BillFilesSettings { get; set; } = new();
    public List<User> Users { get; set; } = new();
    public List<Appeal> Appeals { get; set; } = new();
    public List<ProblemRequest> ProblemRequests { get; set; } = new();
    public List<Order> Orders { get; set; } = new();

    // ---- made at run time ----
    [JsonIgnore] public Dictionary<string, string> Tokens { get; } = new();
    [JsonIgnore] public Dictionary<string, SmsCode> Codes { get; } = new();
    [JsonIgnore] public Dictionary<long, StoredFile> Files { get; } = new();
    [JsonIgnore] public Dictionary<string, PaymentRequest> Payments { get; } = new();
    [JsonIgnore] public Dictionary<string, string> EmailLinks { get; } = new();
    [JsonIgnore] public HashSet<string> LockedRealties { get; } = new();
    /// <summary>How long a sent code blocks a new send and a resend (the app counts down 3 minutes too).</summary>
    [JsonIgnore] public TimeSpan ResendInterval { get; set; } = TimeSpan.FromMinutes(3);
    [JsonIgnore] public TimeSpan CodeLifetime { get; set; } = TimeSpan.FromMinutes(10);
    [JsonIgnore] public int CodeSendLimit { get; set; } = 5;
    [JsonIgnore] public object Sync => this;
    long nextId = 10000;
    readonly Random rnd = new();

    public static PortalState Load(string dataFile)
    {
        var state = new PortalState();
        JsonConvert.PopulateObject(File.ReadAllText(dataFile), state);
        var period = state.Period;
        foreach (var h in state.Houses)
            foreach (var r in h.Realties)
            {
                r.House = h;
                foreach (var a in r.Accounts)
                {
                    a.Realty = r;
                    foreach (var b in a.Bills) { b.Id ??= state.NewId(); b.Date = period.AddMonths(-b.MonthsAgo); }
                    foreach (var p in a.Payments) { p.Id ??= state.NewId(); p.Date = DateTime.Now.Date.AddDays(-p.DaysAgo); }
                }
                foreach (var m in r.Meters)
                    foreach (var rd in m.Readings) { rd.Period = period.AddMonths(-rd.MonthsAgo); rd.SendDate = rd.Period.AddDays(19); }
            }
        foreach (var n in state.Notifications) n.StartDate = DateTime.Now.AddDays(-n.DaysAgo);
        foreach (var n in state.News) n.Date = DateTime.Now.AddDays(-n.DaysAgo);
        foreach (var m in state.Newspapers.Concat(state.Videos)) m.Date = DateTime.Now.AddDays(-m.DaysAgo);
        foreach (var p in state.Polls)
        {
            p.Created = DateTime.Now.AddDays(-p.DaysAgo);
            p.Deactivated = p.DeactivatedInDays == null ? null : DateTime.Now.AddDays(p.DeactivatedInDays.Value);
        }
        foreach (var a in state.Appeals)
        {
            a.Created = DateTime.Now.AddDays(-a.DaysAgo);
            foreach (var m in a.Messages) { m.Id = state.NextNumber(); m.Created = a.Created.AddHours(m.HoursAfter); }
        }
        foreach (var pr in state.ProblemRequests)
        {
            pr.Created = DateTime.Now.AddDays(-pr.DaysAgo);
            pr.Desired = pr.Created.Date.AddDays(2).AddHours(10);
            if (pr.StatusToken == "DONE") pr.Executed = pr.Desired.AddHours(2);
        }
        foreach (var o in state.Orders) o.Created = DateTime.Now.AddDays(-o.DaysAgo);
        foreach (var u in state.Users) state.WithDefaults(u).Id ??= state.NewId();
        return state;
    }

    /// <summary>The current billing period: the first day of this month.</summary>
    public DateTime Period => new(DateTime.Now.Year, DateTime.Now.Month, 1);
    public string NewId() { lock (Sync) return (++nextId).ToString(); }
    public long NextNumber() { lock (Sync) return ++nextId; }
    public string NewCode() { lock (Sync) return rnd.Next(1000, 10000).ToString(); }
    public string NewToken() { lock (Sync) return Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLowerInvariant(); }

    /// <summary>Gives a user the organisation's default notification rules and bill delivery settings.</summary>
    public User WithDefaults(User u)
    {
        u.Rules ??= NotificationRules.Select(r => new Rule { RuleId = r.RuleId, Description = r.Description, EventType = r.EventType, Subscribed = r.Subscribed }).ToList();
        u.BillFiles ??= BillFilesSettings.Select(b => new BillFileSetting { SettingToken = b.SettingToken, SettingId = b.SettingId, Value = b.Value, NeedsEmail = b.NeedsEmail, Name = b.Name, Priority = b.Priority }).ToList();
        return u;
    }

    // ---- lookups ----
    public IEnumerable<Realty> AllRealties => Houses.SelectMany(h => h.Realties);
    public IEnumerable<Account> AllAccounts => AllRealties.SelectMany(r => r.Accounts);
    public Realty FindRealty(string id) => AllRealties.FirstOrDefault(r => r.Id == id);
    public Account FindAccount(string number) => AllAccounts.FirstOrDefault(a => a.Number == number);
    public User FindUser(string phone) => Users.FirstOrDefault(u => u.Phone == phone);
    public IEnumerable<Realty> RealtiesOf(User u) => u.Realties.Select(FindRealty).Where(r => r != null);
    /// <summary>The account, if it belongs to one of the user's realties.</summary>
    public Account AccountOf(User u, string number) => RealtiesOf(u).SelectMany(r => r.Accounts).FirstOrDefault(a => a.Number == number);
    public Realty RealtyOf(User u, string id) => RealtiesOf(u).FirstOrDefault(r => r.Id == id);
    public IEnumerable<Notice> NoticesOf(User u) => Notifications
        .Where(n => !u.ClosedNotifications.Contains(n.Id) && (n.Account == null || AccountOf(u, n.Account) != null))
        .OrderByDescending(n => n.StartDate);

    // ---- calls for tests ----
    /// <summary>The last confirmation code "sent" by SMS to the phone (+7XXXXXXXXXX), or null.</summary>
    public string LastCode(string phone) { lock (Sync) return Codes.TryGetValue(Phone.Normalize(phone), out var c) ? c.Code : null; }

    /// <summary>The payment requests made through postUserPayment, oldest first.</summary>
    public List<PaymentRequest> PaymentRequests() { lock (Sync) return Payments.Values.OrderBy(p => p.Created).ToList(); }

    /// <summary>The billing service reports the payment paid: it is booked in the account's history and balance.</summary>
    public bool MarkPaid(string paymentId)
    {
        lock (Sync)
        {
            if (!Payments.TryGetValue(paymentId, out var p) || p.Paid) return false;
            var account = FindAccount(p.Account);
            if (account == null) return false;
            p.Paid = true;
            account.Balance += p.Amount;
            account.Payments.Insert(0, new Payment { Id = p.Id, Date = DateTime.Now, Amount = p.Amount, Source = "Онлайн-оплата" });
            return true;
        }
    }

    /// <summary>Switches maintenance on (isWorking false) or off; a message left null keeps the seeded one.</summary>
    public void SetMaintenance(bool isWorking, string messageRu = null, string messageEn = null)
    {
        lock (Sync)
        {
            Organization.IsWorking = isWorking;
            Organization.MessageRu = messageRu ?? Organization.MessageRu;
            Organization.MessageEn = messageEn ?? Organization.MessageEn;
        }
    }

    /// <summary>An operator locks a realty: the portal refuses to detach it from its users.</summary>
    public void LockRealty(string realtyId) { lock (Sync) LockedRealties.Add(realtyId); }

    /// <summary>An operator answers an appeal.</summary>
    public void AddAppealReply(string appealId, string text, string status = "В работе", string statusToken = "AT_WORK")
    {
        lock (Sync)
        {
            var a = Appeals.First(x => x.Id == appealId);
            a.Messages.Add(new AppealMessage { Id = NextNumber(), Text = text, Created = DateTime.Now, Author = "Оператор" });
            a.Status = status; a.StatusToken = statusToken;
        }
    }

    /// <summary>The dispatcher moves a problem request on (NEW, EMPLOYEE_ASSIGNED, DONE, CLOSED, CANCELLED).</summary>
    public void SetProblemRequestStatus(string id, string statusToken)
    {
        lock (Sync)
        {
            var pr = ProblemRequests.First(x => x.Id == id);
            pr.StatusToken = statusToken;
            if (statusToken == "DONE") pr.Executed = DateTime.Now;
        }
    }

    /// <summary>The token of the last confirmation letter sent to the address (the link is /confirmEmail?token=...).</summary>
    public string EmailToken(string email) { lock (Sync) return EmailLinks.LastOrDefault(l => l.Value == email).Key; }

    /// <summary>What following the letter's link does: the user with that (still unconfirmed) address gets it confirmed.</summary>
    public bool ConfirmEmail(string token)
    {
        lock (Sync)
        {
            if (!EmailLinks.Remove(token, out var email)) return false;
            var user = Users.FirstOrDefault(u => u.Email == email);
            if (user == null) return false;
            user.EmailChecked = true;
            return true;
        }
    }
}

public static class Phone
{
    /// <summary>"+7 900 123-45-67", "%2b79001234567" (sent encoded twice) or " 79001234567" all give "+79001234567".</summary>
    public static string Normalize(string raw)
    {
        if (raw == null) return "";
        if (raw.Contains('%')) raw = Uri.UnescapeDataString(raw);
        var digits = new string(raw.Where(char.IsDigit).ToArray());
        return digits.Length == 0 ? "" : "+" + digits;
    }
    public static bool IsValid(string normalized) => normalized.Length == 12 && normalized.StartsWith("+7");
}

public sealed class Organization
{
    public string Alias { get; set; }
    public string Name { get; set; }
    public bool IsWorking { get; set; } = true;
    public string MessageRu { get; set; } = "";
    public string MessageEn { get; set; } = "";
    public string AndroidVersion { get; set; }
    public string IosVersion { get; set; }
    public List<PhoneEntry> Phones { get; set; } = new();
}
public sealed class PhoneEntry { public string Name { get; set; } public string Number { get; set; } public string DisplayNumber { get; set; } }

public sealed class House
{
    public string Id { get; set; }
    public string Street { get; set; }
    public string HouseNumber { get; set; }
    public string BuildingNumber { get; set; }
    public string Letter { get; set; }
    public string FullStreetName { get; set; }
    public string TypeString { get; set; }
    public string AddressString { get; set; }
    public Dictionary<string, bool> Features { get; set; } = new();
    public List<PorchInfo> Porches { get; set; } = new();
    public List<Camera> Cameras { get; set; } = new();
    public List<Realty> Realties { get; set; } = new();
}
public sealed class PorchInfo { public string Id { get; set; } public string Number { get; set; } public int FloorCount { get; set; } }
public sealed class Camera { public string Id { get; set; } public string Name { get; set; } }

public sealed class Realty
{
    public string Id { get; set; }
    public string Type { get; set; }
    public string Number { get; set; }
    public string Icon { get; set; }
    public List<Account> Accounts { get; set; } = new();
    public List<Meter> Meters { get; set; } = new();
    [JsonIgnore] public House House { get; set; }
    public Account Primary => Accounts.FirstOrDefault(a => a.ServiceType == "HCS" || a.ServiceName == "ЖКУ") ?? Accounts.FirstOrDefault();
}

public sealed class Account
{
    public string Number { get; set; }
    public string ServiceName { get; set; }
    public string ServiceType { get; set; }
    public decimal Balance { get; set; }
    public List<Bill> Bills { get; set; } = new();
    public List<Payment> Payments { get; set; } = new();
    /// <summary>Cameras the account may watch; refreshing the rights grants all cameras of the house.</summary>
    public List<string> Cameras { get; set; } = new();
    public HashSet<string> Favorites { get; set; } = new();
    [JsonIgnore] public Realty Realty { get; set; }
}
public sealed class Bill { public string Id { get; set; } public int MonthsAgo { get; set; } public decimal Amount { get; set; } [JsonIgnore] public DateTime Date { get; set; } }
public sealed class Payment { public string Id { get; set; } public int DaysAgo { get; set; } public decimal Amount { get; set; } public string Source { get; set; } [JsonIgnore] public DateTime Date { get; set; } }
public sealed class PaymentRequest
{
    public string Id { get; set; }
    public string Account { get; set; }
    public decimal Amount { get; set; }
    public string Email { get; set; }
    public string Token { get; set; }
    public DateTime Created { get; set; }
    public bool Paid { get; set; }
}

public sealed class Meter
{
    public string Id { get; set; }
    public string MeterType { get; set; }
    public string ResourceType { get; set; }
    public string Model { get; set; }
    public string SerialNumber { get; set; }
    public string Status { get; set; } = "Работает";
    public string Unit { get; set; }
    public int Scales { get; set; } = 1;
    public int ViewOrder { get; set; }
    public string BillingType { get; set; } = "Расчет по показаниям";
    public string ExploitationStartDate { get; set; }
    public string NextMaintenanceDate { get; set; }
    public int IntegerLen { get; set; } = 5;
    public int FractionLen { get; set; } = 3;
    public string SendValuesAccess { get; set; } = "ALLOW";
    public string RestrictionReason { get; set; } = "";
    public List<Reading> Readings { get; set; } = new();
}
public sealed class Reading
{
    public int MonthsAgo { get; set; }
    public decimal[] Values { get; set; }
    public string Source { get; set; } = "Списано УК";
    public bool ByUser { get; set; }
    [JsonIgnore] public DateTime Period { get; set; }
    [JsonIgnore] public DateTime SendDate { get; set; }
}
public sealed class MeterLimit { public Band Error { get; set; } public Band Impossible { get; set; } }
public sealed class Band { public decimal PositiveLimit { get; set; } public decimal NegativeLimit { get; set; } }

public sealed class User
{
    public string Id { get; set; }
    public string Phone { get; set; }
    public string Password { get; set; }
    public string Fio { get; set; } = "";
    public string Email { get; set; } = "";
    public bool EmailChecked { get; set; }
    public List<string> Realties { get; set; } = new();
    public List<Rule> Rules { get; set; }
    public List<BillFileSetting> BillFiles { get; set; }
    public HashSet<string> ReadNotifications { get; set; } = new();
    public HashSet<string> ClosedNotifications { get; set; } = new();
}
public sealed class Rule { public string RuleId { get; set; } public string Description { get; set; } public string EventType { get; set; } public bool Subscribed { get; set; } }
public sealed class BillFileSetting
{
    public string SettingToken { get; set; }
    public string SettingId { get; set; }
    public bool Value { get; set; }
    public bool NeedsEmail { get; set; }
    public string Name { get; set; }
    public int Priority { get; set; }
}
public sealed class SmsCode
{
    public string Code { get; set; }
    public DateTime Sent { get; set; }
    public int Sends { get; set; }
    public DateTime? Verified { get; set; }
}
public sealed class StoredFile { public long Id { get; set; } public string Name { get; set; } public string ContentType { get; set; } public byte[] Data { get; set; } }

public sealed class Notice
{
    public string Id { get; set; }
    public string Title { get; set; }
    public string Text { get; set; }
    public string HtmlText { get; set; }
    public string Icon { get; set; }
    public string IconColor { get; set; }
    public bool Important { get; set; }
    public int DaysAgo { get; set; }
    public string Action { get; set; } = "NO_ACTION";
    public Dictionary<string, string> Data { get; set; } = new();
    /// <summary>Shown only to users who have this account; null for everyone.</summary>
    public string Account { get; set; }
    [JsonIgnore] public DateTime StartDate { get; set; }
}
public sealed class NewsItem
{
    public string Id { get; set; }
    public string Title { get; set; }
    public string PreviewText { get; set; }
    public string Text { get; set; }
    public int DaysAgo { get; set; }
    [JsonIgnore] public DateTime Date { get; set; }
}
public sealed class MediaItem
{
    public string Id { get; set; }
    public string Title { get; set; }
    public string Teaser { get; set; }
    public long IncrementId { get; set; }
    public int DaysAgo { get; set; }
    [JsonIgnore] public DateTime Date { get; set; }
}

public sealed class Poll
{
    public long Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public bool Active { get; set; }
    public string Icon { get; set; }
    public string Color { get; set; }
    public string ResultType { get; set; }
    public int DaysAgo { get; set; }
    public int? DeactivatedInDays { get; set; }
    public List<Question> Questions { get; set; } = new();
    public List<PollDoc> Documents { get; set; } = new();
    /// <summary>Answers by user id: question id → answer. Seeded ones are other residents'.</summary>
    public Dictionary<string, Dictionary<long, PollAnswer>> Answers { get; set; } = new();
    public int Views { get; set; }
    [JsonIgnore] public DateTime Created { get; set; }
    [JsonIgnore] public DateTime? Deactivated { get; set; }
    [JsonIgnore] public Dictionary<string, DateTime> AnsweredAt { get; } = new();
    public bool IsOpen => Active && (Deactivated == null || Deactivated > DateTime.Now);
}
public sealed class Question
{
    public long Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public bool IsCompulsory { get; set; }
    public string Type { get; set; }
    public List<Choice> Choices { get; set; } = new();
}
public sealed class Choice { public long Id { get; set; } public string Text { get; set; } }
public sealed class PollDoc { public string Url { get; set; } public string UrlName { get; set; } }
public sealed class PollAnswer { public int Choice { get; set; } = -1; public string Text { get; set; } }

public sealed class Appeal
{
    public string Id { get; set; }
    public string Account { get; set; }
    public string RealtyId { get; set; }
    public string UserName { get; set; }
    public string Subject { get; set; }
    public string Status { get; set; } = "Создано";
    public string StatusToken { get; set; } = "CREATED";
    public int DaysAgo { get; set; }
    public List<AppealMessage> Messages { get; set; } = new();
    [JsonIgnore] public DateTime Created { get; set; }
}
public sealed class AppealMessage
{
    public long Id { get; set; }
    public string Text { get; set; }
    public bool FromUser { get; set; }
    public string Author { get; set; }
    public int HoursAfter { get; set; }
    public DateTime? ReadDate { get; set; }
    public List<long> Files { get; set; } = new();
    [JsonIgnore] public DateTime Created { get; set; }
}

public sealed class ProblemType { public string ExternalId { get; set; } public string Name { get; set; } public string ProblemPlaceType { get; set; } public bool Active { get; set; } = true; }
public sealed class ProblemRequest
{
    public string Id { get; set; }
    public string RealtyId { get; set; }
    public string Account { get; set; }
    public string TypeId { get; set; }
    public string Comment { get; set; }
    public string Porch { get; set; }
    public string Floor { get; set; }
    public string Phone { get; set; }
    public string StatusToken { get; set; } = "NEW";
    public string DispatcherComment { get; set; }
    public string EmployeeName { get; set; }
    public int DaysAgo { get; set; }
    public int? Rating { get; set; }
    public string RatingComment { get; set; }
    public string Confirmed { get; set; } = "NO_DATA";
    public List<long> Files { get; set; } = new();
    [JsonIgnore] public DateTime Created { get; set; }
    [JsonIgnore] public DateTime Desired { get; set; }
    [JsonIgnore] public DateTime? Executed { get; set; }
}

public sealed class Category { public string Id { get; set; } public string Title { get; set; } public string Color { get; set; } public string Icon { get; set; } }
public sealed class Service
{
    public int Id { get; set; }
    public string CategoryId { get; set; }
    public string Title { get; set; }
    public decimal Price { get; set; }
    public string HtmlDescription { get; set; }
    public string ProviderSiteUrl { get; set; }
}
public sealed class Order
{
    public int Id { get; set; }
    public int ServiceId { get; set; }
    public string Account { get; set; }
    public string Phone { get; set; }
    public string Email { get; set; }
    public string PreferredDate { get; set; }
    public string PreferredTime { get; set; }
    public string AppointedDateTime { get; set; }
    public string Comment { get; set; }
    public string StatusToken { get; set; } = "NEW";
    public int DaysAgo { get; set; }
    [JsonIgnore] public DateTime Created { get; set; }
}
public sealed class PaymentOption
{
    public int ServiceId { get; set; }
    public string Token { get; set; }
    public string ButtonText { get; set; }
    public string ImageType { get; set; }
    public string Image { get; set; }
    public string HtmlText { get; set; }
    public bool IsEmailRequired { get; set; }
    public string OpenWithType { get; set; }
    public List<string> DeviceTypes { get; set; } = new();
}
