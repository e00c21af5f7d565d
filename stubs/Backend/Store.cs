// Stand-in for the provider's backend (accounts, sessions, devices, shop): the in-memory state that
// the gRPC services and REST paths of this stand-in answer from. Nothing is persisted; every start
// begins with the seed accounts below. For tests and local runs only.
using System.Security.Cryptography;
using System.Text;

namespace IxreZo.Backend;

public sealed class Account
{
    public string UserId = "";
    public string Email = "";
    public string PasswordHash = "";         // lower-case hex SHA-1, as the client sends it
    public bool EmailVerified;
    public long ExpireTime;                  // Unix seconds; 0 = never had VIP
    public long VipExpireTime;               // Unix seconds; SVIP expiry
    public string UserType = "";             // "VIP", "SVIP" or ""
    public bool Deleted, Disabled;
    public int FailedTries;
    public DateTimeOffset LockedUntil;
    public string ReferredBy = "";
    public int ReferralCount;
    public List<long> FreeVipCollectedDays = new();
    public Dictionary<string, DeviceRecord> Devices = new();
    public HashSet<int> ClaimedPromotions = new();
}

public sealed class DeviceRecord
{
    public string Id = "", Name = "", Arch = "", Os = "", OsVersion = "";
    public DateTimeOffset LastSeen;
}

public sealed class Session
{
    public string Token = "", UserId = "", DeviceId = "";
}

/// <summary>A plan: its period and gift in months (the app counts a month as 30 days), its discount in percent.</summary>
public sealed record ProductItem(int Id, string Name, string Desc, int Months, int GiftMonths, bool Svip, double Usd, double Rmb, double Discount);

/// <summary>An amount voucher: its price off in USD and in RMB.</summary>
public sealed record PromotionItem(int Id, string Title, double UsdAmount, double RmbAmount, int ValidDays);

public sealed class UserVoucher
{
    public int Id, PromotionId;
    public string UserId = "";
    public long StartTime, EndTime;
    public bool Used;
}

public sealed class OrderRecord
{
    public long Id;
    public string UserId = "", Currency = "";
    public int ProductId, PayMethod, OrderVendor, Quantity, VoucherId;
    public double Amount;
    public string State = "Pending";         // Pending until a test marks it paid: then Completed
    public long CreatedAt, PaidAt;
}

public sealed class NodeServer
{
    public string Id = "", Name = "", Country = "", Region = "";  // "" = every region, else "china" or "overseas" only
    public int Port;
    public bool Vip, Svip;
}

/// <summary>The backend's state and rules. All members lock on the store.</summary>
public sealed class Store
{
    public const int MaxOnlineDevices = 3;
    public const int MaxPasswordTries = 5;

    public string PublicUrl { get; set; } = "https://127.0.0.1:50443";
    /// <summary>Latest app version offered by the update service, per platform ("windows"/"macos").</summary>
    public Dictionary<string, string> LatestVersions { get; } = new() { ["windows"] = "2.1.0", ["macos"] = "2.1.0" };
    public string LeastVersion { get; set; } = "1.0.0";

    public readonly Dictionary<string, Account> Accounts = new();
    public readonly Dictionary<string, Session> Sessions = new();
    public readonly Dictionary<string, (string UserId, string Email)> VerifyLinks = new();
    public readonly Dictionary<long, OrderRecord> Orders = new();
    public readonly Dictionary<int, UserVoucher> Vouchers = new();
    public readonly HashSet<string> ReferralRedeemedDevices = new();
    public readonly Dictionary<string, DeviceRecord> RegisteredDevices = new();
    private int _nextUser = 10000100, _nextVoucher = 500;
    private long _nextOrder = 90000000;

    public readonly List<ProductItem> Products = new()
    {
        new(1, "1 Month", "VIP for 1 month", 1, 0, false, 9.99, 68, 0),
        new(2, "12 Months", "VIP for 12 months, 1 month free", 12, 1, false, 59.99, 398, 20),
        new(3, "SVIP 1 Month", "SVIP zones for 1 month", 1, 0, true, 19.99, 138, 0),
    };

    public readonly List<PromotionItem> Promotions = new()
    {
        new(11, "USD 2 off", 2, 14, 30),
        new(12, "USD 5 off", 5, 35, 30),
        new(13, "USD 1 off", 1, 7, 30),
    };

    /// <summary>Referral reward: days of VIP for the new user and for the referrer.</summary>
    public const int ReferralDaysNewUser = 3, ReferralDaysReferrer = 7;

    public readonly List<NodeServer> Servers = new()
    {
        new() { Id = "us-1", Name = "United States 01", Country = "us", Port = 20001 },
        new() { Id = "jp-1", Name = "Japan 01", Country = "jp", Port = 20002 },
        new() { Id = "jp-2", Name = "Japan 02", Country = "jp", Port = 20003, Vip = true },
        new() { Id = "sg-1", Name = "Singapore 01", Country = "sg", Port = 20004, Vip = true },
        new() { Id = "de-1", Name = "Germany SVIP", Country = "de", Port = 20005, Vip = true, Svip = true },
        new() { Id = "cn-1", Name = "China 01", Country = "cn", Region = "overseas", Port = 20006, Vip = true },
        new() { Id = "hk-1", Name = "Hong Kong 01", Country = "hk", Region = "china", Port = 20007 },
    };

    public Store()
    {
        var now = Now();
        // Seed accounts, all with the password "password".
        Add(new Account { UserId = "10000001", Email = "free@example.test" });
        // 10000002 has devices bound from a Windows and a macOS machine (the app binds none on Linux).
        Add(new Account
        {
            UserId = "10000002", Email = "vip@example.test", EmailVerified = true, UserType = "VIP", ExpireTime = now + 30 * 86400,
            Devices =
            {
                ["seed-windows-pc"] = new() { Id = "seed-windows-pc", Name = "PC 2.0.0", Arch = "x86_64", Os = "windows", OsVersion = "v:10 (22631)", LastSeen = DateTimeOffset.UtcNow.AddDays(-2) },
                ["seed-macbook"] = new() { Id = "seed-macbook", Name = "Mac 2.0.0", Arch = "arm64", Os = "macos", OsVersion = "v:14.5", LastSeen = DateTimeOffset.UtcNow.AddDays(-1) },
            },
        });
        Add(new Account { UserId = "10000003", Email = "svip@example.test", EmailVerified = true, UserType = "SVIP", ExpireTime = now + 30 * 86400, VipExpireTime = now + 30 * 86400 });
        Add(new Account { UserId = "10000004", Email = "deleted@example.test", Deleted = true });
        Add(new Account { UserId = "10000005", Email = "disabled@example.test", Disabled = true });
        void Add(Account a) { a.PasswordHash = Sha1("password"); Accounts[a.UserId] = a; }
    }

    public static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    public static string Sha1(string s) => IxreZo.Core.Helpers.HashHelper.ComputeSha1Hash(s);
    public static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();

    /// <summary>A rule broken by a request: the gRPC layer answers it with this status and detail.</summary>
    public sealed class Fault(Grpc.Core.StatusCode code, string detail) : Exception(detail)
    {
        public Grpc.Core.StatusCode Code { get; } = code;
    }
    static Fault F(Grpc.Core.StatusCode c, string d) => new(c, d);

    public Account FindByName(string name) => Accounts.Values.FirstOrDefault(a =>
        a.UserId == name || (!string.IsNullOrEmpty(a.Email) && string.Equals(a.Email, name, StringComparison.OrdinalIgnoreCase)));

    /// <summary>Login by user id or e-mail with the SHA-1 password hash.</summary>
    public (Account, Session) Login(string name, string passwordHash, DeviceRecord dev)
    {
        lock (this)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(passwordHash))
                throw F(Grpc.Core.StatusCode.Internal, "missing_name_or_password");
            if (!name.All(char.IsDigit) && !name.Contains('@'))
                throw F(Grpc.Core.StatusCode.Internal, "invalid_email");
            var a = FindByName(name) ?? throw F(Grpc.Core.StatusCode.NotFound, "user_not_found");
            if (a.Deleted) throw F(Grpc.Core.StatusCode.Internal, "user_deleted");
            if (a.Disabled) throw F(Grpc.Core.StatusCode.Internal, "user_disabled");
            if (a.LockedUntil > DateTimeOffset.UtcNow) throw F(Grpc.Core.StatusCode.Aborted, "login_password_max_try");
            if (!string.Equals(a.PasswordHash, passwordHash, StringComparison.OrdinalIgnoreCase))
            {
                if (++a.FailedTries >= MaxPasswordTries)
                {
                    a.FailedTries = 0;
                    a.LockedUntil = DateTimeOffset.UtcNow.AddMinutes(10);
                    throw F(Grpc.Core.StatusCode.Aborted, "login_password_max_try");
                }
                throw F(Grpc.Core.StatusCode.Internal, "password_incorrect");
            }
            a.FailedTries = 0;
            return (a, Bind(a, dev));
        }
    }

    /// <summary>Registers an account without e-mail; a referral code is the referrer's user id.</summary>
    public (Account, Session) Register(string email, string passwordHash, string referCode, DeviceRecord dev)
    {
        lock (this)
        {
            if (string.IsNullOrEmpty(passwordHash)) throw F(Grpc.Core.StatusCode.Internal, "missing_name_or_password");
            if (!string.IsNullOrEmpty(email) && FindByName(email) != null) throw F(Grpc.Core.StatusCode.Internal, "already_registered");
            Account referrer = null;
            if (!string.IsNullOrEmpty(referCode))
            {
                if (!Accounts.TryGetValue(referCode, out referrer) || referrer.Deleted)
                    throw F(Grpc.Core.StatusCode.Internal, "invalid_ref_userId");
                if (!ReferralRedeemedDevices.Add(dev.Id))
                    throw F(Grpc.Core.StatusCode.Internal, "already_redeemed");
            }
            var a = new Account { UserId = (_nextUser++).ToString(), Email = email ?? "", PasswordHash = passwordHash.ToLowerInvariant() };
            Accounts[a.UserId] = a;
            if (referrer != null)
            {
                a.ReferredBy = referrer.UserId;
                AddVip(a, ReferralDaysNewUser);
                referrer.ReferralCount++;
                referrer.FreeVipCollectedDays.Add(ReferralDaysReferrer);
                AddVip(referrer, ReferralDaysReferrer);
            }
            return (a, Bind(a, dev));
        }
    }

    static void AddVip(Account a, int days, bool svip = false)
    {
        var now = Now();
        a.ExpireTime = Math.Max(a.ExpireTime, now) + days * 86400L;
        if (a.UserType == "") a.UserType = "VIP";
        if (svip)
        {
            a.VipExpireTime = Math.Max(a.VipExpireTime, now) + days * 86400L;
            a.UserType = "SVIP";
        }
    }

    /// <summary>
    /// New session for the device. A device beyond the limit pushes out the least recently seen
    /// one, whose sessions end (its next session check fails).
    /// </summary>
    Session Bind(Account a, DeviceRecord dev)
    {
        if (RegisteredDevices.TryGetValue(dev.Id ?? "", out var known))
        {
            dev.Os = known.Os;
            dev.OsVersion = known.OsVersion;
        }
        dev.LastSeen = DateTimeOffset.UtcNow;
        if (!string.IsNullOrEmpty(dev.Id))
        {
            if (!a.Devices.ContainsKey(dev.Id) && a.Devices.Count >= MaxOnlineDevices)
                Unbind(a, a.Devices.Values.OrderBy(d => d.LastSeen).First().Id);
            a.Devices[dev.Id] = dev;
        }
        var s = new Session { Token = NewToken(), UserId = a.UserId, DeviceId = dev.Id };
        Sessions[s.Token] = s;
        return s;
    }

    void Unbind(Account a, string devId)
    {
        a.Devices.Remove(devId);
        foreach (var t in Sessions.Values.Where(s => s.UserId == a.UserId && s.DeviceId == devId).Select(s => s.Token).ToList())
            Sessions.Remove(t);
    }

    /// <summary>The account behind a token, or Unauthenticated with the detail the client maps.</summary>
    public Account Auth(string token, string deviceId = null)
    {
        lock (this)
        {
            if (string.IsNullOrEmpty(token) || !Sessions.TryGetValue(token, out var s))
                throw F(Grpc.Core.StatusCode.Unauthenticated, "unauthorized");
            if (!Accounts.TryGetValue(s.UserId, out var a)) throw F(Grpc.Core.StatusCode.Unauthenticated, "user_not_found");
            if (a.Deleted) throw F(Grpc.Core.StatusCode.Unauthenticated, "user_deleted");
            if (a.Disabled) throw F(Grpc.Core.StatusCode.Unauthenticated, "user_disabled");
            if (!string.IsNullOrEmpty(deviceId) && !string.IsNullOrEmpty(s.DeviceId) && deviceId != s.DeviceId)
                throw F(Grpc.Core.StatusCode.Unauthenticated, "unauthorized");
            if (a.Devices.TryGetValue(s.DeviceId, out var d)) d.LastSeen = DateTimeOffset.UtcNow;
            return a;
        }
    }

    /// <summary>Like Auth, but an empty or unknown token is an anonymous caller (null).</summary>
    public Account TryAuth(string token)
    {
        lock (this) return !string.IsNullOrEmpty(token) && Sessions.ContainsKey(token) ? Auth(token) : null;
    }

    public void Logout(string token)
    {
        lock (this)
        {
            Auth(token);
            Sessions.Remove(token);
        }
    }

    public List<DeviceRecord> Devices(string token)
    {
        lock (this) return Auth(token).Devices.Values.OrderBy(d => d.LastSeen).ToList();
    }

    public void UnbindDevice(string token, string devId)
    {
        lock (this)
        {
            var a = Auth(token);
            if (!a.Devices.ContainsKey(devId ?? "")) throw F(Grpc.Core.StatusCode.NotFound, "device_not_found");
            Unbind(a, devId);
        }
    }

    /// <summary>Records an e-mail verification link; following it (VerifyEmail) marks the address verified.</summary>
    public string CreateVerifyLink(string token, string email)
    {
        lock (this)
        {
            var a = Auth(token);
            if (string.IsNullOrEmpty(email) || !email.Contains('@')) throw F(Grpc.Core.StatusCode.Internal, "invalid_email");
            var other = FindByName(email);
            if (other != null && other != a) throw F(Grpc.Core.StatusCode.Unknown, "already_registered");
            var code = NewToken();
            VerifyLinks[code] = (a.UserId, email);
            var link = $"{PublicUrl}/verify-email?code={code}";
            // The outbox: the message this stand-in "sends", for a person to open its link.
            Console.WriteLine($"Outbox: e-mail to {email}: verify your address at {link}");
            return link;
        }
    }

    public bool VerifyEmail(string code)
    {
        lock (this)
        {
            if (!VerifyLinks.Remove(code ?? "", out var v) || !Accounts.TryGetValue(v.UserId, out var a)) return false;
            a.Email = v.Email;
            a.EmailVerified = true;
            return true;
        }
    }

    /// <summary>Countries whose servers are SVIP-only (the VIP zones).</summary>
    public List<string> SvipZones() => Servers.Where(s => s.Svip).Select(s => s.Country).Distinct().ToList();

    /// <summary>
    /// Servers the caller may use: free ones for everyone, VIP ones for VIP users, SVIP ones for
    /// SVIP users; "region_china"/"region_overseas" drop the servers meant for the other region.
    /// </summary>
    public List<NodeServer> VisibleServers(Account a, string region)
    {
        var now = Now();
        bool vip = a != null && a.ExpireTime > now, svip = a != null && a.VipExpireTime > now;
        return Servers.Where(s => (!s.Vip || vip) && (!s.Svip || svip)
            && (s.Region == "" || region is not ("region_china" or "region_overseas") || region == "region_" + s.Region)).ToList();
    }

    /// <summary>First-start device registration (before any login); a later login takes its details.</summary>
    public void RegisterDevice(DeviceRecord dev)
    {
        if (string.IsNullOrEmpty(dev.Id)) throw F(Grpc.Core.StatusCode.InvalidArgument, "missing_device_id");
        lock (this) RegisteredDevices[dev.Id] = dev;
    }

    public string ShareLink(NodeServer s, string uuid) =>
        $"vless://{uuid}@127.0.0.1:{s.Port}?type=tcp&security=reality&sni=local.test&fp=chrome&pbk=local-test-public-key&sid=01ab&flow=xtls-rprx-vision#{Uri.EscapeDataString(s.Name)}";

    public OrderRecord CreateOrder(string token, int productId, int payMethod, int vendor, string currency, int quantity, int voucherId)
    {
        lock (this)
        {
            var a = Auth(token);
            var p = Products.FirstOrDefault(x => x.Id == productId) ?? throw F(Grpc.Core.StatusCode.NotFound, "product_not_found");
            var cur = (currency ?? "").Split(',')[0].ToLowerInvariant();
            if (cur != "usd" && cur != "rmb" && cur != "cny") throw F(Grpc.Core.StatusCode.InvalidArgument, "invalid_currency");
            var q = Math.Max(1, quantity);
            double amount = (cur == "usd" ? p.Usd : p.Rmb) * q * (1 - p.Discount / 100);
            if (voucherId != 0)
            {
                if (!Vouchers.TryGetValue(voucherId, out var v) || v.UserId != a.UserId) throw F(Grpc.Core.StatusCode.NotFound, "voucher_not_found");
                if (v.Used || v.EndTime < Now()) throw F(Grpc.Core.StatusCode.FailedPrecondition, "voucher_unavailable");
                var promo = Promotions.First(x => x.Id == v.PromotionId);
                amount = Math.Max(0, amount - (cur == "usd" ? promo.UsdAmount : promo.RmbAmount));
            }
            var o = new OrderRecord
            {
                Id = _nextOrder++, UserId = a.UserId, ProductId = p.Id, PayMethod = payMethod, OrderVendor = vendor,
                Currency = cur, Quantity = q, VoucherId = voucherId, Amount = Math.Round(amount, 2), CreatedAt = Now(),
            };
            Orders[o.Id] = o;
            return o;
        }
    }

    public OrderRecord GetOrder(string token, long id)
    {
        lock (this)
        {
            var a = Auth(token);
            if (!Orders.TryGetValue(id, out var o) || o.UserId != a.UserId) throw F(Grpc.Core.StatusCode.NotFound, "order_not_found");
            return o;
        }
    }

    /// <summary>Marks an order paid and grants its VIP time. Only a test's own call does this.</summary>
    public bool PayOrder(long id)
    {
        lock (this)
        {
            if (!Orders.TryGetValue(id, out var o) || o.State != "Pending") return false;
            var p = Products.First(x => x.Id == o.ProductId);
            AddVip(Accounts[o.UserId], (p.Months + p.GiftMonths) * 30 * o.Quantity, p.Svip);
            if (o.VoucherId != 0) Vouchers[o.VoucherId].Used = true;
            o.State = "Completed";
            o.PaidAt = Now();
            return true;
        }
    }

    /// <summary>Claims a public promotion once per account: a voucher of the user's.</summary>
    public void ClaimPromotion(string token, int promotionId)
    {
        lock (this)
        {
            var a = Auth(token);
            var p = Promotions.FirstOrDefault(x => x.Id == promotionId) ?? throw F(Grpc.Core.StatusCode.NotFound, "promotion_not_found");
            if (!a.ClaimedPromotions.Add(p.Id)) throw F(Grpc.Core.StatusCode.AlreadyExists, "already_claimed");
            var v = new UserVoucher { Id = _nextVoucher++, PromotionId = p.Id, UserId = a.UserId, StartTime = Now(), EndTime = Now() + p.ValidDays * 86400L };
            Vouchers[v.Id] = v;
        }
    }

    public List<UserVoucher> UserVouchers(Account a)
    {
        lock (this) return Vouchers.Values.Where(v => v.UserId == a.UserId).ToList();
    }
}
