/*
 * Tests the drag tool, group drag, drag-and-drop, tool-carried drag, bin cleanup, stove and mixer
 * components. Each test builds a component's scene objects in code inside Play, wires its events
 * as persistent listeners and runs frames with Host.Run or Host.Step. It then drives drags by
 * handing Drag the component's begin, move and end handlers plus a path of points. Asserts check
 * visibility, positions, counter text, particles and the sounds playing. The completed field is
 * the only state the tests share with wired events, which increment it so a test can count how
 * often completion fired.
 */
using System;
using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary> Drag tools, drag and drop, cooking: J28 to J34. </summary>
public class DragDropTests : GameTest
{
    /// <summary>
    /// Counts completion callbacks raised through wired events. xUnit creates a new class instance
    /// for each test, so the count starts at zero every time.
    /// </summary>
    int completed;

    /// <summary>
    /// Every position asserted here is built with this helper, so all comparisons use z = 0.
    /// </summary>
    static Vector3 P(float x, float y) => new Vector3(x, y, 0);

    /// <summary>
    /// Returns the same object after deactivating it, so it can be hidden inline in an assignment.
    /// Used for objects the component under test is expected to show later.
    /// </summary>
    static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Relies on the object from Ui carrying an Image. Naming the sprite after the item lets later
    /// asserts read, through SprOf, which item ended up in a slot.
    /// </summary>
    static GameObject Item(string name, float x, float y, Transform parent = null)
    {
        GameObject go = Ui(name, x, y, parent);
        go.GetComponent<Image>().sprite = Spr(name);
        return go;
    }

    static ParticleSystem Particle() => new GameObject("Particle").AddComponent<ParticleSystem>();
    static Text Txt() => new GameObject("Count").AddComponent<Text>();
    /// <summary>
    /// Reads the name of the sprite on the Image, which is how tests tell which item a slot now
    /// shows.
    /// </summary>
    static string SprOf(GameObject go) => go.GetComponent<Image>().sprite.name;
    /// <summary>
    /// Reads the alpha held on the Image's CanvasRenderer rather than the Image color. The cooking
    /// tests sample it halfway through a timed change.
    /// </summary>
    static float Alpha(GameObject go) => go.GetComponent<Image>().canvasRenderer.GetAlpha();
    /// <summary>
    /// The object must carry a CanvasGroup; GetComponent returns null otherwise and the property
    /// access throws.
    /// </summary>
    static bool Interactable(GameObject go) => go.GetComponent<CanvasGroup>().interactable;
    /// <summary>
    /// The tests compare the result with exact arrays, so both the set of sounds playing and their
    /// order matter.
    /// </summary>
    static string[] Sounding() => Playing(SettingsManager.Instance);
    /// <summary>
    /// Adds a persistent listener, the kind set in the Inspector. The OnCompleteDrag test shows the
    /// component behaves differently for listeners added at run time with AddListener.
    /// </summary>
    static void Wire(UnityEvent e, UnityAction call) => UnityEventTools.AddPersistentListener(e, call);

    /// <summary>
    /// Builds a DragToolManager scene: a tray holding the spoon slides between two poses, two items
    /// wait to be picked, the bowl is the drop point and two hidden end slots sit at the bowl. The
    /// individual argument selects the per-slot end hit mode. OnComplete is wired to
    /// LevelFinished1, so finishing the last item shows the next and more buttons.
    /// </summary>
    static DragToolManager ToolManager(bool individual)
    {
        MainCamera();
        Sounds();
        var m = new GameObject("DragToolManager").AddComponent<DragToolManager>();
        m.hand = Ui("Hand");
        m.nextBtn = Off(Ui("Next"));
        m.moreBtn = Off(Ui("More"));
        m.moveObj = Ui("Tray");
        // The tray's two poses are out at y = -8 and in at the origin.
        m.movePoses = new[] { Ui("TrayOut", 0, -8), Ui("TrayIn") };
        // The spoon is a child of the tray so the tray's slide carries it, and SpoonHit is a
        // hidden child of the spoon.
        m.toolObj = Ui("Spoon", -6, -3, m.moveObj.transform);
        m.toolHitObj = Off(Ui("SpoonHit", -6, -3, m.toolObj.transform));
        m.dropPos = Ui("Bowl", 5, 0);
        m.items = new[] { Item("Egg", -2, 2), Item("Milk", 0, 2) };
        // The two end slots are stacked at the bowl, the second 0.6 higher; they are filled in the
        // order the items are delivered.
        m.endItems = new[] { Off(Ui("End0", 5, 0)), Off(Ui("End1", 5, 0.6f)) };
        m.rewP = Particle();
        m.countTxt = Txt();
        m.isDefaultStart = m.isFirstMove = true;
        m.isIndividualEndHitMode = individual;
        m.pickHitValue = 0.5f;
        m.dropHitHitValue = 1;
        Wire(m.OnComplete, m.LevelFinished1);
        return m;
    }

    static void ToolDrag(DragToolManager m, params Vector3[] points) => Drag(m.ToolBeginDrag, m.ToolDrag, m.ToolEndDrag, points);

    [Fact]
    public void J28_DragToolManager_ToolPicksUpItemsAndDropsThemAtTheBowl()
    {
        DragToolManager m = null;
        Play("Kitchen", () => m = ToolManager(false));
        // The start sequence needs time: after 1.1 seconds the counter reads 0/2 and drags are
        // accepted.
        Host.Run(1.1f);
        Assert.Equal("0/2", m.countTxt.text);

        // Grab at the spoon (-6,-3), pass over the egg at (-2,2) and release at the bowl (5,0).
        // The egg hides, its sprite shows on the first end slot, the counter moves to 1/2 and the
        // tool returns to its start.
        ToolDrag(m, P(-6, -3), P(-2, 2), P(5, 0));
        Assert.False(m.items[0].activeSelf);
        Assert.Equal("Egg", SprOf(m.endItems[0]));
        Assert.True(m.rewP.isPlaying);
        // Exactly two sounds play, drop then reveal.
        Assert.Equal(new[] { "drop", "reveal" }, Sounding());
        Assert.Equal("1/2", m.countTxt.text);
        Assert.Equal(P(-6, -3), m.toolObj.transform.position);

        // A miss with the milk carried sends the tool back to where the milk lay.
        ToolDrag(m, P(-6, -3), P(0, 2), P(0, -4));
        // Because the tool now rests where the milk lies, the next drag starts at (0,2) and goes
        // straight to the bowl without passing over the milk again.
        Assert.Equal(P(0, 2), m.toolObj.transform.position);
        ToolDrag(m, P(0, 2), P(5, 0));
        Assert.Equal("Milk", SprOf(m.endItems[1]));
        Assert.Equal("2/2", m.countTxt.text);
        // After the last item the tool hides and OnComplete, through LevelFinished1, shows both
        // buttons.
        Assert.False(m.toolObj.activeSelf);
        Assert.True(m.nextBtn.activeSelf && m.moreBtn.activeSelf);
    }

    [Fact]
    public void DragToolManager_IndividualMode_PassesOverAnOccupiedSlot()
    {
        DragToolManager m = null;
        Play("Kitchen", () => m = ToolManager(true));
        Host.Run(1.1f);
        // In individual mode the second drop at the same bowl point lands in the second slot,
        // because the egg already holds the first.
        ToolDrag(m, P(-6, -3), P(-2, 2), P(5, 0));
        ToolDrag(m, P(-6, -3), P(0, 2), P(5, 0));
        Assert.Equal("Egg", SprOf(m.endItems[0]));
        Assert.Equal("Milk", SprOf(m.endItems[1]));
        Assert.Equal("2/2", m.countTxt.text);
    }

    /// <summary>
    /// Builds a DragGroupTool: two pieces to drag into the two group-0 slots, a hidden screwdriver
    /// with a tip child, and one screw animation per slot. OnComplete has two stages: stage 0 shows
    /// the screwdriver and stage 1 finishes the level.
    /// </summary>
    static DragGroupTool Robot()
    {
        MainCamera();
        Sounds();
        var g = new GameObject("Robot").AddComponent<DragGroupTool>();
        g.hand = Ui("Hand");
        g.runObj = Off(Ui("Run"));
        g.rewP = Particle();
        g.nextBtn = Off(Ui("Next"));
        g.moreBtn = Off(Ui("More"));
        g.endObjs = new[] { Ui("Outline", 3, 3) };
        g.dragObjs = new[] { Item("0-0", -4, 0), Item("1-0", -4, 2) };
        g.group0EndObjs = new[] { Off(Ui("Slot0", 3, 0)), Off(Ui("Slot1", 3, 1.5f)) };
        g.screwDriver = Off(Ui("Driver", -6, -3));
        g.screwDriverHit = Ui("Tip", -6, -3, g.screwDriver.transform);
        g.screwAnimObjs = new[] { Off(Ui("Screw0", 3, 0)), Off(Ui("Screw1", 3, 1.5f)) };
        g.hitValue = 1;
        g.isDefaultStart = true;
        g.OnComplete = new[] { new UnityEvent(), new UnityEvent() };
        Wire(g.OnComplete[0], () => g.screwDriver.SetActive(true));
        Wire(g.OnComplete[1], g.LevelFinished1);
        return g;
    }

    /// <summary>
    /// Drags the screwdriver from (-6,-3) to the slot with the given end handler. It then runs 2
    /// seconds, the time J29 shows the screw animation needs before it hides.
    /// </summary>
    static void Screw(DragGroupTool g, Action end, GameObject slot)
    {
        Drag(() => g.BeginDragObj(g.screwDriver), g.DragObj, end, P(-6, -3), slot.transform.position);
        Host.Run(2);
    }

    [Fact]
    public void J29_DragGroupTool_PiecesFillTheirGroupThenTheScrewdriverFixesThem()
    {
        DragGroupTool g = null;
        Play("Robot", () => g = Robot());
        Host.Step();
        GameObject[] pieces = g.dragObjs, slots = g.group0EndObjs;

        // Piece 0 released on slot 0 at (3,0): the piece hides, the slot shows, the particle plays
        // and only the drop sound is heard.
        Drag(() => g.BeginDragGroup(pieces[0]), g.Drag, g.EndDragGroup, P(-4, 0), P(3, 0));
        Assert.False(pieces[0].activeSelf);
        Assert.True(slots[0].activeSelf);
        Assert.True(g.rewP.isPlaying);
        Assert.Equal(new[] { "drop" }, Sounding());

        // The first slot is taken: the second piece comes back.
        Drag(() => g.BeginDragGroup(pieces[1]), g.Drag, g.EndDragGroup, P(-4, 2), P(3, 0));
        Assert.Equal(1, pieces[1].getAlpha());
        // The screwdriver stays hidden until both slots are filled; filling the second slot raises
        // OnComplete[0], which shows it.
        Assert.False(g.screwDriver.activeSelf);
        Drag(() => g.BeginDragGroup(pieces[1]), g.Drag, g.EndDragGroup, P(-4, 2), P(3, 1.5f));
        Assert.True(slots[1].activeSelf);
        Assert.True(g.screwDriver.activeSelf);

        // Each screw drag to slot i shows that slot's screw animation and hides the driver; 2
        // seconds later the animation hides again. After both screws, OnComplete[1] runs
        // LevelFinished1 and the buttons appear.
        for (int i = 0; i < 2; i++)
        {
            Drag(() => g.BeginDragObj(g.screwDriver), g.DragObj, g.EndDragDriver, P(-6, -3), slots[i].transform.position);
            Assert.True(g.screwAnimObjs[i].activeSelf);
            Assert.False(g.screwDriver.activeSelf);
            Host.Run(2);
            Assert.False(g.screwAnimObjs[i].activeSelf);
        }
        Assert.True(g.nextBtn.activeSelf && g.moreBtn.activeSelf);
    }

    [Fact]
    public void DragGroupTool_SecondScrewStageWaitsForAllItsScrews()
    {
        DragGroupTool g = null;
        Play("Robot", () =>
        {
            g = Robot();
            // A second group of three slots, with three screw animations to match.
            g.group1EndObjs = new[] { Off(Ui("Slot2", -3, 0)), Off(Ui("Slot3", -3, 1.5f)), Off(Ui("Slot4", -3, 3)) };
            g.screwAnimObjs = new[] { Off(Ui("Screw0")), Off(Ui("Screw1")), Off(Ui("Screw2")) };
            // OnComplete[1] already runs LevelFinished1; this extra listener lets the test count
            // how often that stage fires.
            Wire(g.OnComplete[1], () => completed++);
        });
        Host.Step();
        // No pieces are dragged here, so the test shows the driver itself.
        g.screwDriver.SetActive(true);
        Screw(g, g.EndDragDriver, g.group0EndObjs[0]);
        Screw(g, g.EndDragDriver, g.group0EndObjs[1]);
        // Two screws with EndDragDriver complete group 0 and fire OnComplete[1] exactly once.
        Assert.Equal(1, completed);

        g.screwDriver.SetActive(true); // the next stage's event
        Screw(g, g.EndDragDriver1, g.group1EndObjs[0]);
        // One screw out of three in group 1 fires nothing more and leaves the driver shown for the
        // next screw.
        Assert.Equal(1, completed);
        Assert.True(g.screwDriver.activeSelf);
    }

    /// <summary>
    /// Builds a DragAndDropManager: three items on the shelf, a basket at (5,-3) for step 0 and a
    /// bin at (-5,-3) for step 1, one end object per item, and out and in poses for the targets'
    /// slide. The argument chooses a persistent (Inspector-style) or a runtime completion listener.
    /// </summary>
    DragAndDropManager DnD(bool inspectorListener = true)
    {
        MainCamera();
        Sounds();
        var m = new GameObject("DragAndDrop").AddComponent<DragAndDropManager>();
        GameObject shelf = Ui("Shelf");
        m.InnerParent = shelf;
        m.OuterParent = Ui("Outer");
        m.DragObjects = new[] { Item("Apple", -2, 2, shelf.transform), Item("Pear", 0, 2, shelf.transform), Item("Can", 2, 2, shelf.transform) };
        // With separators 2 and 1, the first two items (apple, pear) belong to step 0 and the
        // third (can) to step 1, as the drops the tests accept show.
        m.ItemSeparator = new[] { "2", "1" };
        m.DragHit = new[] { Ui("Basket", 5, -3), Ui("Bin", -5, -3) };
        m.DragEndObjects = new[] { Ui("AppleIn", 5, -3), Ui("PearIn", 5, -3), Ui("CanIn", -5, -3) };
        m.dustbinMovePoses = new[] { Ui("Out", 5, -8), Ui("In", 5, -3) };
        m.HandArrow = Ui("Hand");
        m.StarParticle = Particle();
        m.dragCountText = Txt();
        m.isStartMove = m.isEndMove = true;
        if (inspectorListener) Wire(m.onCompleteDrag, () => completed++);
        else m.onCompleteDrag.AddListener(() => completed++);
        return m;
    }

    /// <summary>
    /// Each drag starts at the item's current position, so an item sent back home is grabbed from
    /// there.
    /// </summary>
    static void DnDDrag(DragAndDropManager m, int item, Vector3 to)
        => Drag(() => m.beginDragItems(m.DragObjects[item]), m.onDragItems, m.EndDragItems, m.DragObjects[item].transform.position, to);

    [Fact]
    public void J30_DragAndDropManager_ItemsDropOnTheHitOfTheirStep()
    {
        DragAndDropManager m = null;
        Play("Fridge", () => m = DnD());
        // At 1.05 seconds the items are already interactable, and one second later the basket has
        // slid in to (5,-3).
        Host.Run(1.05f);
        Assert.True(Interactable(m.DragObjects[0]));
        Host.Run(1);
        Assert.Equal(P(5, -3), m.DragHit[0].transform.position);

        DnDDrag(m, 0, P(5, -3));
        Assert.False(m.DragObjects[0].activeSelf);
        Assert.True(m.DragEndObjects[0].activeSelf);
        Assert.True(m.StarParticle.isPlaying);
        Assert.Equal("1/3", m.dragCountText.text);

        // The can belongs to step 1: the basket (step 0) refuses it and it goes back to the shelf.
        DnDDrag(m, 2, P(5, -3));
        Assert.True(m.DragObjects[2].activeSelf);
        Assert.Equal(P(2, 2), m.DragObjects[2].transform.position);
        // A refused item is reparented to InnerParent as well as moved back to its place.
        Assert.Same(m.InnerParent.transform, m.DragObjects[2].transform.parent);
        Assert.Equal("1/3", m.dragCountText.text);

        // The can is accepted at the bin and the pear at the basket, giving 3/3. Completion fires
        // once and the manager's CanvasGroup stops taking input.
        DnDDrag(m, 2, P(-5, -3));
        DnDDrag(m, 1, P(5, -3));
        Assert.Equal("3/3", m.dragCountText.text);
        Assert.Equal(1, completed);
        Assert.False(Interactable(m.gameObject));
        Host.Run(1);
        // One second after completion the basket has slid back out to (5,-8).
        Assert.Equal(P(5, -8), m.DragHit[0].transform.position);
    }

    [Fact]
    public void DragAndDrop_OneByOne_SendsAnItemBackBeforeItsTurn()
    {
        DragAndDropManager m = null;
        Play("Fridge", () => { m = DnD(); m.Isonebyone = true; });
        Host.Run(2.05f);
        // In one-by-one mode the pear, dragged before the apple, goes back to (0,2) and the
        // counter text is still empty.
        DnDDrag(m, 1, P(5, -3));
        Assert.True(m.DragObjects[1].activeSelf);
        Assert.Equal(P(0, 2), m.DragObjects[1].transform.position);
        Assert.Equal("", m.dragCountText.text);
        DnDDrag(m, 0, P(5, -3));
        // Once the apple is in, the pear is accepted in its turn and the count reaches 2/3.
        DnDDrag(m, 1, P(5, -3));
        Assert.False(m.DragObjects[1].activeSelf);
        Assert.Equal("2/3", m.dragCountText.text);
    }

    [Fact]
    public void DragAndDrop_OneByOneWithoutEndObjects_TakesEachItemInItsTurn()
    {
        DragAndDropManager m = null;
        // Hiding end objects does not change the order check: apple then pear still gives 2/3.
        Play("Fridge", () => { m = DnD(); m.Isonebyone = true; m.EndObjectVisible = false; });
        Host.Run(2.05f);
        DnDDrag(m, 0, P(5, -3));
        DnDDrag(m, 1, P(5, -3));
        Assert.False(m.DragObjects[1].activeSelf);
        Assert.Equal("2/3", m.dragCountText.text);
    }

    [Fact]
    public void DragAndDrop_FreezeMode_StopsDragsAfterADrop()
    {
        DragAndDropManager m = null;
        Play("Fridge", () => { m = DnD(); m.isFreezeMode = true; });
        Host.Run(2.05f);
        DnDDrag(m, 0, P(5, -3));
        // In freeze mode the second drag after a drop is ignored: the pear stays and the count
        // stays 1/3.
        DnDDrag(m, 1, P(5, -3));
        Assert.True(m.DragObjects[1].activeSelf);
        Assert.Equal("1/3", m.dragCountText.text);
    }

    [Fact]
    public void DragAndDrop_OnCompleteDrag_FiresOnlyWithInspectorListeners()
    {
        DragAndDropManager m = null;
        // With only a runtime AddListener listener, all three drops still count to 3/3. Completed
        // stays 0, and a second later the basket has not slid out, so the end move did not run
        // either.
        Play("Fridge", () => m = DnD(false));
        Host.Run(2.05f);
        DnDDrag(m, 0, P(5, -3));
        DnDDrag(m, 1, P(5, -3));
        DnDDrag(m, 2, P(-5, -3));
        Assert.Equal("3/3", m.dragCountText.text);
        Assert.Equal(0, completed);
        Host.Run(1);
        Assert.Equal(P(5, -3), m.DragHit[0].transform.position);
    }

    /// <summary>
    /// Builds a DragAndDropWithToolManager with DragOnStart off, so the tongs stay hidden until
    /// InitDragFunction. It has one step holding both items (separator 2), one basket and two end
    /// slots there.
    /// </summary>
    DragAndDropWithToolManager Laundry()
    {
        MainCamera();
        Sounds();
        var m = new GameObject("Laundry").AddComponent<DragAndDropWithToolManager>();
        m.DragOnStart = false;
        m.DragTool = Off(Ui("Tongs", -6, -3));
        m.hitObjOnTool = Off(Ui("Held", -6, -3, m.DragTool.transform));
        m.DragObjects = new[] { Item("Sock", -2, 2), Item("Shirt", 0, 2) };
        m.ItemSeparator = new[] { "2" };
        m.DragHit = new[] { Ui("Basket", 5, 0) };
        m.DragEndObjects = new[] { Ui("End0", 5, 0), Ui("End1", 5, 0.5f) };
        m.HandArrow = Ui("Hand");
        m.StarParticle = Particle();
        m.countTxt = Txt();
        Wire(m.onCompleteDrag, () => completed++);
        return m;
    }

    [Fact]
    public void J31_DragAndDropWithToolManager_ToolCarriesItemsToTheBasketOnceStarted()
    {
        DragAndDropWithToolManager m = null;
        Play("Laundry", () => m = Laundry());
        Host.Run(1);
        Assert.False(m.DragTool.activeSelf);

        m.InitDragFunction(); // as the level's event calls it
        Assert.True(m.DragTool.activeSelf);
        // The tongs go from (-6,-3) over the sock to the basket; the sock's sprite lands in the
        // first slot and the tongs return to their start.
        Drag(() => m.beginDragTool(m.DragTool), m.onDragTool, m.EndDragTool, P(-6, -3), P(-2, 2), P(5, 0));
        Assert.Equal("Sock", SprOf(m.DragEndObjects[0]));
        Assert.Equal("1/2", m.countTxt.text);
        Assert.Equal(P(-6, -3), m.DragTool.transform.position);
        Assert.True(m.StarParticle.isPlaying);

        Drag(() => m.beginDragTool(m.DragTool), m.onDragTool, m.EndDragTool, P(-6, -3), P(0, 2), P(5, 0));
        Assert.Equal("Shirt", SprOf(m.DragEndObjects[1]));
        Assert.Equal("2/2", m.countTxt.text);
        Assert.Equal(1, completed);
        // The second item completes the step: completed reaches 1 and the tongs hide.
        Assert.False(m.DragTool.activeSelf);
    }

    [Fact]
    public void DragAndDropWithTool_NoTutorialAndNoHand_StillCarriesAndCounts()
    {
        DragAndDropWithToolManager m = null;
        // Turning tutorial mode off and removing the hand arrow must not stop carrying or
        // counting.
        Play("Laundry", () => { m = Laundry(); m.TutorialMode = false; m.HandArrow = null; });
        Host.Run(1);
        m.InitDragFunction();
        Drag(() => m.beginDragTool(m.DragTool), m.onDragTool, m.EndDragTool, P(-6, -3), P(-2, 2), P(5, 0));
        Assert.Equal("Sock", SprOf(m.DragEndObjects[0]));
        Assert.Equal("1/2", m.countTxt.text);
    }

    /// <summary>
    /// Set by Park and read by the cleanup tests to check reparenting and the lid angle.
    /// </summary>
    GameObject trash, lid;

    /// <summary>
    /// Builds the DustbinCleanup hierarchy under a RectTransform root. DustBinOutPos and
    /// DustBinInPos are only named children, not stored in any field. DragObjects and DragHit are
    /// not assigned here either; after start the tests find DragObjects in the order of Trash's
    /// children (peel, can) and DragHit[0] at (5,-3).
    /// </summary>
    DustbinCleanup Park()
    {
        MainCamera();
        Sounds();
        var d = new GameObject("Cleanup", typeof(RectTransform)).AddComponent<DustbinCleanup>();
        Transform t = d.transform;
        GameObject bin = Ui("Dustbin", 5, -3, t);
        lid = Ui("Lid", 5, -2.5f, bin.transform);
        Ui("DustBinOutPos", 5, -8, t);
        Ui("DustBinInPos", 5, -3, t);
        trash = Ui("Trash", 0, 0, t);
        Item("Peel", -3, 2, trash.transform);
        Item("Can", 0, 2, trash.transform);
        d.DragObjectParent = trash;
        d.DragEndObjectParent = Ui("InBin", 5, -3, t);
        Ui("PeelIn", 5, -3, d.DragEndObjectParent.transform);
        Ui("CanIn", 5, -3, d.DragEndObjectParent.transform);
        d.OuterParent = Ui("Outer");
        d.HandArrow = Ui("Hand");
        d.StarParticle = Particle();
        d.dragCountText = Txt();
        d.CanLidAnimMode = d.isStartMove = d.isEndMove = d.isSelfOff = true;
        Wire(d.onCompleteDrag, () => completed++);
        return d;
    }

    [Fact]
    public void J32_DustbinCleanup_TrashGoesInTheBinWhoseLidOpensNearby()
    {
        DustbinCleanup d = null;
        Play("Park", () => d = Park());
        // This component formats its counter with spaces, "0 / 2", unlike the others.
        Host.Run(1.05f);
        Assert.Equal("0 / 2", d.dragCountText.text);
        Assert.Equal(P(5, -3), d.DragHit[0].transform.position);
        GameObject peel = d.DragObjects[0], can = d.DragObjects[1];

        // A miss: the can goes back to its place among the trash.
        Drag(() => d.beginDragItems(can), d.onDragItems, d.EndDragItems, P(0, 2), P(-6, -4));
        // After 0.35 seconds the missed can is back under Trash at sibling index 1 and at (0,2),
        // so its order among the trash is kept.
        Host.Run(0.35f);
        Assert.Same(trash.transform, can.transform.parent);
        Assert.Equal(1, can.transform.GetSiblingIndex());
        Assert.Equal(P(0, 2), can.transform.position);

        // Records the lid's z angle on every move step. Holding the path at the bin for 30 points
        // gives the lid frames to turn.
        float open = 0;
        Drag(() => d.beginDragItems(peel), () => { d.onDragItems(); open = lid.transform.eulerAngles.z; }, d.EndDragItems,
            new[] { P(-3, 2) }.Concat(Enumerable.Repeat(P(5, -3), 30)).ToArray());
        // eulerAngles.z is reported in 0..360, so a lid tilted 10 to 40 degrees below zero reads
        // 320 to 350.
        Assert.InRange(open, 320, 350);
        Assert.True(d.DragEndObjects[0].activeSelf);
        // Here only the reveal sound plays, unlike the drop and reveal pair in J28.
        Assert.Equal(new[] { "reveal" }, Sounding());
        Assert.Equal("1 / 2", d.dragCountText.text);
        Host.Run(1);
        Assert.Equal(0, lid.transform.eulerAngles.z);

        Drag(() => d.beginDragItems(can), d.onDragItems, d.EndDragItems, P(0, 2), P(5, -3));
        Assert.Equal("2 / 2", d.dragCountText.text);
        Assert.Equal(1, completed);
        // After 1.05 seconds the bin has slid out to (5,-8) and, with isSelfOff set, the cleanup
        // object is inactive.
        Host.Run(1.05f);
        Assert.Equal(P(5, -8), d.DragHit[0].transform.position);
        Assert.False(d.gameObject.activeSelf);
    }

    [Fact]
    public void DustbinCleanup_WithoutOuterParent_TrashStillDrops()
    {
        DustbinCleanup d = null;
        Play("Park", () => { d = Park(); d.OuterParent = null; });
        Host.Run(1.05f);
        Drag(() => d.beginDragItems(d.DragObjects[0]), d.onDragItems, d.EndDragItems, P(-3, 2), P(5, -3));
        Assert.Equal("1 / 2", d.dragCountText.text);
        // Without OuterParent the peel still counts, and its parent stays Trash.
        Assert.Same(trash.transform, d.DragObjects[0].transform.parent);
    }

    /// <summary>
    /// Adds six mono clips of 22050 samples at 44100 Hz (0.5 seconds each), named particle0 to
    /// particle5, so asserts can find the cooking sound by name.
    /// </summary>
    static SettingsManager CookSounds()
    {
        SettingsManager s = Sounds();
        s.particleClips = Enumerable.Range(0, 6).Select(i => AudioClip.Create("particle" + i, 22050, 1, 44100, false)).ToArray();
        return s;
    }

    /// <summary>
    /// Steps six frames and returns the largest absolute y of the object, a measure of its shake
    /// amplitude.
    /// </summary>
    static float ShakeHeight(GameObject mixer)
        => Enumerable.Range(0, 6).Select(_ => { Host.Step(); return Math.Abs(mixer.transform.position.y); }).Max();

    [Fact]
    public void J33_StoveSetup_PanOnTheStoveCooksAndEachOffPressRunsTheNextStep()
    {
        StoveSetup st = null;
        Play("Fry", () =>
        {
            MainCamera();
            CookSounds();
            st = new GameObject("Stove").AddComponent<StoveSetup>();
            st.hand = Ui("Hand");
            st.arrow = Off(Ui("Arrow"));
            st.loader = Off(Ui("Loader"));
            st.bar = Ui("Bar", 0, 0, st.loader.transform);
            st.nextBtn = Off(Ui("Next"));
            st.moreBtn = Off(Ui("More"));
            st.runObj = Off(Ui("Run"));
            st.dragObj = Off(Item("Egg", -5, 0));
            st.dragObj.AddComponent<CanvasGroup>();
            st.targetObj = Off(Ui("EggInPan", 3, 0));
            st.btn = Ui("Knob", 3, -3);
            st.btnAC = st.btn.AddComponent<Animator>();
            st.fryP = Off(Ui("Sizzle"));
            st.mixerP = Ui("Pan");
            st.mixerItems = new[] { Off(Ui("Oil", 3, 0)) };
            st.btnsprs = new[] { Spr("knobOff"), Spr("knobOn") };
            // With soundIndex 1, the test expects particle1 to play while the stove is on.
            st.soundIndex = 1;
            // Steps[0] brings the egg back and Steps[1] finishes the level; each off press runs
            // the next step.
            st.Steps = new[] { new UnityEvent(), new UnityEvent() };
            Wire(st.Steps[0], st.EnableDragObj);
            Wire(st.Steps[1], st.LevelFinished1);
        });
        Host.Step();
        st.EnableDragObj(); // as the level's event calls it

        for (int cook = 0; cook < 2; cook++)
        {
            Host.Run(1);
            Drag(() => st.BeginDragRunObj(st.dragObj), st.DragRunObj, st.EndDrag, P(-5, 0), P(3, 0));
            Assert.False(st.dragObj.activeSelf);
            // After the egg lands in the pan, the arrow moves onto the knob and the knob accepts
            // input.
            Assert.Equal(st.btn.transform.position, st.arrow.transform.position);
            Assert.True(st.arrow.activeSelf && Interactable(st.btn));

            st.StoveControl(); // the knob's button
            Assert.True(st.fryP.activeSelf && st.loader.activeSelf);
            Assert.Equal("knobOn", SprOf(st.btn));
            Assert.True(st.btnAC.GetCurrentAnimatorStateInfo(0).IsName("On"));
            Assert.Contains("particle1", Sounding());
            Assert.False(st.arrow.activeSelf || Interactable(st.btn));
            // At 2.5 seconds the bar scale and the oil alpha are both near 0.5 and the pan shakes
            // by 0.03 to 0.07. After 2.6 seconds more, the bar is full and the knob is usable
            // again.
            Host.Run(2.5f);
            Assert.InRange(st.bar.transform.localScale.x, 0.45f, 0.55f);
            Assert.InRange(Alpha(st.mixerItems[0]), 0.45f, 0.55f);
            Assert.InRange(ShakeHeight(st.mixerP), 0.03f, 0.07f);
            Host.Run(2.6f);
            Assert.Equal(1, st.bar.transform.localScale.x);
            Assert.True(st.arrow.activeSelf && Interactable(st.btn));

            st.StoveControl();
            Assert.False(st.fryP.activeSelf);
            Assert.Equal("knobOff", SprOf(st.btn));
            Assert.True(st.btnAC.GetCurrentAnimatorStateInfo(0).IsName("Off"));
            Assert.DoesNotContain("particle1", Sounding());
            // After the first cook only the egg returns, and after the second only the next button
            // shows.
            Assert.Equal(cook == 0, st.dragObj.activeSelf);
            Assert.Equal(cook == 1, st.nextBtn.activeSelf);
        }
    }

    [Fact]
    public void J34_DragControl_CapOnTheMixerBlendsThenTheFinalGroupGrows()
    {
        DragControl c = null;
        GameObject ad = null;
        Play("Juice", () =>
        {
            MainCamera();
            CookSounds();
            // The test expects this object hidden after the first frame and shown again at the
            // finish.
            ad = Ui("housead300x250");
            c = new GameObject("Juice").AddComponent<DragControl>();
            c.hand = Ui("Hand");
            c.arrow = Off(Ui("Arrow"));
            c.loader = Off(Ui("Loader"));
            c.bar = Ui("Bar", 0, 0, c.loader.transform);
            c.nextBtn = Off(Ui("Next"));
            c.moreBtn = Off(Ui("More"));
            c.runObj = Off(Ui("Run"));
            c.dragObj = Off(Item("Cap", -5, 0));
            c.dragObj.AddComponent<CanvasGroup>();
            c.targetObj = Off(Ui("CapOnMixer", 3, 2));
            c.btn = Ui("Switch", 3, -3);
            c.mixerP = Ui("Mixer");
            // The fourth mixer item starts hidden and is shown when the switch turns on.
            c.mixerItems = new[] { Ui("Apple"), Ui("Pear"), Ui("Ice"), Off(Ui("Juice")) };
            // Steps[0] runs ShowFinalGroup, which swaps the kitchen group for the glass group.
            c.groups = new[] { Ui("Kitchen"), Off(Ui("Glass")) };
            c.btnsprs = new[] { Spr("off"), Spr("on") };
            c.Steps = new[] { new UnityEvent() };
            Wire(c.Steps[0], c.ShowFinalGroup);
        });
        Host.Step();
        Assert.False(ad.activeSelf);
        c.EnableDragObj(); // as the level's event calls it
        Host.Run(1);
        // The cap is released at (3,1), near its target at (3,2), with EndDragCap as the end
        // handler.
        Drag(() => c.BeginDragRunObj(c.dragObj), c.DragRunObj, c.EndDragCap, P(-5, 0), P(3, 1));
        Assert.False(c.dragObj.activeSelf);
        Assert.True(c.targetObj.activeSelf);
        Assert.True(c.arrow.activeSelf && Interactable(c.btn));

        c.MixerControl(); // the switch's button
        Assert.Equal("on", SprOf(c.btn));
        Assert.Contains("particle5", Sounding());
        Assert.True(c.mixerItems[3].activeSelf && c.loader.activeSelf);
        Host.Run(2.5f);
        Assert.InRange(Alpha(c.mixerItems[0]), 0.45f, 0.55f);
        // At 2.5 seconds both the first ingredient and the juice sit near alpha 0.5.
        Assert.InRange(Alpha(c.mixerItems[3]), 0.45f, 0.55f);
        Host.Run(2.6f);
        Assert.True(c.arrow.activeSelf && Interactable(c.btn));

        c.MixerControl();
        Assert.Equal("off", SprOf(c.btn));
        Assert.DoesNotContain("particle5", Sounding());
        Assert.False(c.groups[0].activeSelf);
        // The kitchen group hides at once, and the glass group starts at scale 0.5 and reaches 1
        // after 2.1 seconds. The buttons, the hidden object and the finish sound follow.
        Assert.Equal(0.5f, c.groups[1].transform.localScale.x);
        Host.Run(2.1f);
        Assert.Equal(1, c.groups[1].transform.localScale.x);
        Assert.True(c.nextBtn.activeSelf && c.moreBtn.activeSelf && ad.activeSelf);
        Assert.Contains("finish", Sounding());
    }
}
