using UnityEngine;
using Xunit;

/// <summary> Flow, services and sound: J1 to J8. </summary>
public class FlowTests : GameTest
{
    static void LoadScene()
    {
        MainCamera();
        Sounds();
        var load = new GameObject("LoadControl");
        load.AddComponent<LoadControl>().loadCtrl = load.AddComponent<LoadSceneControl>();
    }

    [Fact]
    public void J1_Splash_HomeBecomesActiveAfterTheTimerAndTheLoad()
    {
        Host.RegisterScene("Home", () => Sounds());
        Play("Load", LoadScene);
        Host.Run(2.9f);
        Assert.Equal("Load", ActiveScene);
        Assert.True(Host.RunUntil(() => ActiveScene == "Home", 2.2f));
    }

    [Fact]
    public void Splash_WaitsForTheLoadWhenItEndsAfterTheTimer()
    {
        Host.RegisterScene("Home", () => Sounds());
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
        Assert.Same(s, SettingsManager.Instance);
        Assert.Same(s, GameObject.Find("SettingPanel").GetComponent<SettingsManager>());

        s.BtnClickSnd();
        s.DropSnd();
        s.RevealSnd();
        s.LevelFinishSnd();
        s.PlayAtOnce(1);
        Assert.Equal(new[] { "click", "drop", "reveal", "finish", "once1" }, Playing(s));
        Host.Run(0.6f);
        Assert.Empty(Playing(s));

        s.PlayParticleSnd(1);
        Host.Run(5);
        Assert.Equal(new[] { "particle1" }, Playing(s));
        s.StopSounds();
        Assert.Empty(Playing(s));
    }
}
