// Stand-in for the provider's backend: its REST paths (/info, /fetch-profile-2 that the core's
// UserService calls, the e-mail verification link, the installer download, the shop and pay pages
// the app opens), answered from Store. An order is paid only by a test's own call of Store.PayOrder.
namespace IxreZo.Backend;

public static class RestApis
{
    public static void Map(WebApplication app, Store store)
    {
        Account Caller(HttpRequest r) => store.TryAuth(r.Headers.Authorization.ToString());
        IResult Unauthorized() => Results.Json(new { status = "fail", message = "unauthorized" }, statusCode: 401);

        app.MapPost("/info", (HttpRequest r) => Caller(r) is null
            ? Unauthorized()
            : Results.Json(new { status = "success", data = true, timestamp = Store.Now() }));

        app.MapGet("/fetch-profile-2", (HttpRequest r) =>
        {
            var a = Caller(r);
            if (a is null) return Unauthorized();
            var token = r.Headers.Authorization.ToString();
            var now = Store.Now();
            return Results.Json(new
            {
                status = "success",
                timestamp = now,
                data = new Dictionary<string, object>
                {
                    ["plan_id"] = a.ExpireTime > now ? (a.VipExpireTime > now ? 3 : 1) : null,
                    ["token"] = token,
                    ["expired_at"] = a.ExpireTime,
                    ["svip_expire_at"] = a.VipExpireTime,
                    ["u"] = 0L,
                    ["d"] = 0L,
                    ["transfer_enable"] = a.ExpireTime > now ? 1L << 40 : 0L,
                    ["email"] = a.Email,
                    ["uuid"] = token,
                    ["subscribe_url_list"] = new[] { $"{store.PublicUrl}/subscribe?token={token}" },
                    ["subscribe_url_ip_list"] = new[] { $"{store.PublicUrl}/subscribe?token={token}" },
                    ["reset_day"] = 1,
                    ["period"] = "month",
                    ["has_active_package"] = a.ExpireTime > now,
                    ["is_email_verified"] = a.EmailVerified ? 1 : 0,
                },
            });
        });

        app.MapGet("/verify-email", (string code) => store.VerifyEmail(code)
            ? Results.Text("E-mail address verified.")
            : Results.NotFound("Unknown or used verification link."));
        // The installer the update service offers: some bytes, with their Content-Length.
        app.MapGet("/download/{file}", (string file) => Results.Bytes(new byte[200_000], "application/octet-stream", file));
        app.MapGet("/shop", () => Results.Text("Shop (stand-in): choose a plan in the app."));
        app.MapGet("/pay/{id:long}", (long id) => Results.Text($"Order {id}: payment is not possible on this stand-in; the order stays unpaid."));
        app.MapGet("/share/{app}", (string app) => Results.Text("Invitation page (stand-in)."));
    }
}
