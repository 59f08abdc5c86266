/*
 * Checks the ad, purchase and cross-promotion behaviour end to end. Each test launches the game,
 * drives it with Do commands and then reads the lines logged to Output, the PlayerPrefs values and
 * the scene objects. AdsTests query readiness through the statically imported Tapdaq.AdManager
 * checks, change TDSettings and mark Sdkbox IAP products as paid. PromotionTests start PromoServer
 * on a local port and send the game's HTTP traffic to it through HttpClient.DefaultProxy.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tapdaq.AdManager;

public class AdsTests : GameTest
{
    [Fact]
    public void AdServiceIsSetUpOnceAndLoadsItsAds()
    {
        Launch();
        Assert.Contains("banner BANNER requested", Output);
        Assert.True(IsInterstitialReady("default") && IsVideoReady("default") && IsRewardedVideoReady("default"));
        // Reloading runs the startup path a second time, yet the log must hold exactly one "ads
        // init" line, so the service is set up only once.
        Do("click Reload", "wait 0.1");
        Assert.Single(Output.Split('\n'), l => l == "ads init");
    }

    [Fact]
    public void RemovedAdsLoadOnlyTheRewardedVideoAndShowNothing()
    {
        // The flag is written before Launch so that startup reads it. The rewarded video still
        // loads, since a player may choose to watch it.
        PlayerPrefs.SetInt("removead", 1);
        Launch();
        Assert.False(IsInterstitialReady("default") || IsVideoReady("default"));
        Assert.True(IsRewardedVideoReady("default"));
        Do("click ShowAd", "click Banner", "click Quit");
        Assert.DoesNotContain("banner shown", Output);
        Assert.DoesNotContain("ad INTERSTITIAL", Output);
    }

    [Fact]
    public void BannerAndInterstitialShowOrAVideoStandsInForAMissingInterstitial()
    {
        Launch();
        Assert.Contains("banner shown TOP", Output);
        Do("click Settings", "click Close");
        // The trailing newline makes this match a bare "banner hidden" line only.
        Assert.Contains("banner hidden\n", Output);
        Do("click Banner");
        // The first banner comes at launch and the second from the Banner click, so there are two.
        Assert.Equal(2, Output.Split('\n').Count(l => l == "banner shown TOP"));
        // With auto reload off, the interstitial shown on Quit is not replaced. The next ShowAd
        // finds none, and a video is shown in its place.
        Tapdaq.TDSettings.getInstance().autoReloadAds = false;
        Do("click Quit");
        Assert.Contains("ad INTERSTITIAL shown", Output);
        Assert.DoesNotContain("ad VIDEO shown", Output);
        Do("click ShowAd");
        // EndsWith checks that the video was the last thing ShowAd logged.
        Assert.EndsWith("ad VIDEO shown\n", Output);
    }

    [Fact]
    public void AdsOnClickLoadsAScenesClearsProgressAndOpensAUrl()
    {
        Launch();
        // The prefs are filled after Launch so that ClearData has something to erase. The "1/20"
        // count after Reload shows that the progress was reset.
        PlayerPrefs.SetInt("UnlockedLevels", 5);
        Do("click Store", "click ClearData", "click Reload", "wait 0.1");
        Assert.Contains("open https://play.google.com/store/apps/details?id=com.example.drivinggame\n", Output);
        Assert.Empty(Engine.prefs);
        Assert.Equal(2, Output.Split('\n').Count(l => l == "scene MainMenu"));
        Assert.Equal("1/20", Text("Canvas/topBar/progress/count"));
    }

    [Fact]
    public void PurchasesListFailUnpaidAndRemoveAdsOnceThePaymentGoesThrough()
    {
        Launch();
        Do("click Products");
        Assert.Contains("Product: unlockall price: 1.99", Output);
        Do("click RemoveAds");
        Assert.Contains("onFailure payment declined", Output);
        // A declared payment must leave the reward unset.
        Assert.Equal(0, PlayerPrefs.GetInt("removead"));
        Do("click Restore");
        Assert.Contains("onRestoreComplete: restore complete", Output);
        // Restore reports success, but nothing is unlocked while no product is paid.
        Assert.Equal(0, PlayerPrefs.GetInt("unlockall"));
        var iap = Object.FindObjectOfType<Sdkbox.IAP>();
        // Marks every product except offerone as paid, so that the next purchase and restore go
        // through.
        iap.products.ForEach(p => p.paid = p.name != "offerone");
        Do("click RemoveAds");
        Assert.Equal(1, PlayerPrefs.GetInt("removead"));
        Assert.False(Active("Canvas/RemoveAds"));
        // The successful purchase ends by hiding the banner.
        Assert.EndsWith("banner hidden\n", Output);
        Do("click Restore");
        // A paid restore writes 10 to unlockall and hides the UnlockAll button.
        Assert.Equal(10, PlayerPrefs.GetInt("unlockall"));
        Assert.False(Active("Canvas/UnlockAll"));
    }
}

public class PromotionTests : GameTest
{
    /// <summary>
    /// Port 0 lets the system choose a free port. Waiting on StartAsync means the server is
    /// listening before its address is read back from app.Urls.
    /// </summary>
    static string Serve()
    {
        var app = PromoServer.Build(new[] { "--urls", "http://127.0.0.1:0" });
        app.StartAsync().Wait();
        return app.Urls.First();
    }

    [Fact]
    public void CampaignShowsItsButtonCountsTheImpressionAndTheClick()
    {
        // The proxy is set before Launch, so the game's first campaign request already goes to the
        // local server.
        HttpClient.DefaultProxy = new WebProxy(Serve());
        Launch();
        Do("wait 0.1");
        Assert.True(Active("Canvas/Promotion"));
        Assert.Equal(68, Get<Button>("Canvas/Promotion").image.sprite.texture.data.Length);
        // Impressions are logged as "impression <id>: <count>", and this is the first impression
        // for campaign 7.
        Assert.Contains("impression 7: 1", Output);
        Do("click Promotion");
        Assert.Contains("open https://play.google.com/store/apps/details?id=com.example.racinggame\n", Output);
        Assert.Contains("click 7: 1", Output);
    }

    [Fact]
    public void ButtonStaysHiddenWithNoCampaignOrNoServer()
    {
        Launch();
        Do("wait 0.1");
        // No proxy is set yet, so the request fails and the button stays hidden.
        Assert.Contains("ERROR: Connection refused", Output);
        Assert.False(Active("Canvas/Promotion"));
        HttpClient.DefaultProxy = new WebProxy(Serve());
        // With this identifier the test expects the server to answer that there is no campaign.
        // The logged error is followed directly by the server's "no campaign" message.
        Application.identifier = "com.example.racinggame";
        Do("click Reload", "wait 0.1");
        Assert.Contains("ERROR, in fetching iconno campaign", Output);
        Assert.False(Active("Canvas/Promotion"));
    }
}
