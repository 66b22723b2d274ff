/*
 * Drives scene loading, ads, downloaded house ads and more-games lists, store links, panels and
 * sounds through the same simulated host as the effect tests. Tests that download XML and images
 * wrap their scene in LocalProxy, which points HttpClient's default proxy at a loopback listener
 * serving a fixed URL table, so no request leaves the machine. The static fields hold objects
 * built by AdScene and PanelScene so that test bodies can reach them after Play. Host-wide
 * settings such as AsyncLoadSeconds and the default proxy are restored in finally or Dispose so
 * later tests see the defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using admob;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary> Flow, services and sound: J1 to J8. </summary>
public class FlowTests : GameTest
{
    static void LoadScene()
    {
        MainCamera();
        Sounds();
        var load = new GameObject("LoadControl");
        // LoadControl's loadCtrl points at a LoadSceneControl on the same object.
        load.AddComponent<LoadControl>().loadCtrl = load.AddComponent<LoadSceneControl>();
    }

    [Fact]
    public void J1_Splash_HomeBecomesActiveAfterTheTimerAndTheLoad()
    {
        Host.RegisterScene("Home", () => Sounds());
        Play("Load", LoadScene);
        // At 2.9 seconds the splash is still up, and Home must become active within 2.2 more
        // seconds.
        Host.Run(2.9f);
        Assert.Equal("Load", ActiveScene);
        Assert.True(Host.RunUntil(() => ActiveScene == "Home", 2.2f));
    }

    [Fact]
    public void Splash_WaitsForTheLoadWhenItEndsAfterTheTimer()
    {
        Host.RegisterScene("Home", () => Sounds());
        // A seven-second load outlasts the splash timer, so the scene must wait for the load
        // itself. The finally block puts instant loads back for later tests.
        Host.AsyncLoadSeconds = 7;
        try
        {
            Play("Load", LoadScene);
            Host.Run(6.9f);
            Assert.Equal("Load", ActiveScene);
            Assert.True(Host.RunUntil(() => ActiveScene == "Home", 0.3f));
        }
        finally
        {
            Host.AsyncLoadSeconds = 0;
        }
    }

    [Fact]
    public void J8_Sounds_PlayOnceOrLoopUntilStopped()
    {
        SettingsManager s = null;
        Play("Sounds", () => s = Sounds());
        Host.Step();
        // The settings manager is a singleton: Instance is the same object that sits on
        // SettingPanel.
        Assert.Same(s, SettingsManager.Instance);
        Assert.Same(s, GameObject.Find("SettingPanel").GetComponent<SettingsManager>());

        s.BtnClickSnd();
        s.DropSnd();
        s.RevealSnd();
        s.LevelFinishSnd();
        s.PlayAtOnce(1);
        // Each call adds one named sound, in call order, and all of these one-shots have ended
        // after 0.6 seconds.
        Assert.Equal(new[] { "click", "drop", "reveal", "finish", "once1" }, Playing(s));
        Host.Run(0.6f);
        Assert.Empty(Playing(s));

        // Particle sounds loop; after five seconds the loop is still playing until StopSounds
        // clears it.
        s.PlayParticleSnd(1);
        Host.Run(5);
        Assert.Equal(new[] { "particle1" }, Playing(s));
        s.StopSounds();
        Assert.Empty(Playing(s));
    }

    [Fact]
    public void J2_SceneChangeByButton_EachButtonLoadsItsScene()
    {
        LoadSceneControl ctrl = null;
        SwitchSceneCS switcher = null;
        SceneActivity activity = null;
        MenuManager menu = null;
        Host.RegisterScene("B", () =>
        {
            switcher = Sounds().gameObject.AddComponent<SwitchSceneCS>();
            activity = new GameObject("SceneActivity").AddComponent<SceneActivity>();
        });
        Host.RegisterScene("C", () =>
        {
            Sounds();
            menu = new GameObject("MenuManager").AddComponent<MenuManager>();
            menu.levelNames = new[] { "A", "D" };
        });
        Host.RegisterScene("D", () =>
        {
            Sounds();
            ctrl = Ui("LoadPanel").AddComponent<LoadSceneControl>();
            ctrl.gameObject.AddComponent<CanvasGroup>();
            ctrl.delayTime = 0.5f;
            // Scene D's load panel is kept across loads so the test can inspect it after loading
            // A.
            UnityEngine.Object.DontDestroyOnLoad(ctrl.gameObject);
        });
        Play("A", () =>
        {
            Sounds();
            ctrl = new GameObject("LoadControl").AddComponent<LoadSceneControl>();
            ctrl.delayTime = 0.5f;
        });
        Host.Step();

        ctrl.LoadScene("B");
        // With delayTime 0.5 the switch is not done at 0.45 seconds but has happened by 0.55.
        Host.Run(0.45f);
        Assert.Equal("A", ActiveScene);
        Assert.True(Host.RunUntil(() => ActiveScene == "B", 0.1f));

        SwitchSceneCS first = switcher;
        Host.Step();
        // LoadCurrentScene reloads B, whose setup runs again and replaces switcher with a new
        // component.
        switcher.LoadCurrentScene();
        Host.Step();
        Assert.Equal("B", ActiveScene);
        Assert.NotSame(first, switcher);

        activity.LoadScene("C");
        Host.Step();
        Assert.Equal("C", ActiveScene);

        Host.Step();
        // LoadLevel(1) picks "D" from levelNames, and with D's delay the switch lands between 0.25
        // and 0.35 seconds.
        menu.LoadLevel(1);
        Host.Run(0.25f);
        Assert.Equal("C", ActiveScene);
        Assert.True(Host.RunUntil(() => ActiveScene == "D", 0.1f));

        Host.Step();
        GameObject kept = ctrl.gameObject;
        // Alpha is lowered first so the test can see the panel reset to 1. LoadSceneWithAds blocks
        // interaction at once, and after the load the panel is inactive.
        kept.setAlpha(0.3f);
        ctrl.LoadSceneWithAds("A");
        Assert.False(kept.GetComponent<CanvasGroup>().interactable);
        Assert.True(Host.RunUntil(() => ActiveScene == "A", 0.6f));
        Assert.False(kept.activeSelf);
        Assert.Equal(1, kept.getAlpha());
    }

    static LoadSceneControl loadCtrl;
    static GameObject loadPanel, adPanel;

    /// <summary> A menu with the ad manager, a load panel and the ad panel, loading "Next" behind an interstitial. </summary>
    static void AdScene()
    {
        MainCamera();
        Sounds();
        var ads = new GameObject("AdMobManager").AddComponent<AdMobManager>();
        loadCtrl = new GameObject("LoadSceneControl").AddComponent<LoadSceneControl>();
        loadCtrl.delayTime = 0.2f;
        loadPanel = Ui("LoadPanel");
        loadCtrl.loadPanel = loadPanel;
        adPanel = Ui("AdPanel");
        loadCtrl.adPanelCtrl = adPanel.AddComponent<AdPanelControl>();
        loadCtrl.adPanelCtrl.loadCtrl = loadCtrl;
        // The ad panel starts hidden; J3 expects it to appear only as the fallback when no
        // interstitial arrives.
        adPanel.SetActive(false);
        ads.loadCtrl = loadCtrl;
    }

    [Fact]
    public void J3_Interstitial_NoFillFallsBackToTheAdPanelThenLoads()
    {
        AdMobManager second = null;
        Host.RegisterScene("Next", () =>
        {
            Sounds();
            second = new GameObject("AdMobManager").AddComponent<AdMobManager>();
        });
        Play("Menu", AdScene);
        Host.Step();
        // The first manager is kept so the test can later check that the copy in the next scene
        // was removed in its favour.
        AdMobManager first = AdMobManager.Instance;
        first.ShowBannerAd();
        Assert.Contains("defaultBanner", Admob.Instance().ShownBanners);

        // Starting a load hides the banner and shows the load panel immediately.
        loadCtrl.LoadScene("Next");
        Assert.True(loadPanel.activeSelf);
        Assert.DoesNotContain("defaultBanner", Admob.Instance().ShownBanners);
        // The fallback fires at about five seconds: nothing at 4.9, then by 5.1 the load panel
        // hides, the ad panel shows and the scene has not changed.
        Host.Run(4.9f);
        Assert.False(adPanel.activeSelf);
        Host.Run(0.2f);
        Assert.False(loadPanel.activeSelf);
        Assert.True(adPanel.activeSelf);
        Assert.Equal("Menu", ActiveScene);

        // Closing the fallback panel performs the deferred load. The Next scene's own AdMobManager
        // then compares equal to null, which is how a destroyed Unity object reads, while the
        // first one stays the instance.
        adPanel.GetComponent<AdPanelControl>().CloseAndLoadScene();
        Assert.True(Host.RunUntil(() => ActiveScene == "Next", 0.3f));
        Host.Step();
        Assert.True(second == null);
        Assert.Same(first, AdMobManager.Instance);
        Assert.True(first != null);
    }

    /// <summary> The ad plug-in raising an interstitial event to the ad manager of this scene. </summary>
    static void AdEvent(string name)
    {
        // Reads the plug-in's private interstitialEventHandler field by reflection. It invokes
        // only the delegate whose target is the current AdMobManager, passing the event name and
        // an empty message; Single throws unless exactly one such delegate exists.
        var handler = (AdmobEventHandler)typeof(Admob).GetField("interstitialEventHandler", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Admob.Instance());
        handler.GetInvocationList().Single(h => ReferenceEquals(h.Target, AdMobManager.Instance)).DynamicInvoke(name, "");
    }

    [Fact]
    public void Interstitial_ShownOnlyWhenItLoadsBeforeTheFallback()
    {
        Play("Menu", AdScene);
        Host.Step();
        loadCtrl.LoadScene("Next");
        Host.Run(5.1f);
        Assert.True(adPanel.activeSelf);
        // A load event that arrives after the fallback panel has appeared must not show the
        // interstitial.
        AdEvent(AdmobEvent.onAdLoaded);
        Assert.DoesNotContain(Logs, l => l.StartsWith("Admob showInterstitial"));

        // The panel is reset and the load restarted. A load event one second in should show the
        // interstitial, and the fallback must then stay hidden past five seconds.
        adPanel.SetActive(false);
        loadCtrl.LoadScene("Next");
        Host.Run(1);
        AdEvent(AdmobEvent.onAdLoaded);
        Assert.Contains(Logs, l => l.StartsWith("Admob showInterstitial"));
        Host.Run(4.1f);
        Assert.False(adPanel.activeSelf);
    }

    /// <summary>
    /// The table keys must match requested URLs exactly, because LocalProxy looks up the request
    /// target as sent.
    /// </summary>
    const string AdList = "http://cdn.gamesite.example/mobileGameAd.xml";

    /// <summary>
    /// Copies the fixed header bytes into a 33-byte buffer and writes width and height as two bytes
    /// each, high byte first, at offsets 18–19 and 22–23. A width of 300 gives 1 and 44. Values
    /// above 65535 lose their upper bits, and every other byte stays zero.
    /// </summary>
    static byte[] Png(int width, int height)
    {
        var png = new byte[33];
        new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(png, 0);
        png[18] = (byte)(width >> 8); png[19] = (byte)width;
        png[22] = (byte)(height >> 8); png[23] = (byte)height;
        return png;
    }

    /// <summary>
    /// Each fragment goes inside game tags under a data root without escaping, so fragments are
    /// inserted as raw XML.
    /// </summary>
    static byte[] GameList(params string[] games)
        => Encoding.UTF8.GetBytes("<data>" + string.Concat(games.Select(g => "<game>" + g + "</game>")) + "</data>");

    static AdPanelControl HouseAdScene()
    {
        MainCamera();
        Sounds();
        var panel = Ui("AdPanel").AddComponent<AdPanelControl>();
        panel.loadBG = Ui("LoadBG");
        panel.loadTxt = Ui("LoadTxt");
        panel.adBG = Ui("AdBG");
        // The ad background starts inactive so J4 can wait for it to turn on once the download
        // completes.
        panel.adBG.SetActive(false);
        panel.gameImg = Ui("GameImg").GetComponent<Image>();
        panel.adXmlLdr = new GameObject("AdsXMLLoader").AddComponent<AdsXMLLoader>();
        panel.adXmlLdr.adPanelCtrl = panel;
        return panel;
    }

    [Fact]
    public void J4_HouseAd_ShowsTheFirstGamesPortraitImage()
    {
        AdPanelControl panel = null;
        using (new LocalProxy(new Dictionary<string, byte[]>
        {
            [AdList] = GameList("<name>Zoo</name><potImg>http://cdn.gamesite.example/pot.png</potImg><landImg>http://cdn.gamesite.example/land.png</landImg><link>market://zoo</link><isAdShow>1</isAdShow>"),
            ["http://cdn.gamesite.example/pot.png"] = Png(60, 100),
            ["http://cdn.gamesite.example/land.png"] = Png(100, 60),
        }))
        {
            Play("HouseAd", () => panel = HouseAdScene());
            // The wait has to finish inside the using block, because the proxy is restored when it
            // ends.
            Assert.True(Host.RunUntil(() => panel.adBG.activeSelf, 1));
        }
        // Width 60 belongs to the 60×100 image, so the portrait image was chosen over the 100×60
        // one.
        Assert.Equal(60, panel.gameImg.sprite.texture.width);
        Assert.False(panel.loadBG.activeSelf);
        Assert.False(panel.loadTxt.activeSelf);
        panel.ShowAdGame();
        Assert.Equal(new[] { "market://zoo" }, OpenedUrls);
    }

    [Fact]
    public void HouseAd_FailedDownloadLogsErrorAndChangesNothing()
    {
        AdPanelControl panel = null;
        // An empty table makes every request get a 404. The asserts then expect an "Error" log,
        // the loading visuals still showing, no sprite and an empty game list.
        using (new LocalProxy(new Dictionary<string, byte[]>()))
        {
            Play("HouseAd", () => panel = HouseAdScene());
            Host.Run(1);
        }
        Assert.Contains("Error", Logs);
        Assert.True(panel.loadBG.activeSelf);
        Assert.False(panel.adBG.activeSelf);
        Assert.Null(panel.gameImg.sprite);
        Assert.Empty(panel.adXmlLdr.moreGames);
    }

    [Fact]
    public void J5_MoreGames_ImagesReachTheirSlotsAndGroupsSwitch()
    {
        MoreGameControl more = null;
        Sprite[] dots = { Spr("dot0"), Spr("dot1") };
        using (new LocalProxy(new Dictionary<string, byte[]>
        {
            ["http://cdn.gamesite.example/moreGames.xml"] = GameList(
                "<name>Zoo</name><img>http://cdn.gamesite.example/zoo.png</img><link>market://zoo</link>",
                "<name>Farm</name><img>http://cdn.gamesite.example/farm.png</img><link>market://farm</link>"),
            ["http://cdn.gamesite.example/zoo.png"] = Png(30, 40),
            ["http://cdn.gamesite.example/farm.png"] = Png(50, 60),
        }))
        {
            Play("MoreGames", () =>
            {
                Sounds();
                more = Ui("MoreGamePanel").AddComponent<MoreGameControl>();
                more.content = Ui("Content");
                more.startPos = Ui("StartPos");
                more.endPos = Ui("EndPos", -10);
                more.dot = Ui("Dot");
                more.dotSprs = dots;
                more.bigImgs = new[] { Ui("Big0").GetComponent<Image>() };
                more.smallImgs = new[] { Ui("Small0").GetComponent<Image>(), Ui("Small1").GetComponent<Image>() };
                more.loadObjs = new[] { Ui("Load0"), Ui("Load1") };
                more.xmlldr = new GameObject("XMLLoader").AddComponent<XMLLoader>();
                more.xmlldr.moreGameCtrl = more;
            });
            // Waits until both small slots have sprites; the widths 30 and 50 then show that
            // images follow the XML order.
            Assert.True(Host.RunUntil(() => more.smallImgs.All(i => i.sprite != null), 1));
        }
        Assert.Equal(new[] { 30, 50 }, more.smallImgs.Select(i => i.sprite.texture.width));
        // The big slot is expected to share the first small slot's sprite, and the first dot
        // sprite marks group one.
        Assert.Same(more.smallImgs[0].sprite, more.bigImgs[0].sprite);
        Assert.All(more.loadObjs, o => Assert.False(o.activeSelf));
        Assert.Same(dots[0], more.dot.GetSprite());

        more.ShowRightGroup();
        Host.Run(0.3f);
        Vector3 midway = more.content.GetPosition();
        // A second ShowRightGroup while the content is still moving is ignored, leaving the
        // position unchanged.
        more.ShowRightGroup();
        Assert.Equal(midway, more.content.GetPosition());
        // The move ends at EndPos's x of -10, and the dot switches to the second sprite.
        Host.Run(0.5f);
        Assert.Equal(-10, more.content.GetPosition().x);
        Assert.Same(dots[1], more.dot.GetSprite());

        more.ShowLeftGroup();
        Host.Run(0.8f);
        Assert.Equal(0, more.content.GetPosition().x);
        Assert.Same(dots[0], more.dot.GetSprite());

        // ShowMoreGame(1) opens the second game's link, taken from the XML.
        more.ShowMoreGame(1);
        Assert.Equal(new[] { "market://farm" }, OpenedUrls);
    }

    [Fact]
    public void J6_RateUs_OpensTheStorePage()
    {
        RateUsControl rate = null;
        Play("Rate", () =>
        {
            rate = new GameObject("RateUs").AddComponent<RateUsControl>();
            rate.bundleIdentifier = "com.example.kids";
        });
        Host.Step();
        // The store URL is expected to be built from bundleIdentifier.
        rate.RateUs();
        Assert.Equal(new[] { "market://details?id=com.example.kids" }, OpenedUrls);
    }

    static PanelHandler handler;
    static PanelControl panels;
    static GameObject exitPanel;
    static int nextSteps;

    /// <summary>
    /// Each panel is inactive and has one child; the tests read that child's scale to follow the
    /// pop animation.
    /// </summary>
    static GameObject Panel(string name)
    {
        GameObject panel = Ui(name);
        Ui(name + "Content", 0, 0, panel.transform);
        panel.SetActive(false);
        return panel;
    }

    static void PanelScene()
    {
        Sounds();
        handler = new GameObject("PanelHandler").AddComponent<PanelHandler>();
        handler.privacyPanel = Panel("Privacy");
        handler.moregamePanel = Panel("Moregame");
        handler.bigAdPanel = Panel("BigAd");
        handler.nextSteps = new[] { new UnityEngine.Events.UnityEvent() };
        // The counter is static and so outlives a test; it is reset each time the scene is built.
        nextSteps = 0;
        UnityEventTools.AddPersistentListener(handler.nextSteps[0], () => nextSteps++);
        panels = new GameObject("PanelControl").AddComponent<PanelControl>();
        panels.panelHndlr = handler;
        panels.privacyPanel = handler.privacyPanel;
        panels.moregamePanel = handler.moregamePanel;
        panels.bigAdPanel = handler.bigAdPanel;
        var exit = new GameObject("ExitPanel").AddComponent<ExitPanel>();
        exitPanel = exit.panel = Ui("ExitContent", 0, 0, exit.transform);
        exitPanel.SetActive(false);
    }

    [Fact]
    public void J7_Panels_PopInAndOut()
    {
        Play("Panels", PanelScene);
        Host.Step();
        GameObject privacy = handler.privacyPanel, content = privacy.transform.GetChild(0).gameObject;

        // ShowPanel activates the panel at once with its content at zero scale. Within 0.45
        // seconds the content reaches full scale, upright, and nextSteps has fired once.
        panels.ShowPanel("Privacy");
        Assert.True(privacy.activeSelf);
        Assert.Equal(Vector3.zero, content.GetScale());
        Host.Run(0.45f);
        Assert.Equal(Vector3.one, content.GetScale());
        Assert.Equal(0, content.transform.eulerAngles.z);
        Assert.Equal(1, nextSteps);

        handler.HidePanel("Privacy");
        Host.Run(0.45f);
        Assert.False(privacy.activeSelf);

        GameObject obj = Ui("Obj", 2, 3);
        obj.SetActive(false);
        // ShowObj pops any object the same way and fires nextSteps again, bringing the count to
        // two.
        handler.ShowObj(obj);
        Host.Run(0.45f);
        Assert.Equal(Vector3.one, obj.GetScale());
        Assert.Equal(2, nextSteps);
        handler.HideObj(obj);
        Host.Run(0.45f);
        Assert.False(obj.activeSelf);

        // This overload takes an axis, ease, start value and duration: the object jumps to y = -5
        // and slides back to its own y of 3 in 0.5 seconds.
        handler.ShowObj(obj, "y", iTween.EaseType.easeOutBack, -5, 0.5f);
        Assert.Equal(-5, obj.GetPosition().y);
        Host.Run(0.55f);
        Assert.Equal(3, obj.GetPosition().y, 3);
        // Hiding slides toward 8 while staying active; once the slide is done the object is
        // deactivated and its y restored to 3.
        handler.HideObj(obj, "y", iTween.EaseType.easeInBack, 8, 0.5f);
        Host.Run(0.3f);
        Assert.True(obj.activeSelf);
        Host.Run(0.3f);
        Assert.False(obj.activeSelf);
        Assert.Equal(3, obj.GetPosition().y, 3);

        // The exit panel is expected to pop in to a scale of about one.
        handler.ShowExitPanel();
        Host.Run(0.45f);
        Assert.True(exitPanel.activeSelf);
        Assert.Equal(1, exitPanel.GetScale().x, 2);
    }

    [Fact]
    public void Panels_HideWhileAnimatingOnlyClicks()
    {
        Play("Panels", PanelScene);
        Host.Step();
        SettingsManager s = SettingsManager.Instance;
        handler.ShowPanel("Moregame");
        Host.Run(0.6f);
        handler.HidePanel("Moregame");
        Host.Run(0.1f);
        // A second HidePanel 0.1 seconds into the first one still leaves the panel hidden at the
        // end.
        handler.HidePanel("Moregame");
        Host.Run(0.45f);
        Assert.False(handler.moregamePanel.activeSelf);

        handler.ShowPanel("BigAd");
        Host.Run(0.6f);
        // Showing a panel that is already shown plays no sound.
        handler.ShowPanel("BigAd");
        Host.Step();
        Assert.Empty(Playing(s));
        handler.ShowPanel("Privacy");
        Host.Run(0.1f);
        // Hiding a panel 0.1 seconds into its show only plays the click sound. The panel stays
        // shown and its content still reaches full scale.
        handler.HidePanel("Privacy");
        Assert.Contains("click", Playing(s));
        Host.Run(0.6f);
        Assert.True(handler.privacyPanel.activeSelf);
        Assert.Equal(Vector3.one, handler.privacyPanel.transform.GetChild(0).localScale);
    }
}

/// <summary> An HTTP proxy on 127.0.0.1 that answers the game's own URLs from a table; others get 404. </summary>
sealed class LocalProxy : IDisposable
{
    /// <summary>
    /// Port 0 lets the system pick a free port, which the constructor reads back from
    /// LocalEndpoint.
    /// </summary>
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly Dictionary<string, byte[]> files;
    /// <summary>
    /// The default proxy in force at construction is kept here and put back in Dispose.
    /// </summary>
    readonly IWebProxy previous = HttpClient.DefaultProxy;

    public LocalProxy(Dictionary<string, byte[]> files)
    {
        this.files = files;
        listener.Start();
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        // The serve loop runs in the background, handling one connection at a time until the
        // listener stops.
        _ = Serve();
    }

    async Task Serve()
    {
        while (true)
        {
            TcpClient client;
            // Accepting throws once Dispose stops the listener, and that exception ends the loop.
            try { client = await listener.AcceptTcpClientAsync(); }
            catch (Exception) { return; }
            using (client)
            {
                NetworkStream stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                // Through a proxy, the request line carries the absolute URL as its second field,
                // so table keys are full URLs.
                string url = (await reader.ReadLineAsync()).Split(' ')[1];
                // Header lines are skipped up to the blank line that ends them; no request body is
                // read.
                while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
                bool found = files.TryGetValue(url, out byte[] body);
                // An unknown URL gets a 404 with an empty body.
                body ??= new byte[0];
                // Content-Length plus Connection: close lets the client read exactly the body and
                // then the connection is closed.
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + (found ? "200 OK" : "404 Not Found") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                await stream.WriteAsync(head.Concat(body).ToArray());
            }
        }
    }

    public void Dispose()
    {
        // Stopping the listener ends the serve loop, and restoring the proxy returns later
        // HttpClient calls to the previous setting.
        listener.Stop();
        HttpClient.DefaultProxy = previous;
    }
}
