/*
 * Tests five drag-tool components, plus one more MixToolControl case, in scenes built inside Play
 * callbacks. Base lays out the shared objects, and each test then sets the component's fields,
 * feeds OnComplete into the done counter and uses Button to hook the popup's button to ShowTool.
 * Most tests then run StartByPopup, a Miss that expects the tool back in its panel slot, and a
 * Hit, before stepping time with Host.Run. Miss comes before Hit, so each hit also shows a failed
 * drop can be tried again. SlideOutThenComplete expects completion between 0.9 and 1.1 seconds
 * after it starts.
 */
using System;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drag tools: J23 to J27. Each scene holds a panel with the tool (first child) and its target, a
/// drag layer, a hand hint, the slide-out spot and the tool's popup, whose button calls ShowTool.
/// </summary>
public class DragToolTests : GameTest
{
    /// <summary>
    /// Near lies 0.5 units from the target at (3, 0), since 0.4 squared plus 0.3 squared is 0.25.
    /// Far lies about 4.24 units from it. The tests set hitValue to 1, between the two.
    /// </summary>
    static readonly Vector3 ToolAt = new Vector3(-3, 0, 0), Far = new Vector3(0, 3, 0), Near = new Vector3(2.6f, 0.3f, 0);

    /// <summary>
    /// Sound manager from Sounds(); Playing(snd) lists the clips it is playing, and the tests check
    /// that right after each hit.
    /// </summary>
    SettingsManager snd;
    GameObject panel, tool, target, hand, popup, btn, startPos;
    Transform layer;
    /// <summary>
    /// Counts OnComplete calls through the listener Count adds; a test that completes once expects
    /// exactly 1.
    /// </summary>
    int done;

    /// <summary> The scene's shared objects; target (3, 0) starts hidden, the popup too. </summary>
    void Base()
    {
        MainCamera();
        snd = Sounds();
        // The drag layer sits at (0, 2), and SlideOutThenComplete checks it is still there after
        // the panel has moved.
        layer = Ui("DragParent", 0, 2).transform;
        panel = Ui("Panel");
        // Created first under the panel, so it has sibling index 0, which Miss expects it to get
        // back after a failed drop.
        tool = Ui("Tool", ToolAt.x, 0, panel.transform);
        target = Ui("Target", 3, 0, panel.transform);
        target.SetActive(false);
        hand = Ui("Hand");
        hand.SetActive(false);
        popup = Ui("Popup");
        popup.SetActive(false);
        startPos = Ui("StartPos", 0, -8);
    }

    /// <summary> The popup's button, its OnClick wired in the inspector. </summary>
    void Button(UnityAction showTool)
    {
        btn = Ui("Btn", 0, 0, popup.transform);
        // A persistent listener binds ShowTool the way a serialized inspector OnClick does, rather
        // than through AddListener.
        UnityEventTools.AddPersistentListener(btn.AddComponent<CustomButton>().OnClick, showTool);
    }

    /// <summary>
    /// Adds a persistent listener that increases done by one each time onComplete is invoked.
    /// </summary>
    void Count(UnityEvent onComplete) => UnityEventTools.AddPersistentListener(onComplete, () => done++);

    /// <summary> Start shows the popup; its button starts the tool and the hand hint. </summary>
    void StartByPopup()
    {
        // One frame runs the component's start-up, which must show the popup but keep the hand
        // hint hidden until the button is clicked.
        Host.Step();
        Assert.True(popup.activeSelf);
        Assert.False(hand.activeSelf);
        Host.Click(btn);
        Assert.True(hand.activeSelf);
    }

    /// <summary> A drop far from the target: the tool is back at its start, in its panel slot. </summary>
    void Miss(Action begin, Action drag, Action end)
    {
        // Two points only: the pointer goes straight from the tool's start to Far.
        Drag(begin, drag, end, ToolAt, Far);
        Assert.Equal(ToolAt, tool.transform.position);
        Assert.Same(panel.transform, tool.transform.parent);
        // Index 0 shows the tool is put back into its first-child slot, not just moved to the
        // right position.
        Assert.Equal(0, tool.transform.GetSiblingIndex());
        Assert.False(hand.activeSelf);
    }

    /// <summary>
    /// Adds a middle pointer step at the origin before ending at Near.
    /// </summary>
    void Hit(Action begin, Action drag, Action end) => Drag(begin, drag, end, ToolAt, Vector3.zero, Near);

    /// <summary> The panel slides out to startPos and OnComplete fires after it; the drag layer stays. </summary>
    void SlideOutThenComplete()
    {
        // At 0.9 s OnComplete must not have fired, and 0.2 s later it must have, so completion
        // lands between 0.9 and 1.1 s.
        Host.Run(0.9f);
        Assert.Equal(0, done);
        Host.Run(0.2f);
        Assert.Equal(1, done);
        Assert.Equal(startPos.transform.position, panel.transform.position);
        // (0, 2, 0) is where Base placed the drag layer; only the panel moves in the slide-out.
        Assert.Equal(new Vector3(0, 2, 0), layer.position);
    }

    [Fact]
    public void J23_DragToolControl_PopupStartsTheToolAndADropNearTheTargetRevealsIt()
    {
        DragToolControl t = null;
        Play("DragTool", () =>
        {
            Base();
            t = tool.AddComponent<DragToolControl>();
            t.hitValue = 1;
            t.defaultStart = t.isLastHide = t.isLastMove = true;
            t.endObj = target;
            t.hand = hand;
            t.myPopup = popup;
            t.startPos = startPos;
            t.dragParent = layer;
            Count(t.OnComplete);
            Button(t.ShowTool);
        });
        StartByPopup();
        // A miss first: the target must stay hidden, then the real hit follows on the same tool.
        Miss(t.BeginDrag, t.onDrag, t.EndDrag);
        Assert.False(target.activeSelf);

        Hit(t.BeginDrag, t.onDrag, t.EndDrag);
        Assert.True(target.activeSelf);
        // A hit plays both clips: drop, then reveal.
        Assert.Equal(new[] { "drop", "reveal" }, Playing(snd));
        // On a hit the tool snaps to the panel's position instead of staying at Near.
        Assert.Equal(panel.transform.position, tool.transform.position);
        Host.Run(0.9f);
        Assert.Equal(0, done);
        Assert.True(tool.activeSelf);
        // With isLastHide and isLastMove set, once OnComplete fires the tool is hidden and sits at
        // startPos.
        Host.Run(0.2f);
        Assert.Equal(1, done);
        Assert.False(tool.activeSelf);
        Assert.Equal(startPos.transform.position, tool.transform.position);
    }

    [Fact]
    public void J24_DragToolControlWAnim_AHitPlaysTheAnimationThenThePanelSlidesOutAndCompletes()
    {
        DragToolControlWAnim t = null;
        GameObject anim = null;
        Play("DragToolWAnim", () =>
        {
            Base();
            anim = Ui("Anim", 3, 0, panel.transform);
            t = tool.AddComponent<DragToolControlWAnim>();
            t.hitValue = t.fadeTime = 1;
            // With soundIndex 1 the hit is expected to play particle1.
            t.soundIndex = 1;
            t.isLastHide = t.isLastMove = true;
            t.animObjs = new[] { anim };
            t.hand = hand;
            t.myPopup = popup;
            t.startPos = startPos;
            t.dragParent = layer;
            Count(t.OnComplete);
            Button(t.ShowTool);
        });
        StartByPopup();
        Assert.False(anim.activeSelf);
        Miss(t.BeginDrag, t.onDrag, t.EndDrag);
        Assert.False(anim.activeSelf);

        Hit(t.BeginDrag, t.onDrag, t.EndDrag);
        // Here a hit hides the tool at once and shows the animation object in its place.
        Assert.False(tool.activeSelf);
        Assert.True(anim.activeSelf);
        Assert.Equal(new[] { "particle1" }, Playing(snd));
        // 1.05 s covers the fadeTime of 1: the animation is gone and its clip has stopped. The
        // slide-out timing only starts after that, so completion comes about 2 s after the hit.
        Host.Run(1.05f);
        Assert.False(anim.activeSelf);
        Assert.Empty(Playing(snd));
        SlideOutThenComplete();
        Assert.False(tool.activeSelf);
    }

    [Fact]
    public void J25_DragToolSetup_EachPieceDropsOnItsTargetAndTheLastOneCompletes()
    {
        DragToolSetup t = null;
        GameObject piece2 = null, target2 = null;
        Play("DragToolSetup", () =>
        {
            Base();
            piece2 = Ui("Piece2", -3, -2, panel.transform);
            target2 = Ui("Target2", 3, -2, panel.transform);
            target2.SetActive(false);
            // CanvasGroups on the targets let the test check their alpha stays at 1, both after a
            // miss and after a reveal.
            foreach (GameObject end in new[] { target, target2 }) end.AddComponent<CanvasGroup>();
            // DragToolSetup sits on its own object and handles several pieces, so BeginDrag is
            // told which piece is moving.
            t = new GameObject("Tools").AddComponent<DragToolSetup>();
            t.hitValue = 1;
            t.defaultStart = true;
            t.dragObjs = new[] { tool, piece2 };
            t.endObjs = new[] { target, target2 };
            t.hand = hand;
            t.myPopup = popup;
            t.dragParent = layer;
            Count(t.OnComplete);
            Button(t.ShowTool);
        });
        StartByPopup();
        Miss(() => t.BeginDrag(tool), t.onDrag, t.EndDrag);
        Assert.False(target.activeSelf);
        Assert.Equal(1, target.GetComponent<CanvasGroup>().alpha);

        Hit(() => t.BeginDrag(tool), t.onDrag, t.EndDrag);
        Assert.False(tool.activeSelf);
        Assert.True(target.activeSelf);
        Assert.Equal(1, target.GetComponent<CanvasGroup>().alpha);
        // Only reveal plays here, with no drop clip.
        Assert.Equal(new[] { "reveal" }, Playing(snd));
        // One of two pieces is placed, so nothing completes yet.
        Assert.Equal(0, done);

        // (3, -2.5) is 0.5 from target2 at (3, -2), within the hitValue of 1. Placing this last
        // piece fires OnComplete.
        Drag(() => t.BeginDrag(piece2), t.onDrag, t.EndDrag, new Vector3(-3, -2, 0), new Vector3(3, -2.5f, 0));
        Assert.False(piece2.activeSelf);
        Assert.True(target2.activeSelf);
        Assert.Equal(1, done);
    }

    [Fact]
    public void J26_DragToolSingleSetup_AHitSwapsTheObjectsThenThePanelSlidesOutAndCompletes()
    {
        DragToolSingleSetup t = null;
        GameObject dirt = null, clean = null;
        Play("DragToolSingle", () =>
        {
            Base();
            dirt = Ui("Dirt", 3, 0, panel.transform);
            clean = Ui("Clean", 3, 0, panel.transform);
            clean.SetActive(false);
            t = tool.AddComponent<DragToolSingleSetup>();
            t.hitValue = 1;
            t.defaultStart = t.isLastHide = t.isLastMove = true;
            t.endObj = target;
            t.hideObjs = new[] { dirt };
            t.showObjs = new[] { clean };
            t.hand = hand;
            t.myPopup = popup;
            t.startPos = startPos;
            t.dragParent = layer;
            Count(t.OnComplete);
            Button(t.ShowTool);
        });
        StartByPopup();
        Miss(t.BeginDrag, t.onDrag, t.EndDrag);
        Assert.True(dirt.activeSelf);

        Hit(t.BeginDrag, t.onDrag, t.EndDrag);
        // The tool stays active but at alpha 0 until the slide-out ends, when it is hidden.
        Assert.Equal(0, tool.GetComponent<CanvasGroup>().alpha);
        Assert.True(target.activeSelf);
        Assert.False(dirt.activeSelf);
        // hideObjs and showObjs swap on a hit: dirt off, clean on.
        Assert.True(clean.activeSelf);
        Assert.Equal(new[] { "drop", "reveal" }, Playing(snd));
        SlideOutThenComplete();
        Assert.False(tool.activeSelf);
    }

    [Fact]
    public void J27_MixToolControl_AHitDrainsTheFillFadesInAndThenThePanelSlidesOutAndCompletes()
    {
        MixToolControl t = null;
        GameObject anim = null, fade = null, fill = null;
        Play("MixTool", () =>
        {
            Base();
            anim = Ui("Anim", 3, 0, panel.transform);
            fade = Ui("Batter", 3, 0, panel.transform);
            fill = Ui("Flour", 3, 0, panel.transform);
            t = tool.AddComponent<MixToolControl>();
            // With fadeTime and maxFade at 1, the checks below expect the drain and fade-in about
            // halfway at 0.5 s and finished by 1.05 s.
            t.hitValue = t.fadeTime = t.maxFade = 1;
            t.soundIndex = 1;
            t.defaultStart = t.isLastHide = t.isLastMove = t.isFillFadeForAnimObj = true;
            t.animObjs = new[] { anim };
            t.fadeObjs = new[] { fade };
            t.animFadeObjs = new[] { fill };
            t.hand = hand;
            t.myPopup = popup;
            t.startPos = startPos;
            t.dragParent = layer;
            Count(t.OnComplete);
            Button(t.ShowTool);
        });
        StartByPopup();
        Assert.False(anim.activeSelf || fade.activeSelf);
        Miss(t.BeginDrag, t.onDrag, t.EndDrag);
        Assert.False(anim.activeSelf || fade.activeSelf);

        Hit(t.BeginDrag, t.onDrag, t.EndDrag);
        Assert.Equal(0, tool.GetComponent<CanvasGroup>().alpha);
        Assert.True(anim.activeSelf && fade.activeSelf);
        Assert.Equal(new[] { "particle1" }, Playing(snd));
        Host.Run(0.5f);
        // Halfway through: the fill has drained from 1 toward 0 and the batter has faded in from 0
        // toward 1, each within 0.1 of 0.5.
        Assert.InRange(fill.GetComponent<Image>().fillAmount, 0.4f, 0.6f);
        Assert.InRange(fade.GetComponent<Image>().canvasRenderer.GetAlpha(), 0.4f, 0.6f);
        Host.Run(0.55f);
        // Fill is 0 to three decimal places, and the animation and the tool are hidden with the
        // clip stopped.
        Assert.Equal(0, fill.GetComponent<Image>().fillAmount, 3);
        Assert.False(anim.activeSelf || tool.activeSelf);
        Assert.Empty(Playing(snd));
        SlideOutThenComplete();
    }

    [Fact]
    public void MixTool_KeptAfterTheMix_ShowsItsFinalSpriteAndCannotBeDraggedAgain()
    {
        MixToolControl t = null;
        Play("MixToolKept", () =>
        {
            Base();
            t = tool.AddComponent<MixToolControl>();
            t.hitValue = t.fadeTime = 1;
            // No popup, no isLastHide and no startPos: the tool is expected to stay in the scene
            // after the mix.
            t.defaultStart = true;
            t.animObjs = new[] { target };
            t.finalSpr = Spr("mixed");
            t.hand = hand;
            Count(t.OnComplete);
        });
        // Without a popup, one Step is enough before dragging.
        Host.Step();
        Hit(t.BeginDrag, t.onDrag, t.EndDrag);
        Host.Run(1.05f);
        Assert.Equal(1, done);
        Assert.True(tool.activeSelf);
        // finalSpr replaces the tool's sprite. Alpha stays at 1, but raycasts are off, so it
        // cannot be picked up again.
        Assert.Equal("mixed", tool.GetComponent<Image>().sprite.name);
        Assert.Equal(1, tool.GetComponent<CanvasGroup>().alpha);
        Assert.False(tool.GetComponent<CanvasGroup>().blocksRaycasts);
    }
}
