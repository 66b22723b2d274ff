/*
 * Exercises the game's animation and UI components in a simulated frame loop. Each test builds its
 * scene in the setup callback given to Play, wires public fields and persistent listeners, then
 * advances time with Host.Step, Host.Run or Host.RunUntil. It then asserts on positions, sprites,
 * active flags and the sounds that Playing reports. The small helpers make inactive objects,
 * numbered sprite arrays and text objects, and Frames turns an animation into a comma-separated
 * list of the distinct sprites it showed. ClickScene and EyeScene share scene setup between tests
 * and hand back the objects the asserts need through out parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary> Sequences, characters and UI effects: J35 to J46. </summary>
public class EffectTests : GameTest
{
    /// <summary>
    /// Returns the object already inactive; the tests use it for buttons that the component under
    /// test is expected to reveal.
    /// </summary>
    static GameObject Off(string name)
    {
        GameObject go = Ui(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Suffixes the index to the name, so Sprs("cake", 3) gives sprites cake0, cake1 and cake2; the
    /// asserts compare against these names.
    /// </summary>
    static Sprite[] Sprs(string name, int count) => Enumerable.Range(0, count).Select(i => Spr(name + i)).ToArray();

    /// <summary>
    /// Gives "-" when the Image is disabled and otherwise the sprite's name, which is null if no
    /// sprite is set; Frames and the asserts treat "-" as the hidden state.
    /// </summary>
    static string Shown(GameObject go) => go.GetComponent<Image>().enabled ? go.GetComponent<Image>().sprite?.name : "-";

    /// <summary>
    /// The parent may be null, which leaves the new text object at the scene root.
    /// </summary>
    static GameObject TextUi(string name, Transform parent = null)
    {
        var go = new GameObject(name, typeof(RectTransform), typeof(Text));
        go.transform.SetParent(parent);
        return go;
    }

    /// <summary> What the object shows after each frame over the seconds, repeats left out. </summary>
    static string Frames(GameObject go, float seconds)
    {
        var seen = new List<string>();
        // The end is pulled back by half a frame so that rounding in the accumulated Time.time
        // cannot add one more step than the span holds.
        double end = Time.time + seconds - Host.FrameTime / 2;
        while (Time.time < end)
        {
            Host.Step();
            // A value is recorded only when it differs from the last one, so a sprite held for
            // many frames appears once; the first entry is the state after the first step.
            if (seen.Count == 0 || seen[seen.Count - 1] != Shown(go)) seen.Add(Shown(go));
        }
        return string.Join(",", seen);
    }

    /// <summary>
    /// Builds a cake with three sprites, an arrow, inactive Next, More and Done buttons, and
    /// OnComplete wired to LevelFinished1, then runs 1.1 seconds before any tap so start-up has
    /// settled.
    /// </summary>
    static MyClickControl ClickScene(out SettingsManager s, out GameObject arrow, out GameObject next)
    {
        // Out parameters cannot be assigned inside a lambda, so the setup writes to these locals,
        // which are copied out after Host.Run.
        SettingsManager sounds = null;
        MyClickControl click = null;
        GameObject a = null, n = null;
        Play("Click", () =>
        {
            MainCamera();
            sounds = Sounds();
            click = Ui("Cake").AddComponent<MyClickControl>();
            click.arrow = a = Ui("Arrow", 3, 3);
            click.nextBtn = n = Off("Next");
            click.moreBtn = Off("More");
            click.doneBtn = Off("Done");
            click.sprs = Sprs("cake", 3);
            click.defaultStart = true;
            UnityEventTools.AddPersistentListener(click.OnComplete, click.LevelFinished1);
        });
        Host.Run(1.1f);
        s = sounds;
        arrow = a;
        next = n;
        return click;
    }

    [Fact]
    public void J35_MyClickControl_EachTapShowsTheNextSpriteThenCompletes()
    {
        MyClickControl click = ClickScene(out SettingsManager s, out GameObject arrow, out GameObject next);
        Assert.Equal(Vector3.one, click.transform.localScale);
        Assert.Equal(click.transform.position, arrow.transform.position);

        // The first tap is expected to show cake0, activate Done and play only the drop sound.
        click.MyClick();
        Assert.Equal("cake0", Shown(click.gameObject));
        Assert.True(GameObject.Find("Done").activeSelf);
        Assert.Equal(new[] { "drop" }, Playing(s));
        // A middle tap must not reveal Next yet; that only happens when the last sprite is
        // reached.
        click.MyClick();
        Assert.False(next.activeSelf);
        // The third tap reaches cake2, the last of three sprites, so the arrow hides and Next,
        // More and the finish sound all come from the completion path.
        click.MyClick();
        Assert.Equal("cake2", Shown(click.gameObject));
        Assert.False(arrow.activeSelf);
        Assert.True(next.activeSelf && GameObject.Find("More").activeSelf);
        Assert.Contains("finish", Playing(s));
    }

    [Fact]
    public void MyClickControl_TapsAfterTheLastAreIgnoredUntilStartClick()
    {
        MyClickControl click = ClickScene(out SettingsManager s, out _, out _);
        for (int i = 0; i < 3; i++) click.MyClick();
        // Once-sounds are over within 0.6 seconds, so any sound playing after the next tap would
        // have come from that extra tap.
        Host.Run(0.6f);
        click.MyClick();
        Assert.Equal("cake2", Shown(click.gameObject));
        Assert.Empty(Playing(s));

        // StartClick is expected to reset the sequence, so the following tap starts again from
        // cake0.
        click.StartClick();
        click.MyClick();
        Assert.Equal("cake0", Shown(click.gameObject));
    }

    [Fact]
    public void J36_MyMoveControl_SlidesInAndOutThenFinishesTheLevel()
    {
        SettingsManager s = null;
        MyMoveControl move = null;
        Play("Move", () =>
        {
            s = Sounds();
            move = Ui("Tray").AddComponent<MyMoveControl>();
            move.startPos = Ui("TrayStart", -5, 0);
            move.nextBtn = Off("Next");
            move.moreBtn = Off("More");
            move.time = 0.5f;
            // The chained assignment sets all four flags to true: start on its own, move in, move
            // out and hide at the end.
            move.defaultStart = move.isFirstMove = move.isLastMove = move.isLastHide = true;
            UnityEventTools.AddPersistentListener(move.OnComplete, move.LevelFinished1);
        });
        // After one step the tray is expected at startPos, before any movement.
        Host.Step();
        Assert.Equal(new Vector3(-5, 0, 0), move.transform.position);
        Host.Run(0.1f);
        // One tenth of a second in, the tray should be part way along its slide, not at either
        // end.
        Assert.InRange(move.transform.position.x, -4.9f, -0.1f);

        // With time set to 0.5, a slide in and a slide out together take more than one second. The
        // check after this confirms that the finish did not come early.
        Assert.True(Host.RunUntil(() => move.nextBtn.activeSelf, 1.2f));
        Assert.True(Time.time > 1);
        Assert.False(move.gameObject.activeSelf);
        // After hiding, the tray is expected back at startPos, and the finish sound should be
        // heard once.
        Assert.Equal(new Vector3(-5, 0, 0), move.transform.position);
        Assert.True(move.moreBtn.activeSelf);
        Assert.Equal(new[] { "finish" }, Playing(s));
    }

    [Fact]
    public void J37_TimerControl_SlidesInStartsTheTimerAndCompletesOnStop()
    {
        TimerControl timer = null;
        GameObject next = null;
        Play("Timer", () =>
        {
            timer = Ui("Timer").AddComponent<TimerControl>();
            timer.startPos = Ui("TimerStart", 0, 5);
            timer.timerAc = timer.gameObject.AddComponent<Animator>();
            // The animator starts disabled so the test can see the control enable it once the
            // slide has ended.
            timer.timerAc.enabled = false;
            timer.defaultStart = timer.isFirstMove = timer.isLastHide = true;
            next = Off("Next");
            UnityEventTools.AddPersistentListener(timer.OnComplete, () => next.SetActive(true));
        });
        Host.Step();
        Assert.Equal(new Vector3(0, 5, 0), timer.transform.position);
        Assert.False(timer.timerAc.enabled);
        // After 1.05 seconds the slide from startPos has ended at the origin and the timer
        // animator is running.
        Host.Run(1.05f);
        Assert.Equal(Vector3.zero, timer.transform.position);
        Assert.True(timer.timerAc.enabled);

        // StopTimer is expected to raise OnComplete at once, with no step in between, and to hide
        // the timer.
        timer.StopTimer();
        Assert.True(next.activeSelf);
        Assert.False(timer.gameObject.activeSelf);
    }

    [Fact]
    public void J38_PathAnimControl_MovesAlongThePosesHidesMarkersAndFillsTheLine()
    {
        SettingsManager s = null;
        PathAnimControl path = null;
        int done = 0;
        Play("Path", () =>
        {
            s = Sounds();
            path = Ui("Scissor").AddComponent<PathAnimControl>();
            path.poses = Enumerable.Range(1, 4).Select(x => Ui("Mark" + x, x, 0).transform).ToArray();
            path.line = Ui("Line");
            // With animSpeed 2, the asserts after one second expect the scissor near x = 2, the
            // first marker hidden and the line about half filled.
            path.animSpeed = 2;
            path.lineEndFill = 1;
            path.soundId = 1;
            path.isDefaultStart = true;
            UnityEventTools.AddPersistentListener(path.Oncomplete, () => done++);
        });
        Host.Run(1);
        Assert.InRange(path.transform.position.x, 1.9f, 2);
        Assert.False(path.poses[0].gameObject.activeSelf);
        Assert.True(path.poses[1].gameObject.activeSelf);
        Assert.InRange(path.line.GetFill(), 0.4f, 0.5f);
        // soundId 1 is expected to start the looping particle1 sound while the scissor moves.
        Assert.Equal(new[] { "particle1" }, Playing(s));

        // The whole path should end within another 1.2 seconds. The asserts then expect Oncomplete
        // to have fired exactly once, the scissor at the last pose, every marker hidden and the
        // loop stopped.
        Assert.True(Host.RunUntil(() => !path.gameObject.activeSelf, 1.2f));
        Assert.Equal(1, done);
        Assert.Equal(new Vector3(4, 0, 0), path.transform.position);
        Assert.All(path.poses, p => Assert.False(p.gameObject.activeSelf));
        Assert.Empty(Playing(s));
        // The line keeps filling after the scissor hides and reaches lineEndFill, 1, within half a
        // second.
        Host.Run(0.5f);
        Assert.Equal(1, path.line.GetFill());
    }

    [Fact]
    public void J39_ObjAnimControl_PlaysTheSoundAndRunsTheFirstNextStep()
    {
        SettingsManager s = null;
        ObjAnimControl anim = null;
        var ran = new List<int>();
        Play("Anim", () =>
        {
            s = Sounds();
            anim = new GameObject("Chef").AddComponent<ObjAnimControl>();
            anim.NextStep = new[] { new UnityEvent(), new UnityEvent() };
            UnityEventTools.AddPersistentListener(anim.NextStep[0], () => ran.Add(0));
            UnityEventTools.AddPersistentListener(anim.NextStep[1], () => ran.Add(1));
        });
        Host.Step();
        // PlaySound(1) is expected to play "once1". The first GotoNextStep must invoke only
        // NextStep[0], which leaves ran as just 0.
        anim.PlaySound(1);
        anim.GotoNextStep();
        Assert.Equal(new[] { "once1" }, Playing(s));
        Assert.Equal(new[] { 0 }, ran);
    }

    static EyeBlinkControl EyeScene(out GameObject body)
    {
        // Grade is set to 2 before the scene runs so the control picks sprs2, myPos[2] and body
        // sprite 2, as J40 asserts.
        PlayerPrefs.SetInt("Grade", 2);
        EyeBlinkControl eye = null;
        GameObject b = null;
        Play("Eye", () =>
        {
            eye = Ui("Eye").AddComponent<EyeBlinkControl>();
            eye.isScriptControl = eye.isEyeChange = eye.isBodyChange = true;
            eye.sprs0 = Sprs("g0_", 3);
            eye.sprs2 = Sprs("g2_", 3);
            eye.body = b = Ui("Body");
            eye.bodySprs = Sprs("body", 3);
            eye.myPos = Enumerable.Range(0, 3).Select(i => Ui("EyePos" + i, i, 2 * i)).ToArray();
            // The third pose gets a distinct scale so the test can check that the eye copies scale
            // as well as position from its pose.
            eye.myPos[2].transform.localScale = new Vector3(2, 2, 1);
        });
        Host.Step();
        body = b;
        return eye;
    }

    [Fact]
    public void J40_EyeBlinkControl_BlinksEvery2To3sAndClosesAndOpensOnCall()
    {
        EyeBlinkControl eye = EyeScene(out GameObject body);
        Assert.Equal(new Vector3(2, 4, 0), eye.transform.position);
        Assert.Equal(new Vector3(2, 2, 1), eye.transform.localScale);
        Assert.Equal("body2", body.GetComponent<Image>().sprite.name);
        Assert.Equal("-", Shown(eye.gameObject));
        // Over 3.6 seconds the eye starts hidden, blinks closed through g2_0 to g2_2, opens back
        // through g2_1 and g2_0, then hides again.
        Assert.Equal("-,g2_0,g2_1,g2_2,g2_1,g2_0,-", Frames(eye.gameObject, 3.6f));

        eye.CloseEye();
        // CloseEye holds the closed frame for the whole four seconds, so no automatic blink runs
        // while the eye is closed.
        Assert.Equal("g2_2", Frames(eye.gameObject, 4));
        Assert.True(eye.isEyeClose);
        eye.OpenEye();
        // OpenEye plays the opening frames back to hidden, and normal blinking resumes within 3.1
        // seconds.
        Assert.Equal("g2_1,g2_0,-", Frames(eye.gameObject, 0.3f));
        Assert.True(Host.RunUntil(() => Shown(eye.gameObject) != "-", 3.1f));
    }

    [Fact]
    public void EyeBlinkControl_StopsItsLoopWhenDisabled()
    {
        EyeBlinkControl eye = EyeScene(out _);
        // The eye is waited on until it is mid-blink, so disabling interrupts an animation that is
        // still running.
        Assert.True(Host.RunUntil(() => Shown(eye.gameObject) == "g2_1", 3.2f));
        eye.enabled = false;
        // Once disabled, the eye is expected to end up hidden and to show nothing else for six
        // seconds.
        Assert.Equal("-", Frames(eye.gameObject, 6));
    }

    [Fact]
    public void J41_LipControl_LoopsTheLipFramesUntilStopped()
    {
        LipControl lip = null;
        Play("Lip", () =>
        {
            lip = Ui("Lip").AddComponent<LipControl>();
            lip.isScriptControl = true;
            lip.sprs0 = Sprs("lip", 3);
        });
        Host.Step();
        lip.StartAnim();
        // One lip cycle runs lip0 to lip2 and back within 0.6 seconds. The next window restarts at
        // lip0 because Frames begins a new list on each call.
        Assert.Equal("lip0,lip1,lip2,lip1,lip0", Frames(lip.gameObject, 0.6f));
        Assert.Equal("lip0,lip1,lip2", Frames(lip.gameObject, 0.3f));
        // StopAnimation is expected to leave the lip resting on lip0.
        lip.StopAnimation();
        Assert.Equal("lip0", Frames(lip.gameObject, 1));
    }

    [Fact]
    public void J42_Dialogue_TypesWordByWordSwitchesSpeakersAndShowsContinueThenNext()
    {
        SettingsManager s = null;
        Typewritter type = null;
        LipControl[] lips = null;
        GameObject popup = null;
        Play("Talk", () =>
        {
            s = Sounds();
            type = new GameObject("Dialogue").AddComponent<Typewritter>();
            type.InfoTxt = TextUi("Info").GetComponent<Text>();
            type.Dialogues = new[] { "Hello there friend", "Bye now" };
            type.continueBtn = Off("Continue");
            type.NextBtn = Off("Next");
            type.EnableSound = type.isConversation = true;
            var pop = new GameObject("Popup").AddComponent<Popupchange>();
            pop.popup = popup = Ui("Speaker");
            pop.popupSpr = new[] { Spr("boy"), Spr("girl") };
            // characterOrder {1, 0} gives the first line to popupSpr[1], the girl, and the second
            // to popupSpr[0], the boy, with their matching lips.
            pop.characterOrder = new[] { 1, 0 };
            pop.lips = lips = new[] { "boyLip", "girlLip" }.Select(n => Ui(n).AddComponent<LipControl>()).ToArray();
            foreach (LipControl lip in lips)
            {
                lip.isScriptControl = true;
                lip.sprs0 = Sprs(lip.name, 3);
            }
            pop.type = type;
            type.pop = pop;
        });
        // After 0.3 seconds the girl is showing and her lips are moving, but no word is typed yet;
        // the typing sound once0 is already playing.
        Host.Run(0.3f);
        Assert.Equal("girl", popup.GetComponent<Image>().sprite.name);
        Assert.Equal("girlLip2", Shown(lips[1].gameObject));
        Assert.Equal("", type.InfoTxt.text);
        Assert.Contains("once0", Playing(s));
        // Text grows a whole word at a time, as the checks at 0.75 and 1.25 seconds expect.
        Host.Run(0.45f);
        Assert.Equal("Hello", type.InfoTxt.text);
        Host.Run(0.5f);
        Assert.Equal("Hello there", type.InfoTxt.text);
        // At the end of the first line Continue appears, the speaker's lips settle on lip0 and the
        // sounds stop. Next stays hidden because a line remains.
        Assert.True(Host.RunUntil(() => type.continueBtn.activeSelf, 0.5f));
        Assert.Equal("Hello there friend", type.InfoTxt.text);
        Assert.Equal("girlLip0", Frames(lips[1].gameObject, 0.6f));
        Assert.Empty(Playing(s));
        Assert.False(type.NextBtn.activeSelf);

        // StartTyping moves to the next line: it hides Continue at once, plays the click sound and
        // switches the speaker sprite to the boy.
        type.StartTyping();
        Assert.False(type.continueBtn.activeSelf);
        Assert.Equal(new[] { "click" }, Playing(s));
        Assert.Equal("boy", popup.GetComponent<Image>().sprite.name);
        Assert.Equal("boyLip0,boyLip1,boyLip2", Frames(lips[0].gameObject, 0.3f));
        // After the last line Next appears instead of Continue, and the boy's lips end on boyLip0.
        Assert.True(Host.RunUntil(() => type.NextBtn.activeSelf, 1));
        Assert.Equal("Bye now", type.InfoTxt.text);
        Assert.False(type.continueBtn.activeSelf);
        Assert.Equal("boyLip0", Shown(lips[0].gameObject));
    }

    [Fact]
    public void J43_DreamControl_ShowsEachWordOnceInARandomOrderAtARandomPose()
    {
        DreamControl dream = null;
        Play("Dream", () =>
        {
            dream = new GameObject("DreamControl").AddComponent<DreamControl>();
            dream.dream = Ui("Dream");
            // A non-unit scale lets the test check that the pop-in grows back to the object's own
            // scale rather than to one.
            dream.dream.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            dream.dreamTxt = TextUi("Word", dream.dream.transform).GetComponent<Text>();
            dream.words = new[] { "cake", "pie", "tea" };
            dream.poses = new[] { Ui("Pose0", 1, 1), Ui("Pose1", -1, 2) };
            dream.poses[1].transform.rotation = Quaternion.Euler(0, 0, 30);
        });
        Host.Step();
        Assert.False(dream.dream.activeSelf);
        var words = new List<string>();
        // Each of four shows must land on one pose's position and rotation, start at zero scale,
        // reach full scale within 1.3 seconds and shrink back to zero after 1.2 more.
        for (int i = 0; i < 4; i++)
        {
            dream.ShowDream();
            Transform t = dream.dream.transform;
            words.Add(dream.dreamTxt.text);
            Assert.True(dream.dream.activeSelf);
            Assert.Contains(dream.poses, p => p.transform.position == t.position && p.transform.rotation == t.rotation);
            Assert.Equal(Vector3.zero, t.localScale);
            Host.Run(1.3f);
            Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), t.localScale);
            Host.Run(1.2f);
            Assert.Equal(Vector3.zero, t.localScale);
        }
        // The first three words must be a permutation of the list. The fourth equals the first, so
        // the same order is reused once the list runs out.
        Assert.Equal(new[] { "cake", "pie", "tea" }, words.Take(3).OrderBy(w => w));
        Assert.Equal(words[0], words[3]);
    }

    [Fact]
    public void J44_CustomButton_PulsesWhileEnabledAndClickFiresInspectorListeners()
    {
        CustomButton btn = null;
        int clicks = 0;
        Play("Button", () =>
        {
            btn = Ui("Play").AddComponent<CustomButton>();
            btn.gameObject.AddComponent<CanvasGroup>();
            UnityEventTools.AddPersistentListener(btn.OnClick, () => clicks++);
        });
        Host.Run(0.5f);
        // The expected pulse is 1 + 0.1·cos(4·unscaledTime); at 0.5 seconds that is 1 + 0.1·cos 2,
        // about 0.958.
        float pulse = 1 + (float)Math.Cos(Time.unscaledTime * 4) * 0.1f;
        Assert.Equal(pulse, btn.transform.localScale.x, 4);
        Assert.Equal(pulse, btn.transform.localScale.y, 4);
        // While the CanvasGroup is not interactable, the scale is expected to freeze at its last
        // pulse value.
        btn.GetComponent<CanvasGroup>().interactable = false;
        Host.Run(0.3f);
        Assert.Equal(pulse, btn.transform.localScale.x, 4);

        // A click is expected to invoke the persistent listener exactly once.
        Host.Click(btn.gameObject);
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void CustomButton_FiresNothingWithoutInspectorListeners()
    {
        CustomButton btn = null;
        int clicks = 0;
        Play("Button", () => btn = Ui("Play").AddComponent<CustomButton>());
        // This listener is added at runtime, not as a persistent one, and the test expects the
        // click not to reach it.
        btn.OnClick.AddListener(() => clicks++);
        Host.Step();
        Host.Click(btn.gameObject);
        Assert.Equal(0, clicks);
    }

    [Fact]
    public void J45_PulsateAndFloating_PulseUntilStoppedAndFloatAlongASine()
    {
        Pulsate pulse = null;
        Floating up = null, side = null;
        Play("Float", () =>
        {
            pulse = Ui("Star").AddComponent<Pulsate>();
            up = Ui("Balloon", 2, 3).AddComponent<Floating>();
            side = Ui("Cloud", -2, 1).AddComponent<Floating>();
            side.Vertical = false;
            side.Horizontal = true;
        });
        Host.Run(0.7f);
        float t = Time.time;
        Assert.Equal(1 + Mathf.Cos(t * 4) * 0.1f, pulse.transform.localScale.x, 4);
        Assert.Equal(new Vector3(2, 3 + 0.5f * Mathf.Sin(2 * t), 0), up.transform.position);
        Assert.Equal(new Vector3(-2 + 0.5f * Mathf.Sin(2 * t), 1, 0), side.transform.position);

        pulse.StopPulsate();
        Host.Run(0.5f);
        Assert.Equal(Vector3.one, pulse.transform.localScale);
    }

    [Fact]
    public void J46_SwipeControl_GivesEachSwipeToTheEnabledWiredEvent()
    {
        var got = new List<string>();
        Play("Swipe", () =>
        {
            MainCamera();
            var swipe = new GameObject("Swipe").AddComponent<SwipeControl>();
            // Down stays off while SwipeDown is wired; Left is on, but SwipeLeft gets only a
            // runtime listener.
            swipe.Up = swipe.Right = swipe.Left = true;
            UnityEventTools.AddPersistentListener(swipe.SwipeUp, () => got.Add("up"));
            UnityEventTools.AddPersistentListener(swipe.SwipeDown, () => got.Add("down"));
            UnityEventTools.AddPersistentListener(swipe.SwipeRight, () => got.Add("right"));
            swipe.SwipeLeft.AddListener(() => got.Add("left"));
        });
        // Each swipe is a press at the origin, a drag to (x, y) and a release, with one step after
        // each.
        void Swipe(float x, float y)
        {
            PointerAt(Vector3.zero, true);
            Host.Step();
            PointerAt(new Vector3(x, y, 0), true);
            Host.Step();
            PointerAt(new Vector3(x, y, 0), false);
            Host.Step();
        }
        // (3, 1) is mostly horizontal and rightward, giving "right"; (-1, 3) is mostly vertical
        // and upward, giving "up".
        Swipe(3, 1);
        Assert.Equal(new[] { "right" }, got);
        Swipe(-1, 3);
        Assert.Equal(new[] { "right", "up" }, got);
        // Left reaches only a runtime listener and Down is disabled, so neither adds anything. An
        // equal diagonal (2, 2) is expected to produce no event either.
        Swipe(-3, -1);
        Swipe(1, -3);
        Swipe(2, 2);
        Assert.Equal(new[] { "right", "up" }, got);
    }
}
