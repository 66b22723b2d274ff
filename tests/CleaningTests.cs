/*
 * Each test checks one cleaning or scratching component by building its scene objects inside the
 * Play setup, with persistent listeners that count completion events. It then steps or runs the
 * host and feeds pointer paths through Drag, which takes a begin callback, a per-frame drag
 * callback, an end callback and the points. After each drag it asserts on which objects are
 * active, the progress bar's x scale, the sounds playing and how often completion fired. The
 * static helpers build the shared pieces: faded spots, labels, hidden objects and the two-blob
 * paste group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary> Cleaning and scratching: J17 to J22. </summary>
public class CleaningTests : GameTest
{
    /// <summary>
    /// Points always lie on z = 0, the plane the tests place and drag everything in.
    /// </summary>
    static Vector3 P(float x, float y) => new Vector3(x, y, 0);

    /// <summary>
    /// A path that holds the pointer on one point for the given number of frames, so each frame
    /// counts as one more rub at the same place.
    /// </summary>
    static Vector3[] At(Vector3 p, int frames) => Enumerable.Repeat(p, frames).ToArray();

    /// <summary> A dirt spot, layer or paste: an image with a CanvasGroup at the given alpha. </summary>
    static GameObject Spot(string name, float x, float y, float alpha = 1, Transform parent = null)
    {
        GameObject go = Ui(name, x, y, parent);
        // Alpha 0 gives a layer that rubbing is expected to build up (spray, paint fill) and alpha
        // 1 one it is expected to fade (floor water, blood, dirt).
        go.AddComponent<CanvasGroup>().alpha = alpha;
        return go;
    }

    /// <summary>
    /// Progress is read from the bar's local x scale; after four of five 0.2 spray rubs it is 0.8.
    /// </summary>
    static float BarX(GameObject bar) => bar.transform.localScale.x;

    /// <summary>
    /// A bare object with only a RectTransform and a Text, enough for code that writes a counter or
    /// a word into it.
    /// </summary>
    static Text Label(string name) => new GameObject(name, typeof(RectTransform), typeof(Text)).GetComponent<Text>();

    static GameObject Hidden(string name)
    {
        GameObject go = Ui(name);
        // Starts inactive so a test can assert that the code under test switched it on.
        go.SetActive(false);
        return go;
    }

    /// <summary> Two paste blobs of alpha 1 under a group at (2, 0). </summary>
    static GameObject[] Pastes(out GameObject group)
    {
        group = Ui("pastes", 2, 0);
        // The blobs sit at x 2 and 2.2, so the finger paths at x 2.1 lie between both of them.
        return new[] { Spot("p0", 2, 0, 1, group.transform), Spot("p1", 2.2f, 0, 1, group.transform) };
    }

    /// <summary>
    /// In this test the separator "2","1" assigns the first two drag items to hit 0 and the third
    /// to hit 1. cleaningOrder "13" then uses tool 1 and afterwards tool 3.
    /// </summary>
    [Fact]
    public void J17_CleaningManager_ItemsToTheirGroupThenToolsInOrderUntilDone()
    {
        // Declared outside the setup lambda so the lambda can fill them and the asserts below can
        // read them.
        CleaningManager m = null;
        GameObject[] items = null, ends = null, tools = null;
        GameObject bar = null, loader = null;
        Text count = null;
        SettingsManager s = null;
        int dragged = 0, cleaned = 0;
        Play("Cleaning", () =>
        {
            MainCamera(); s = Sounds();
            // Four clips named particle0 to particle3; the later check that particle3 plays while
            // tool 3 rubs expects the clip index to follow the tool index.
            s.particleClips = Enumerable.Range(0, 4).Select(i => AudioClip.Create("particle" + i, 22050, 1, 44100, false)).ToArray();
            m = new GameObject("Manager").AddComponent<CleaningManager>();
            // With self start off, nothing is interactable until InitGame is called by hand.
            m.isSelfStart = false;
            items = m.DragObjects = new[] { Ui("a", -3, 2), Ui("b", -3, 0), Ui("c", -3, -2) };
            m.dragItemsSeperator = new[] { "2", "1" };
            m.DragHit = new[] { Ui("hit0", 3, 2), Ui("hit1", 3, -2) };
            ends = m.DragEndObjs = new[] { Ui("end0"), Ui("end1"), Ui("end2") };
            m.popup = Ui("popup"); m.handArrow = Hidden("hand"); count = m.dragCountText = Label("count");
            m.StarParticle = new GameObject("star").AddComponent<ParticleSystem>();
            m.cleanObjPanel = Ui("panel");
            tools = m.CleanObjects = new[] { Ui("t0"), Ui("t1", 0, -3), Ui("t2"), Ui("mop", 0, -1) };
            m.CleanHit = new GameObject[4];
            var p = new GameObject("clean").AddComponent<ParticleSystem>();
            // One particle system shared by all four tools, since the test only needs some system
            // to play.
            m.CleanParticle = new[] { p, p, p, p };
            m.sprayWater = new[] { Spot("spray", -2, 3, 0) };
            m.floorWater = new[] { Spot("floor0", 1, 1), Spot("floor1", 2, 1) };
            loader = m.loader = Ui("loader"); bar = m.bar = Ui("bar"); m.cleaningOrder = "13";
            m.secondStick = Ui("sec"); m.MinuteStick = Ui("min"); m.HourStick = Ui("hour");
            UnityEventTools.AddPersistentListener(m.onCompleteDragItem, () => dragged++);
            UnityEventTools.AddPersistentListener(m.onCompleteCleaning, () => cleaned++);
        });
        // The clock is read before and after Step, so a second that ticks over during Step still
        // matches one of the two expected readings.
        DateTime before = DateTime.Now;
        Host.Step();
        DateTime after = DateTime.Now;
        // Hands turn clockwise as negative z, 6 degrees a second or minute and 30 an hour. For
        // example 15:15:20 gives second 360 - 120 = 240, minute 360 - 90 = 270 and hour (720 -
        // 450) % 360 = 270. The 720 keeps hours up to 23 (690 degrees) from going negative.
        Func<DateTime, string> hands = t => $"{(360 - t.Second * 6) % 360} {(360 - t.Minute * 6) % 360} {(720 - t.Hour * 30) % 360}";
        // Rounding before the modulo turns an angle such as 359.9999 into 360 and then 0, matching
        // the 0 the expected strings give.
        Func<GameObject, int> z = o => (int)Math.Round(o.transform.eulerAngles.z) % 360;
        Assert.Contains($"{z(m.secondStick)} {z(m.MinuteStick)} {z(m.HourStick)}", new[] { hands(before), hands(after) });

        Assert.False(items[0].GetComponent<CanvasGroup>().interactable);
        m.InitGame();
        Assert.True(items[0].GetComponent<CanvasGroup>().interactable && m.handArrow.activeSelf);
        // Drags an item from where it stands to a target point through the manager's begin, drag
        // and end handlers.
        Action<GameObject, Vector3> drop = (it, to) => Drag(() => m.beginDragItems(it), m.onDragItems, m.EndDragItems, it.transform.position, to);
        // Item a belongs to hit 0, so a drop on hit 1 is refused and the item goes back to (-3, 2)
        // still active.
        drop(items[0], P(3, -2));
        Assert.True(items[0].activeSelf);
        Assert.Equal(P(-3, 2), items[0].transform.position);
        drop(items[0], P(3, 2));
        drop(items[2], P(3, -2));
        Assert.Equal("2/3", count.text);
        // Each accepted item shows the end object with its own index: a and c are placed, b is not
        // yet.
        Assert.Equal(new[] { true, false, true }, ends.Select(e => e.activeSelf));
        Assert.Contains("reveal", Playing(s));
        // The third placed item completes the drag stage, which fires onCompleteDragItem once and
        // shows the first cleaning tool.
        drop(items[1], P(3, 2));
        Assert.Equal(1, dragged);
        Assert.True(tools[1].activeSelf);

        // Tool 1 builds the spray up 0.2 a rub; tool 3 fades both floor patches 0.005 a rub.
        Drag(() => m.BeginClean(tools[1]), m.onDrag, m.EndClean, At(P(-2, 3), 4));
        // Four rubs at 0.2 each give 0.8, and tool 3 stays hidden until the spray is full.
        Assert.Equal(0.8f, BarX(bar), 3);
        Assert.True(tools[1].activeSelf && !tools[3].activeSelf);
        // One more rub completes the spray: tool 1 and the loader hide and tool 3 appears.
        Drag(() => m.BeginClean(tools[1]), m.onDrag, m.EndClean, P(-2, 3));
        Assert.False(tools[1].activeSelf || loader.activeSelf);
        Assert.True(tools[3].activeSelf);
        // The bar restarts for tool 3, and 195 rubs at 0.005 give 0.975, which is not yet done.
        Drag(() => m.BeginClean(tools[3]), () => { m.onDrag(); Assert.Contains("particle3", Playing(s)); }, m.EndClean, At(P(1.5f, 1), 195));
        Assert.Equal(0.975f, BarX(bar), 3);
        Assert.True(tools[3].activeSelf);
        Assert.Equal(0, cleaned);
        // Two more rubs finish the floor, hide tool 3 and fire onCompleteCleaning exactly once.
        Drag(() => m.BeginClean(tools[3]), m.onDrag, m.EndClean, At(P(1.5f, 1), 2));
        Assert.False(tools[3].activeSelf);
        Assert.Equal(1, cleaned);
    }

    [Fact]
    public void J18_CleanControl_ToolThenShampooThenFingerEndTheLevelOnce()
    {
        CleanControl c = null;
        GameObject[] tools = null, pastes = null;
        SettingsManager s = null;
        int done = 0;
        Play("CleanControl", () =>
        {
            MainCamera(); s = Sounds();
            c = new GameObject("Clean").AddComponent<CleanControl>();
            // Default start begins the level on the first Step, and cleaningOrder "123" shows tool
            // 1 first.
            c.isDefaultStart = true; c.cleaningOrder = "123";
            tools = c.cleanObjs = new[] { Ui("0"), Ui("1", 0, -3), Ui("2", -3, -3), Ui("3") };
            c.soundIds = new[] { 0, 1, 1 };
            // These arrays are indexed by tool; tool 1 fades by 0.5, so two frames over the dust
            // at the origin clear it and bring up tool 2.
            c.hitValues = new[] { 0, 1f, 0, 0 };
            c.fadeValues = new[] { 0, 0.5f, 0, 0 };
            c.isParticleOnTypes = new bool[4]; c.cleanParticles = new ParticleSystem[4];
            c.dustMinus1 = new[] { Spot("dust", 0, 0) };
            pastes = Pastes(out c.shamppastParent);
            // The pastes start at zero scale, and the shampoo drop is expected to grow them; the
            // second reaches full scale within 1.6 s.
            foreach (GameObject p in pastes) p.transform.localScale = Vector3.zero;
            c.animShamp = Ui("anim"); c.runObj = Ui("finger"); c.hand = Ui("hand"); c.loader = Ui("loader");
            c.bar = Ui("bar"); c.panel = Ui("panel"); c.nextBtn = Hidden("next"); c.moreBtn = Hidden("more");
            UnityEventTools.AddPersistentListener(c.OnComplete, c.LevelFinished);
            // Two listeners on one event: the counter shows that LevelFinished and completion run
            // only once even though several paths could finish the level.
            UnityEventTools.AddPersistentListener(c.OnComplete, () => done++);
        });
        Host.Step();
        Assert.Equal(new[] { false, true, false, false }, tools.Select(t => t.activeSelf));
        bool loading = false;
        // Sampled on every frame because the loader is expected to be visible only while the
        // rubbing goes on.
        Drag(() => c.BeginDrag(tools[1]), () => { loading |= c.loader.activeSelf; c.onDrag(); }, c.EndDrag, At(P(0, 0), 2));
        Assert.True(loading);
        Assert.Equal(new[] { false, false, true, false }, tools.Select(t => t.activeSelf));

        // The shampoo goes from tool 2's place at (-3, -3) onto the paste group near (1, 0).
        Drag(() => c.BeginDragShamp(tools[2]), c.onDragShamp, c.EndDragShamp, P(-3, -3), P(1, 0));
        Assert.False(tools[2].activeSelf);
        Assert.Contains("drop", Playing(s));
        Host.Run(1.6f);
        Assert.Equal(Vector3.one, pastes[1].transform.localScale);
        Assert.True(tools[3].activeSelf);

        // The finger needs no begin call; 99 frames between the blobs end the level.
        Drag(() => { }, c.onDragFinger, c.EndDrag, At(P(2.1f, 0), 99));
        Assert.Equal(1, done);
        Assert.False(tools[2].activeSelf);
        Assert.True(c.nextBtn.activeSelf && c.moreBtn.activeSelf);
        Assert.Contains("finish", Playing(s));
    }

    [Fact]
    public void J19_CleanToolControl_PopupButtonStartsItRubbingShutsEyesThenItSlidesOut()
    {
        CleanToolControl t = null;
        GameObject holder = null;
        EyeBlinkControl eye = null;
        int done = 0;
        Play("CleanTool", () =>
        {
            MainCamera(); Sounds();
            holder = new GameObject("holder");
            t = Ui("sponge", 0, -3, holder.transform).AddComponent<CleanToolControl>();
            Ui("bg", 0, 0, holder.transform);
            // Each flag switches on one stage checked below: the opening slide, hiding and sliding
            // out at the end, and vibration while rubbing.
            t.defaultStart = t.isFirstMove = t.isLastHide = t.isLastMove = t.isVibrate = true;
            t.startPos = Ui("start", 0, -8); t.myPopup = Hidden("popup");
            t.dragParent = new GameObject("dragLayer").transform;
            t.dust = new[] { Spot("dust", 1, 0) };
            t.hitValue = 1; t.fadeValue = 0.5f;
            t.hand = Hidden("hand"); t.loader = Ui("loader"); t.bar = Ui("bar");
            eye = Ui("eye").AddComponent<EyeBlinkControl>();
            eye.sprs0 = new[] { Spr("eye0"), Spr("eye1"), Spr("eye2") };
            t.eyes = new[] { eye };
            UnityEventTools.AddPersistentListener(t.OnComplete, () => done++);
        });
        // After the opening slide the popup is shown, but the hand hint waits for ShowTool.
        Host.Run(1.1f);
        Assert.True(t.myPopup.activeSelf);
        Assert.False(t.hand.activeSelf);
        t.ShowTool();
        Assert.True(t.hand.activeSelf);

        bool shut = false, vibrating = false;
        // Eye and vibration state are sampled mid-drag because both are expected to reset when the
        // drag ends.
        Drag(t.BeginDrag, () =>
        {
            t.onDrag();
            shut = eye.isEyeClose && eye.GetComponent<Image>().enabled && eye.GetComponent<Image>().sprite.name == "eye2";
            vibrating = Vibration.IsVibrating;
        }, t.EndDrag, P(1, 0));
        Assert.True(shut && vibrating);
        Assert.False(eye.isEyeClose || Vibration.IsVibrating);
        // On release the tool returns under its holder at sibling index 0 and at its place (0,
        // -3), and one rub at fade 0.5 leaves the bar at 0.5.
        Assert.Same(holder.transform, t.transform.parent);
        Assert.Equal(0, t.transform.GetSiblingIndex());
        Assert.Equal(P(0, -3), t.transform.position);
        Assert.Equal(0.5f, BarX(t.bar));
        Host.Run(0.2f);
        // The eye image turns off within 0.2 s of the blink.
        Assert.False(eye.GetComponent<Image>().enabled);

        // The second rub clears the dust, but OnComplete waits for the slide to startPos (0, -8)
        // some 1.1 s later.
        Drag(t.BeginDrag, t.onDrag, t.EndDrag, P(1, 0));
        Assert.False(t.loader.activeSelf);
        Assert.Equal(0, done);
        Host.Run(1.1f);
        Assert.Equal(1, done);
        Assert.Equal(P(0, -8), t.transform.position);
    }

    [Fact]
    public void CleanToolControl_RigModeDropsEachRubbedSpotAndHidesItASecondLater()
    {
        CleanToolControl t = null;
        GameObject[] spots = null;
        int done = 0;
        Play("Rig", () =>
        {
            MainCamera(); Sounds();
            t = Ui("brush", 0, -3).AddComponent<CleanToolControl>();
            t.defaultStart = t.isRigBodyMode = true;
            t.hitValue = 1; t.fadeValue = 0.5f;
            spots = t.dust = new[] { Spot("a", -2, 0), Spot("b", 2, 0) };
            // The spots start frozen; rubbing a spot is expected to switch its simulation on so it
            // falls.
            foreach (GameObject spot in spots) spot.AddComponent<Rigidbody2D>().simulated = false;
            t.hand = Ui("hand"); t.loader = Ui("loader"); t.bar = Ui("bar");
            UnityEventTools.AddPersistentListener(t.OnComplete, () => done++);
        });
        Host.Step();
        Drag(t.BeginDrag, t.onDrag, t.EndDrag, At(P(-2, 0), 3));
        // Three frames over spot a drop only a, and one of two spots gives 0.5 on the bar.
        Assert.Equal(new[] { true, false }, spots.Select(sp => sp.GetComponent<Rigidbody2D>().simulated));
        Assert.Equal(0.5f, BarX(t.bar));
        Host.Run(0.5f);
        // Half a second later spot a is still active and has fallen below y -0.5; a second after
        // the rub it is hidden.
        Assert.True(spots[0].activeSelf && spots[0].transform.position.y < -0.5f);
        Host.Run(0.5f);
        Assert.False(spots[0].activeSelf);
        Drag(t.BeginDrag, t.onDrag, t.EndDrag, At(P(2, 0), 3));
        Assert.Equal(1, done);
    }

    [Fact]
    public void CleanToolControl_ShampooThenFingerCompletesOnce()
    {
        CleanToolControl t = null;
        GameObject[] bloods = null;
        int done = 0;
        Play("Shampoo", () =>
        {
            MainCamera(); Sounds();
            t = Ui("bottle", -3, -3).AddComponent<CleanToolControl>();
            // cleanId 1 selects the shampoo and finger path; the finger fades by 0.02 a frame.
            t.defaultStart = t.isVibrate = true; t.cleanId = 1; t.hitValue = 2; t.fadeValue = 0.02f;
            Pastes(out t.shamppastParent);
            t.bloodParent = Ui("bloods", 2, 0);
            bloods = new[] { Spot("b0", 2, 0, 1, t.bloodParent.transform), Spot("b1", 2.2f, 0, 1, t.bloodParent.transform) };
            t.animShamp = Ui("anim"); t.runObj = Ui("finger"); t.arrow = Hidden("arrow");
            t.hand = Ui("hand"); t.loader = Ui("loader"); t.bar = Ui("bar");
            UnityEventTools.AddPersistentListener(t.OnComplete, () => done++);
        });
        Host.Step();
        Drag(() => t.BeginDragShamp(t.gameObject), t.onDragShamp, t.EndDragShamp, P(-3, -3), P(1.5f, 0));
        // The 2.2 s wait lets the shampoo play out until the arrow points to the finger step.
        Host.Run(2.2f);
        Assert.True(t.arrow.activeSelf);
        Assert.Equal(0, done);
        // Vibration is checked mid-drag; 50 frames at 0.02 take the blood to just about zero, and
        // completion fires once.
        Drag(t.BeginDragfinger, () => { t.onDragFinger(); Assert.True(Vibration.IsVibrating); }, t.EndDragFinger, At(P(2.1f, 0), 50));
        Assert.Equal(1, done);
        Assert.True(bloods.All(b => b.GetComponent<CanvasGroup>().alpha < 0.02f));
        Assert.False(Vibration.IsVibrating);
    }

    [Fact]
    public void J20_CleanToolSetup_SpotParticlesEndSpriteThenTheHolderSlidesOut()
    {
        CleanToolSetup t = null;
        GameObject holder = null, layer = null;
        ParticleSystem[] ps = null;
        int done = 0;
        Play("CleanSetup", () =>
        {
            MainCamera(); Sounds();
            holder = Ui("holder", 0, -3);
            layer = Ui("dragLayer");
            t = Ui("sponge", 0, -3, holder.transform).AddComponent<CleanToolSetup>();
            t.defaultStart = t.isFirstMove = t.isLastHide = t.isLastMove = true;
            t.startPos = Ui("start", 0, -8); t.myPopup = Hidden("popup"); t.dragParent = layer.transform;
            t.dust = new[] { Spot("a", -1, 0), Spot("b", 1, 0) };
            t.hitValue = 1; t.fadeValue = 0.5f;
            // One particle system per dust spot: rubbing a spot plays only its own system and
            // moves it onto the spot.
            ps = t.dustParticles = new[] { new GameObject("pa").AddComponent<ParticleSystem>(), new GameObject("pb").AddComponent<ParticleSystem>() };
            t.endSpr = Spr("shiny");
            t.hand = Ui("hand"); t.loader = Ui("loader"); t.bar = Ui("bar");
            UnityEventTools.AddPersistentListener(t.OnComplete, () => done++);
        });
        Host.Run(1.1f);
        Assert.True(t.myPopup.activeSelf);
        t.ShowTool();
        Drag(t.BeginDrag, t.onDrag, t.EndDrag, At(P(-1, 0), 2));
        Assert.True(ps[0].isPlaying && !ps[1].isPlaying);
        Assert.Equal(P(-1, 0), ps[0].transform.position);
        Assert.Same(holder.transform, t.transform.parent);
        Drag(t.BeginDrag, t.onDrag, t.EndDrag, At(P(1, 0), 2));
        Assert.True(ps[1].isPlaying);
        // After the last spot the tool's image changes to endSpr.
        Assert.Equal("shiny", t.GetComponent<Image>().sprite.name);
        Host.Run(1.1f);
        Assert.Equal(1, done);
        // The slide-out moves the holder to startPos while the drag layer stays at the origin.
        Assert.Equal(P(0, -8), holder.transform.position);
        Assert.Equal(Vector3.zero, layer.transform.position);
    }

    [Fact]
    public void CleanToolSetup_FingerWithoutBloodLayerCleansThePasteOnce()
    {
        CleanToolSetup t = null;
        int done = 0;
        Play("SetupShampoo", () =>
        {
            MainCamera(); Sounds();
            t = Ui("bottle", -3, -3).AddComponent<CleanToolSetup>();
            // No blood parent is set, so the finger step has only the paste to clean; maxScale 1
            // caps the paste's growth.
            t.defaultStart = true; t.cleanId = 1; t.hitValue = 2; t.fadeValue = 0.02f; t.maxScale = 1;
            Pastes(out t.shamppastParent);
            t.animShamp = Ui("anim"); t.runObj = Ui("finger"); t.arrow = Hidden("arrow");
            t.hand = Ui("hand"); t.loader = Ui("loader"); t.bar = Ui("bar");
            UnityEventTools.AddPersistentListener(t.OnComplete, () => done++);
        });
        Host.Step();
        Drag(() => t.BeginDragShamp(t.gameObject), t.onDragShamp, t.EndDragShamp, P(-3, -3), P(2, 0.5f));
        Host.Run(2.2f);
        Assert.True(t.arrow.activeSelf);
        Drag(t.BeginDragfinger, t.onDragFinger, t.EndDragFinger, At(P(2.1f, 0), 50));
        Assert.Equal(1, done);
    }

    [Fact]
    public void J21_DragLimitControl_RubsInsideTheBoxThenTheNextRoundFills()
    {
        DragLimitControl d = null;
        GameObject[] fill = null;
        GameObject next = null;
        int fills = 0;
        Play("DragLimit", () =>
        {
            MainCamera(); Sounds();
            d = Ui("tool", 0, -1).AddComponent<DragLimitControl>();
            d.defaultStart = true;
            // The box runs from -3 to 3 on x and from -2 to 2 on y.
            d.leftL = -3; d.rightL = 3; d.downL = -2; d.upL = 2;
            d.hitValue = 1; d.fadeValue = 0.02f;
            d.dust = new[] { Spot("dirt", -1, 0) };
            // The paint patches start at alpha 0 and are filled in the second round; activities[0]
            // fires after the dirt and activities[1] after the fill.
            fill = d.dustGroup = new[] { Spot("paint0", 1, 1, 0), Spot("paint1", 1.2f, 1, 0) };
            d.hand = Ui("hand"); d.loader = Ui("loader"); d.bar = Ui("bar");
            next = Hidden("next");
            d.activities = new[] { new UnityEvent(), new UnityEvent() };
            UnityEventTools.AddPersistentListener(d.activities[0], () => next.SetActive(true));
            UnityEventTools.AddPersistentListener(d.activities[1], () => fills++);
        });
        Host.Step();
        var xs = new List<float>();
        // The path first jumps to (6, 0), outside the box, where the test expects the tool to stop
        // at x 2.9. Then 50 frames on the dirt clear it.
        Drag(() => d.BeginDragObj(d.gameObject), () => { d.DragObj(); xs.Add(d.transform.position.x); }, d.EndDragObj, At(P(-1, 0), 50).Prepend(P(6, 0)).ToArray());
        Assert.Equal(2.9f, xs[0], 4);
        Assert.True(next.activeSelf);

        d.StartTool();
        Host.Run(0.5f);
        // Half a second after StartTool the hand hint is expected within 0.05 of (0, 0.5).
        Assert.True(Vector2.Distance(new Vector2(0, 0.5f), d.hand.transform.position) < 0.05f);
        Drag(() => d.BeginDragObj(d.gameObject), d.DragObj, d.EndDragObj, At(P(1.1f, 1), 50));
        Assert.Equal(1, fills);
        // 50 frames at 0.02 bring both patches near alpha 1.
        Assert.True(fill.All(f => f.GetComponent<CanvasGroup>().alpha > 0.97f));
    }

    [Fact]
    public void J22_MyStratchControl_OneWidePassFillsTheBarAndTheNextScratchEndsIt()
    {
        MyStratchControl m = null;
        ScratchCardManager card = null;
        GameObject holder = null;
        DreamControl dream = null;
        SettingsManager s = null;
        int done = 0;
        Play("Scratch", () =>
        {
            MainCamera(); s = Sounds();
            holder = new GameObject("holder");
            m = Ui("coin", -3, -3, holder.transform).AddComponent<MyStratchControl>();
            m.isDefaultStart = m.isLastHide = m.isLastMove = true;
            // The extra 0.1 is added on top of the card's erased share when the bar is set.
            m.stratchExtraVal = 0.1f; m.startPos = Ui("start", -3, -8);
            m.dragParent = new GameObject("dragLayer").transform;
            card = new GameObject("Card").AddComponent<ScratchCardManager>();
            card.ImageCard = Ui("image");
            // A 200 by 200 card with a brush radius of 1.3, so the last point at the origin can
            // erase the rest of the card.
            card.ImageCard.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
            card.BrushRadius = 1.3f;
            m.CardManager = card;
            m.EraseProgress = card.gameObject.AddComponent<EraseProgress>();
            m.EraseProgress.Card = card;
            m.hand = Ui("hand"); m.loader = Ui("loader"); m.bar = Ui("bar"); m.endSpr = Spr("gold");
            dream = m.dreamCtrl = new GameObject("Dream").AddComponent<DreamControl>();
            dream.dream = Ui("bubble");
            dream.dreamTxt = Label("word");
            dream.words = new[] { "Wow" };
            UnityEventTools.AddPersistentListener(m.OnComplete, () => done++);
        });
        Host.Step();
        // The last point erases the rest of the card at once; holding it there must end the card.
        Vector3[] path = new[] { P(-2, 0), P(-1.5f, 0), P(-1, 0) }.Concat(At(P(0, 0), 3)).ToArray();
        bool fullBeforeEnd = false;
        int calls = 0;
        Drag(m.BeginDrag, () =>
        {
            m.onDrag();
            // On the third call the bar is expected to equal the erased share plus the 0.1 extra.
            if (calls++ == 2) Assert.Equal(card.ErasedShare + 0.1f, BarX(m.bar), 4);
            // This records that the bar went past 1 while the card was still shown, that is,
            // before the card was ended.
            fullBeforeEnd |= BarX(m.bar) > 1 && card.ImageCard.activeSelf;
        }, m.EndDrag, path);
        Assert.True(fullBeforeEnd);
        // After the drag the card and loader are hidden, the dream bubble shows its single word,
        // the reveal sound plays and the coin takes endSpr.
        Assert.False(card.ImageCard.activeSelf || m.loader.activeSelf);
        Assert.True(dream.dream.activeSelf);
        Assert.Equal("Wow", dream.dreamTxt.text);
        Assert.Contains("reveal", Playing(s));
        Assert.Equal("gold", m.GetComponent<Image>().sprite.name);
        Assert.Same(holder.transform, m.transform.parent);
        // Completion fires once after the slide-out, and the coin is then hidden.
        Host.Run(1.1f);
        Assert.Equal(1, done);
        Assert.False(m.gameObject.activeSelf);
    }
}
