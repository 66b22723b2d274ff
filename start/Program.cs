// The example start: it does the host's part only. It builds the scenes as their scene files would
// hold them, starts at the splash ("Load"), runs until Home is active, taps the first level and
// prints each scene change, the lock state and the saved Grade.
using System;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Main registers a builder for each scene name with Host, starts at Load and then steps one frame
/// at a time, printing the active scene whenever it changes. The loop ends once Level is active or
/// 30 simulated seconds have passed. The Home builder keeps its lock objects in the static locks
/// array, and HomeShown reads that array. CommonScene gives each scene its camera and a
/// SettingsManager with two audio sources and two clips.
/// </summary>
static class Program
{
    static GameObject[] locks;

    static void Main()
    {
        Host.RegisterScene("Load", () =>
        {
            CommonScene();
            var ads = new GameObject("AdMobManager").AddComponent<AdMobManager>();
            var load = new GameObject("LoadControl");
            ads.loadCtrl = load.AddComponent<LoadSceneControl>();
            load.AddComponent<LoadControl>().loadCtrl = ads.loadCtrl;
        });
        Host.RegisterScene("Home", () =>
        {
            CommonScene();
            var home = new GameObject("HomeManager").AddComponent<HomeManager>();
            home.loadSceneCtrl = home.gameObject.AddComponent<LoadSceneControl>();
            home.nextSceneName = "Level";
            home.btns = new GameObject[2];
            // The same array goes to HomeManager and to the static field, so HomeShown later reads
            // the objects HomeManager holds.
            home.locks = locks = new GameObject[2];
            for (int n = 0; n < 2; n++)
            {
                // This is copied on each pass so that each listener captures its own grade (0 for
                // Level1, 1 for Level2). Capturing n would give both listeners its final value, 2.
                int grade = n;
                var btn = new GameObject("Level" + (n + 1), typeof(Image));
                // This is wired as a persistent listener, as one saved in the scene file would be,
                // not with AddListener.
                UnityEventTools.AddPersistentListener(btn.AddComponent<CustomButton>().OnClick, () => home.LoadScene(grade));
                home.btns[n] = btn;
                locks[n] = new GameObject("Lock" + (n + 1), typeof(Image));
                locks[n].transform.SetParent(btn.transform);
            }
        });
        Host.RegisterScene("Level", CommonScene);

        string shown = "";
        Host.Start("Load");
        // The 30-second limit in simulated time ends the run even if Level is never reached.
        while (SceneManager.GetActiveScene().name != "Level" && Time.time < 30)
        {
            string scene = SceneManager.GetActiveScene().name;
            if (scene != shown)
            {
                shown = scene;
                Console.WriteLine("Scene: " + scene);
                // This runs once per arrival at Home, because shown has just been set to the new
                // name.
                if (scene == "Home") HomeShown();
            }
            Host.Step();
        }
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        // -1 here means no Grade was ever saved.
        Console.WriteLine("Saved Grade: " + PlayerPrefs.GetInt("Grade", -1));
    }

    static void HomeShown()
    {
        // One more frame runs before the lock states are read.
        Host.Step();
        for (int n = 0; n < locks.Length; n++)
            Console.WriteLine("Level " + (n + 1) + ": " + (locks[n].activeSelf ? "locked" : "open"));
        Console.WriteLine("Tap Level 1");
        // The first button's listener calls home.LoadScene(0).
        Host.Click(GameObject.Find("Level1"));
    }

    /// <summary> What every scene holds: the camera and the sound manager. </summary>
    static void CommonScene()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        var sounds = new GameObject("SettingPanel").AddComponent<SettingsManager>();
        sounds.effectSource = sounds.gameObject.AddComponent<AudioSource>();
        sounds.loopSource = sounds.gameObject.AddComponent<AudioSource>();
        // 4410 samples at 44100 Hz make a 0.1 s click. The reveal clip below is 22050 samples, or
        // 0.5 s.
        sounds.btnClickClip = AudioClip.Create("click", 4410, 1, 44100, false);
        sounds.revealClip = AudioClip.Create("reveal", 22050, 1, 44100, false);
    }
}
