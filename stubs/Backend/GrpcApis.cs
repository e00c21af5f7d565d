// Stand-in for the provider's backend: the gRPC services the app calls (auth, user, device, nodes,
// product, order, promotion, update, assets), on the service names of the core's Evlalor clients,
// answering from Store. Rules broken by a request come back as the status and detail strings the
// core's services map (see FaultInterceptor).
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Evlalor.Types;
using Auth = Evlalor.Services.Auth;
using User = Evlalor.Services.User;
using Dev = Evlalor.Services.Device;
using Nodes = Evlalor.Services.Nodes.V2;
using Prod = Evlalor.Services.Product;
using Ord = Evlalor.Services.Order;
using Promo = Evlalor.Services.Promotion;
using Upd = Evlalor.Services.Update.V3;
using Assets = Evlalor.Services.Assets;

namespace IxreZo.Backend;

public static class GrpcApis
{
    public static void Map(WebApplication app)
    {
        app.MapGrpcService<AuthApi>();
        app.MapGrpcService<UserApi>();
        app.MapGrpcService<DeviceApi>();
        app.MapGrpcService<NodesApi>();
        app.MapGrpcService<ProductApi>();
        app.MapGrpcService<OrderApi>();
        app.MapGrpcService<PromotionApi>();
        app.MapGrpcService<UpdateApi>();
        app.MapGrpcService<AssetsApi>();
    }

    /// <summary>The device as the client's metadata headers describe it.</summary>
    public static DeviceRecord Device(ServerCallContext c, string deviceId)
    {
        string H(string k) => c.RequestHeaders.GetValue(k) ?? "";
        return new DeviceRecord
        {
            Id = string.IsNullOrEmpty(deviceId) ? H("device-id") : deviceId,
            Os = H("os") == "" ? "windows" : H("os"),
            OsVersion = H("os-version"),
            Name = $"{(H("os") == "macos" ? "Mac" : "PC")} {H("app-version")}".Trim(),
            Arch = "x86_64",
        };
    }

    public static Evlalor.Types.User ToUser(Account a) => new()
    {
        UserId = a.UserId,
        Email = a.Email,
        Emailverified = a.EmailVerified,
        ExpireTime = a.ExpireTime,
        VipExpireTime = a.VipExpireTime,
        UserType = a.UserType,
    };

    public static TimePeriod Days(int n) => new() { Num = n, Period = Period.Day };
    public static TimePeriod Months(int n) => new() { Num = n, Period = Period.Month };
}

public sealed class AuthApi(Store store) : Auth.Api.ApiBase
{
    public override Task<Auth.Login.Types.Response> Login(Auth.Login.Types.Request r, ServerCallContext c)
    {
        var (a, s) = store.Login(r.Name, r.Password, GrpcApis.Device(c, r.DeviceId));
        return Task.FromResult(new Auth.Login.Types.Response { Token = s.Token, User = GrpcApis.ToUser(a) });
    }

    public override Task<Empty> Logout(Auth.Logout.Types.Request r, ServerCallContext c)
    {
        store.Logout(r.Token);
        return Task.FromResult(new Empty());
    }
}

public sealed class UserApi(Store store) : User.Api.ApiBase
{
    public override Task<User.Create.Types.Response> Create(User.Create.Types.Request r, ServerCallContext c)
    {
        var (a, s) = store.Register(r.Email, r.Password, r.ReferCode, GrpcApis.Device(c, r.DeviceId));
        return Task.FromResult(new User.Create.Types.Response { Token = s.Token, User = GrpcApis.ToUser(a) });
    }

    /// <summary>Session check: the token must be live and belong to the asking device.</summary>
    public override Task<User.Get.Types.Response> Get(User.Get.Types.Request r, ServerCallContext c) =>
        Task.FromResult(new User.Get.Types.Response { User = GrpcApis.ToUser(store.Auth(r.Token, r.DeviceId)), Token = r.Token });

    public override Task<Empty> CreateVerifylink(User.CreateVerifylink.Types.Request r, ServerCallContext c)
    {
        store.CreateVerifyLink(r.Token, r.Email);
        return Task.FromResult(new Empty());
    }

    public override Task<User.GetSharingUrls.Types.Response> GetSharingUrls(User.GetSharingUrls.Types.Request r, ServerCallContext c) =>
        Task.FromResult(new User.GetSharingUrls.Types.Response { Urls = { $"{store.PublicUrl}/share/{Uri.EscapeDataString(r.AppName)}" } });

    public override Task<User.GetAppConfig.Types.Response> GetAppConfig(User.GetAppConfig.Types.Request r, ServerCallContext c) =>
        Task.FromResult(new User.GetAppConfig.Types.Response { MaxOnlineDevices = Store.MaxOnlineDevices, TransferVipMinKeep = GrpcApis.Days(1) });
}

public sealed class DeviceApi(Store store) : Dev.Api.ApiBase
{
    public override Task<Dev.GetUserDevices.Types.Response> GetUserDevices(Dev.GetUserDevices.Types.Request r, ServerCallContext c)
    {
        var res = new Dev.GetUserDevices.Types.Response();
        foreach (var d in store.Devices(r.Token))
        {
            var dev = new AppInfo.Types.Dev { Id = d.Id, Arch = d.Arch, Name = d.Name };
            if (d.Os.Contains("mac", StringComparison.OrdinalIgnoreCase)) dev.Macos = new AppInfo.Types.Dev.Types.MacOS { Version = d.OsVersion };
            else dev.Windows = new AppInfo.Types.Dev.Types.Windows { Version = d.OsVersion };
            res.Devs.Add(dev);
        }
        return Task.FromResult(res);
    }

    public override Task<Empty> BindDevice(Dev.BindDevice.Types.Request r, ServerCallContext c)
    {
        var d = GrpcApis.Device(c, r.DeviceId);
        store.RegisterDevice(new DeviceRecord { Id = r.DeviceId, Os = r.Os, OsVersion = r.OsVersion, Name = d.Name, Arch = d.Arch });
        return Task.FromResult(new Empty());
    }

    public override Task<Empty> UnbindDevice(Dev.UnbindDevice.Types.Request r, ServerCallContext c)
    {
        store.UnbindDevice(r.Token, r.DevId);
        return Task.FromResult(new Empty());
    }
}

public sealed class ProductApi(Store store) : Prod.Api.ApiBase
{
    /// <summary>Open to anonymous callers too: the client's fastest-URL test calls it with no token.</summary>
    public override Task<Prod.GetProducts.Types.Response> GetProducts(Prod.GetProducts.Types.Request r, ServerCallContext c)
    {
        var res = new Prod.GetProducts.Types.Response();
        var now = Store.Now();
        foreach (var p in store.Products)
        {
            var m = new Product
            {
                Id = p.Id, Name = p.Name, Desc = p.Desc,
                NormalTimePeriod = GrpcApis.Months(p.Months), PresenterTimePeriod = GrpcApis.Months(p.GiftMonths),
                Price = { new Price { Amount = p.Usd, Currency = "USD" }, new Price { Amount = p.Rmb, Currency = "RMB" } },
            };
            if (p.Discount > 0)
            {
                m.Extends["discount"] = p.Discount.ToString(System.Globalization.CultureInfo.InvariantCulture);
                m.Extends["discount_start"] = (now - 86400).ToString();
                m.Extends["discount_end"] = (now + 7 * 86400).ToString();
            }
            if (p.Id == 2) m.Extends["default"] = "1";
            res.Products.Add(m);
        }
        return Task.FromResult(res);
    }

    public override Task<Prod.GetProductPage.Types.Response> GetProductPage(Prod.GetProductPage.Types.Request r, ServerCallContext c)
    {
        store.Auth(r.Token);
        return Task.FromResult(new Prod.GetProductPage.Types.Response { RedirectUrl = $"{store.PublicUrl}/shop?lang={Uri.EscapeDataString(r.Language)}" });
    }
}

public sealed class OrderApi(Store store) : Ord.Api.ApiBase
{
    public override Task<Ord.GetPaymentMethods.Types.Response> GetPaymentMethods(Ord.GetPaymentMethods.Types.Request r, ServerCallContext c)
    {
        var res = new Ord.GetPaymentMethods.Types.Response();
        res.PayGathers.Add(new PayGather { PayMethods = { PayMethod.Card }, OrderVendor = OrderVendor.Stripe });
        res.PayGathers.Add(new PayGather { PayMethods = { PayMethod.Ali }, OrderVendor = OrderVendor.Payssion });
        res.PayGathers.Add(new PayGather { PayMethods = { PayMethod.Crypto }, OrderVendor = OrderVendor.Cryptomus });
        return Task.FromResult(res);
    }

    public override Task<Order> CreateOrder(Ord.CreateOrder.Types.Request r, ServerCallContext c) =>
        Task.FromResult(ToOrder(store.CreateOrder(r.Token, r.ProductId, (int)r.PayMethod, (int)r.OrderVendor, r.Currency, r.Quantity, r.VoucherId)));

    public override Task<Order> GetOrder(Ord.GetOrder.Types.Request r, ServerCallContext c) =>
        Task.FromResult(ToOrder(store.GetOrder(r.Token, r.OrderId)));

    Order ToOrder(OrderRecord o) => new()
    {
        Id = o.Id, State = o.State == "Completed" ? OrderState.Completed : OrderState.Paying, PayUrl = $"{store.PublicUrl}/pay/{o.Id}",
    };
}

public sealed class PromotionApi(Store store) : Promo.Api.ApiBase
{
    public override Task<Promo.GetPromotions.Types.Response> GetPromotions(Promo.GetPromotions.Types.Request r, ServerCallContext c)
    {
        var res = new Promo.GetPromotions.Types.Response();
        var now = Store.Now();
        foreach (var p in store.Promotions)
        {
            var m = new Promotion
            {
                Id = p.Id, Promotype = (int)PromotionType.Voucher, Title = p.Title, RedeemMax = 1, DailyRedeemMax = 1,
                StartTime = now - 86400, EndTime = now + 30 * 86400, ValidPeriod = GrpcApis.Days(p.ValidDays),
            };
            m.Voucher.Add(new[] { new Price { Amount = p.UsdAmount, Currency = "USD" }, new Price { Amount = p.RmbAmount, Currency = "RMB" } });
            res.Promotions.Add(m);
        }
        return Task.FromResult(res);
    }

    public override Task<Promo.GetUserPromotions.Types.Response> GetUserPromotions(Promo.GetUserPromotions.Types.Request r, ServerCallContext c)
    {
        var res = new Promo.GetUserPromotions.Types.Response();
        var a = store.TryAuth(r.Token);
        if (a == null) return Task.FromResult(res);
        foreach (var v in store.UserVouchers(a))
        {
            var p = store.Promotions.First(x => x.Id == v.PromotionId);
            var m = new UserPromotion
            {
                Id = v.Id, PromotionId = p.Id, Promotype = PromotionType.Voucher,
                StartTime = v.StartTime, EndTime = v.EndTime, Status = v.Used ? VoucherStatus.Used : VoucherStatus.Available,
            };
            m.Voucher.Add(new[] { new Price { Amount = p.UsdAmount, Currency = "USD" }, new Price { Amount = p.RmbAmount, Currency = "RMB" } });
            m.Extends["promo_code"] = $"P{p.Id}";
            res.Promotions.Add(m);
        }
        return Task.FromResult(res);
    }

    public override Task<Empty> ClaimPromotion(Promo.ClaimPromotion.Types.Request r, ServerCallContext c)
    {
        store.ClaimPromotion(r.Token, r.PromoteId);
        return Task.FromResult(new Empty());
    }

    public override Task<Promo.GetReferral.Types.Response> GetReferral(Promo.GetReferral.Types.Request r, ServerCallContext c) =>
        Task.FromResult(new Promo.GetReferral.Types.Response
        {
            Referral = new Referral
            {
                Id = 1, Promotype = PromotionType.Freevip, RefPromotype = PromotionType.Freevip,
                TimePeriod = GrpcApis.Days(Store.ReferralDaysNewUser), RefTimePeriod = GrpcApis.Days(Store.ReferralDaysReferrer),
                DescUser = $"{Store.ReferralDaysNewUser} free VIP days for the invited user",
                DescRefuser = $"{Store.ReferralDaysReferrer} free VIP days for each friend who signs up with your code",
            },
        });

    public override Task<Promo.GetUserReferral.Types.Response> GetUserReferral(Promo.GetUserReferral.Types.Request r, ServerCallContext c)
    {
        var a = store.Auth(r.Token);
        var m = new UserReferral { NumRefUser = a.ReferralCount };
        m.FreeVipCollected.Add(a.FreeVipCollectedDays.Select(d => GrpcApis.Days((int)d)));
        m.Extends["refer_code"] = a.UserId;
        return Task.FromResult(new Promo.GetUserReferral.Types.Response { Referral = m });
    }
}

public sealed class UpdateApi(Store store, Microsoft.AspNetCore.Hosting.Server.IServer server) : Upd.Api.ApiBase
{
    /// <summary>The installer links point at the plain-HTTP listener, which a plain HttpClient can fetch.</summary>
    public override Task<AppVersion> GetAppVersion(Upd.GetAppVersion.Types.Request r, ServerCallContext c)
    {
        var http = server.Features.Get<Microsoft.AspNetCore.Hosting.Server.Features.IServerAddressesFeature>().Addresses.First(a => a.StartsWith("http://"));
        AppVersion.Types.Package Pkg(string file) => new() { DownloadUrl = { $"{http}/download/{file}" } };
        var win = store.LatestVersions["windows"];
        var mac = store.LatestVersions["macos"];
        return Task.FromResult(new AppVersion
        {
            Windows = new AppVersion.Types.Windows { Version = win, LeastVersion = store.LeastVersion, Package = Pkg($"IxreZo-{win}-setup.exe") },
            Macos = new AppVersion.Types.MacOS { Version = mac, LeastVersion = store.LeastVersion, Package = Pkg($"IxreZo-{mac}.dmg") },
        });
    }
}

public sealed class AssetsApi(Store store) : Assets.Api.ApiBase
{
    /// <summary>The API server list is this stand-in itself, so a synced list keeps the app here.</summary>
    public override Task<Assets.GetApiServers.Types.Response> GetApiServers(Assets.GetApiServers.Types.Request r, ServerCallContext c) =>
        Task.FromResult(new Assets.GetApiServers.Types.Response { ApiServers = { store.PublicUrl } });

    /// <summary>The sing-box defaults the core's generators also use.</summary>
    public override Task<Assets.GetConfigs.Types.Response> GetConfigs(Assets.GetConfigs.Types.Request r, ServerCallContext c) =>
        Task.FromResult(new Assets.GetConfigs.Types.Response
        {
            SupportEmail = "support@example.test",
            SingboxInterval = "60s",
            SingboxTolerance = 150,
            SingboxPingUrlCn = "https://connectivitycheck.platform.hicloud.com/generate_204",
            SingboxPingUrlOversea = "https://www.gstatic.com/generate_204",
            SingboxGeositeCn = "geosite-cn",
            SingboxGeoipCn = "geoip-cn",
            SingboxStrategy = "prefer_ipv4",
            SingboxCacheCapacity = 64,
            SingboxSniff = true,
            SingboxMtu = 1400,
            SingboxInterruptExistConnections = false,
        });
}

public sealed class NodesApi(Store store) : Nodes.Api.ApiBase
{
    static readonly Dictionary<string, (string En, string Cn)> CountryNames = new()
    {
        ["us"] = ("United States", "美国"), ["jp"] = ("Japan", "日本"), ["sg"] = ("Singapore", "新加坡"),
        ["de"] = ("Germany", "德国"), ["cn"] = ("China", "中国"), ["hk"] = ("Hong Kong", "香港"),
    };

    /// <summary>
    /// One group per (country, VIP) with the servers the user may use; Meta.Token is the base64 of
    /// the session token's bytes. An unknown token gets the free servers only. Each server's share
    /// link carries the user's token as its VLESS id and points at 127.0.0.1.
    /// </summary>
    public override Task<Nodes.GetNodes.Types.Response> GetNodes(Nodes.GetNodes.Types.Request r, ServerCallContext c)
    {
        string token = "";
        try { token = Convert.ToHexString(Convert.FromBase64String(r.Meta?.Token ?? "")).ToLowerInvariant(); } catch (FormatException) { }
        var a = store.TryAuth(token);
        var uuid = a == null ? Guid.Empty.ToString() : new Guid(Convert.FromHexString(token), true).ToString();
        var nodes = new Evlalor.Types.Nodes();
        foreach (var g in store.VisibleServers(a, r.Meta?.Region ?? "").GroupBy(s => (s.Country, s.Vip)))
        {
            var names = CountryNames.GetValueOrDefault(g.Key.Country, (En: g.Key.Country, Cn: g.Key.Country));
            var node = new Evlalor.Types.Nodes.Types.Node
            {
                Id = g.Key.Vip ? g.Key.Country + "-vip" : g.Key.Country, Name = names.En, Country = g.Key.Country,
                DisplayNameEn = names.En, DisplayNameCn = names.Cn, IsVip = g.Key.Vip,
            };
            foreach (var s in g)
                node.Servers.Add(new Evlalor.Types.Nodes.Types.Server { Id = s.Id, Name = s.Name, Host = "127.0.0.1", Port = s.Port, Country = s.Country, Uri = store.ShareLink(s, uuid) });
            nodes.Nodes_.Add(node);
        }
        return Task.FromResult(new Nodes.GetNodes.Types.Response { Nodes = nodes, SnapshotId = r.SnapshotId, StatusCode = 0 });
    }

    public override Task<Nodes.GetVipZones.Types.Response> GetVipZones(Nodes.GetVipZones.Types.Request r, ServerCallContext c)
    {
        var res = new Nodes.GetVipZones.Types.Response();
        foreach (var z in store.SvipZones())
        {
            var names = CountryNames.GetValueOrDefault(z, (En: z, Cn: z));
            res.Zones.Add(new Zone { Id = z, NameEn = names.En, NameZhs = names.Cn, NameZht = names.Cn });
        }
        return Task.FromResult(res);
    }
}
