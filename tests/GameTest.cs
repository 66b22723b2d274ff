using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the job tests: scenes are built in code the way their scene files hold them and run
/// through the engine stand-in's host. A test fails when the game logs an error or an exception.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Logs = new List<string>();
    protected readonly List<string> Errors = new List<string>();

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string message, string stackTrace, LogType type)
    {
        Logs.Add(message);
        if (type == LogType.Error || type == LogType.Exception) Errors.Add(message + "\n" + stackTrace);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Assert.Empty(Errors);
    }

    protected static string ActiveScene => SceneManager.GetActiveScene().name;

    /// <summary> Registers the builder as a scene and starts the host on it. </summary>
    protected static void Play(string scene, Action build)
    {
        Host.RegisterScene(scene, build);
        Host.Start(scene);
    }

    /// <summary> The URLs the game opened. </summary>
    protected IEnumerable<string> OpenedUrls => Logs.Where(l => l.StartsWith("OpenURL ")).Select(l => l.Substring(8));

    /// <summary> The orthographic "Main Camera": 5 units up from the centre, so 72 pixels per unit. </summary>
    protected static Camera MainCamera() => new GameObject("Main Camera").AddComponent<Camera>();

    /// <summary> The sound manager on "SettingPanel", each clip half a second long. </summary>
    protected static SettingsManager Sounds()
    {
        var s = new GameObject("SettingPanel").AddComponent<SettingsManager>();
        s.effectSource = s.gameObject.AddComponent<AudioSource>();
        s.loopSource = s.gameObject.AddComponent<AudioSource>();
        s.btnClickClip = Clip("click");
        s.dropClip = Clip("drop");
        s.revealClip = Clip("reveal");
        s.levelFinishClip = Clip("finish");
        s.onceClips = new[] { Clip("once0"), Clip("once1") };
        s.particleClips = new[] { Clip("particle0"), Clip("particle1") };
        return s;
    }

    static AudioClip Clip(string name) => AudioClip.Create(name, 22050, 1, 44100, false);

    /// <summary> The names of the clips sounding now. </summary>
    protected static string[] Playing(SettingsManager s) => s.effectSource.Playing.Concat(s.loopSource.Playing).Select(c => c.name).ToArray();

    protected static Sprite Spr(string name = "spr", int width = 100, int height = 100)
    {
        Sprite spr = Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        spr.name = name;
        return spr;
    }

    /// <summary> A UI object with an Image, at a world position under an optional parent. </summary>
    protected static GameObject Ui(string name, float x = 0, float y = 0, Transform parent = null)
    {
        var go = new GameObject(name, typeof(RectTransform), typeof(Image));
        go.transform.SetParent(parent);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// A drag as the scene's event trigger delivers it: begin at the first point, a drag call on
    /// each frame over the points, then the end at the last one.
    /// </summary>
    protected static void Drag(Action begin, Action drag, Action end, params Vector3[] points)
    {
        PointerAt(points[0], true);
        Host.Step();
        begin();
        foreach (Vector3 p in points)
        {
            PointerAt(p, true);
            Host.Step();
            drag();
        }
        PointerAt(points[points.Length - 1], false);
        Host.Step();
        end();
    }

    /// <summary> Puts the pointer over a world point, pressed or not, for the coming frames. </summary>
    protected static void PointerAt(Vector3 world, bool down)
        => Host.SetPointer(GameObject.Find("Main Camera").GetComponent<Camera>().WorldToScreenPoint(world), down);
}
