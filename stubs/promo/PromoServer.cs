// Stand-in for the cross-promotion server that S_MoreGames calls (promo.example): it answers a
// game's request for a campaign from campaigns.json beside it, serves the campaign's icon (a blank
// PNG: missing art) and counts and prints impressions and clicks. A run reaches it through http_proxy.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public static class PromoServer
{
    public class Campaign
    {
        public int campaign_id;
        public string bundle, platform, url;
    }

    const string Root = "/urlmanager/public/";

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var app = builder.Build();
        var campaigns = JsonSerializer.Deserialize<Campaign[]>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "campaigns.json")),
            new JsonSerializerOptions { IncludeFields = true });
        var counts = new ConcurrentDictionary<string, int>();

        app.MapGet(Root + "get-campaign/{user}/{bundle}/{platform}", (HttpRequest request, string bundle, string platform) =>
        {
            var c = campaigns.FirstOrDefault(x => x.platform == platform && x.bundle != bundle);
            if (c == null) return Results.Json(new { campaign_id = 0, status = 0, message = "no campaign for " + bundle + " on " + platform });
            string icon = "http://" + request.Host + Root + "icon/" + c.campaign_id + ".png";
            return Results.Json(new { c.campaign_id, c.url, icon, status = 1, message = "campaign found" });
        });
        app.MapGet(Root + "icon/{id:int}.png", (int id) => campaigns.Any(x => x.campaign_id == id)
            ? Results.Bytes(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "icon.png")), "image/png")
            : Results.NotFound());
        IResult Count(string id, string kind)
        {
            Console.WriteLine(kind + " " + id + ": " + counts.AddOrUpdate(id + kind, 1, (_, n) => n + 1));
            return Results.Ok();
        }
        app.MapGet(Root + "campaigns-promo/{id}/impression", (string id) => Count(id, "impression"));
        app.MapGet(Root + "campaigns-promo/{id}/click", (string id) => Count(id, "click"));
        return app;
    }

    public static void Main(string[] args) => Build(args).Run();
}
