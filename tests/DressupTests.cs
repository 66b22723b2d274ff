/*
 * Builds a dress-up scene with two model parts, a sprite dress and a colour hair, in either the
 * paged or the scroll layout. The tests then drive DressupManagerWOVideoAd by showing a part's
 * props, dropping a slot onto a model part and stepping time. DressupScene fills the scene fields
 * in one order, then runs an optional inspector callback last so a test can change them before
 * play. The asserts find each finished drop saved in PlayerPrefs as DecorPartsDoll plus the part
 * index, holding the prop index. DressedScene's DressupSpriteControl reads those values back in a
 * later scene.
 */
using System;
using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary> Dress-up: J15 and J16. </summary>
public class DressupTests : GameTest
{
    // Part 0, the dress, is a sprite part with props 0-3 on pages "211" (prop 3 a locked reward);
    // part 1, the hair, is a colour part with props 4-7, one page of two. Prop i is 100 x (50 + 10i).
    static readonly Sprite[] Props = Enumerable.Range(0, 8).Select(i => Spr("p" + i, 100, 50 + 10 * i)).ToArray();
    /// <summary>
    /// Both model parts start with this sprite; a part still showing Plain was not changed.
    /// </summary>
    static readonly Sprite Plain = Spr("plain");
    /// <summary>
    /// Colours by prop index. The hair uses entries 4 to 7: red, blue and two blacks. The dress
    /// entries 0 to 3 are white.
    /// </summary>
    static readonly Color[] Clrs = { Color.white, Color.white, Color.white, Color.white, Color.red, new Color(0, 0, 1), Color.black, Color.black };

    DressupManagerWOVideoAd m;
    SettingsManager snd;
    /// <summary>
    /// The single reward button; the tests expect it renamed after the reward prop it covers while
    /// shown.
    /// </summary>
    GameObject rewardBtn;
    /// <summary>
    /// The four slots the test drives: the scroll group in scroll mode, else the paged group.
    /// </summary>
    GameObject[] slots;
    /// <summary>
    /// The model in DressedScene, checked against what the dress-up saved.
    /// </summary>
    DressupSpriteControl carried;

    /// <summary>
    /// Part 0 of modelParts, the sprite part; Hair is part 1, the colour part.
    /// </summary>
    GameObject Dress => m.modelParts[0];
    GameObject Hair => m.modelParts[1];

    /// <summary>
    /// The Animator lets Trigger read the panel's state. The height is the space the auto layout
    /// fits slots into, 400 for Panel3.
    /// </summary>
    static GameObject Panel(string name, float height = 700)
    {
        GameObject p = Ui(name);
        p.AddComponent<Animator>();
        p.GetComponent<RectTransform>().sizeDelta = new Vector2(200, height);
        return p;
    }

    /// <summary> A group of four prop slots: Image, ObjManager (btn is the slot), 100 x 100. </summary>
    static GameObject[] Slots(string name, Transform parent)
    {
        GameObject group = Ui(name, 0, 0, parent);
        return Enumerable.Range(0, 4).Select(i =>
        {
            ObjManager om = Ui("Slot" + i, 0, 0, group.transform).AddComponent<ObjManager>();
            om.btn = om.gameObject;
            om.myParts = new GameObject[1];
            // Each slot starts at 100 x 100, the same as IndividualPropSize, and the auto layout
            // resizes from there.
            om.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
            return om.gameObject;
        }).ToArray();
    }

    /// <summary> The dress-up scene: paged with the auto button layout, or the scroll panels. </summary>
    void DressupScene(bool scroll, Action<DressupManagerWOVideoAd> inspector = null)
    {
        MainCamera();
        snd = Sounds();
        m = new GameObject("DressupManager").AddComponent<DressupManagerWOVideoAd>();
        m.nextBtn = Ui("Next");
        m.doneBtn = Ui("Done");
        m.nextBtn.SetActive(false);
        m.doneBtn.SetActive(false);
        m.panel2 = Panel("Panel2");
        m.panel2S = Panel("Panel2S");
        m.panel3 = Panel("Panel3", 400);
        m.panel3S = Panel("Panel3S");
        m.p2BtnUp = Ui("P2Up");
        m.p2BtnDown = Ui("P2Down");
        m.p3BtnUp = Ui("P3Up", 0, 0, m.panel3.transform);
        m.p3BtnDown = Ui("P3Down", 0, 0, m.panel3.transform);
        m.p3BtnUpS = Ui("P3UpS", 0, 0, m.panel3S.transform);
        m.p3BtnDownS = Ui("P3DownS", 0, 0, m.panel3S.transform);
        // Both slot groups are built so either mode finds its parent, and slots picks the one the
        // test drives.
        GameObject[] paged = Slots("Props", m.panel3.transform), scrolled = Slots("Content", m.panel3S.transform);
        slots = scroll ? scrolled : paged;
        // The paged group becomes the props parent; the scroll group becomes the panel-3 content.
        m.Panel3PropsParent = paged[0].transform.parent.gameObject;
        m.panel3Content = scrolled[0].transform.parent.GetComponent<RectTransform>();
        m.panel2Content = Ui("Content2", 0, 0, m.panel2S.transform).GetComponent<RectTransform>();
        m.rewardBtnsParent = Ui("RewardBtns");
        rewardBtn = Ui("RewardBtn", 0, 0, m.rewardBtnsParent.transform);
        // The reward button gets a one-entry myParts and a Lock child, and starts hidden.
        rewardBtn.AddComponent<ObjManager>().myParts = new GameObject[1];
        Ui("Lock", 0, 0, rewardBtn.transform);
        rewardBtn.SetActive(false);
        m.rewardParticle = new GameObject("Reward Particle").AddComponent<ParticleSystem>();
        // Dress at (4, -1), hair at (4, 2); DropProp aims at these positions.
        m.modelParts = new[] { Ui("Dress", 4, -1), Ui("Hair", 4, 2) };
        m.modelParts[0].GetComponent<Image>().sprite = Plain;
        m.modelParts[1].GetComponent<Image>().sprite = Plain;
        // Dummies sit at the same positions and start hidden. The tests expect a dummy to show
        // while a drop swaps its part and to hide once the part takes the prop.
        m.modelPartsDummy = new[] { Ui("DressDummy", 4, -1), Ui("HairDummy", 4, 2) };
        foreach (GameObject d in m.modelPartsDummy) d.SetActive(false);
        // Page groups per part: pages of 2, 1 and 1 props for the dress, and one page of 2 for the
        // hair.
        m.p3Groups = new[] { "211", "2" };
        m.propsGaps = new float[] { 10, 10 };
        m.IndividualPropSize = new[] { 100, 100 };
        m.panel3PropsCount = 4;
        m.modelPropsSpr = Props;
        m.panel3PropsSpr = new Sprite[8];
        m.modelPropsClrs = Clrs;
        // Part 1 takes colours from modelPropsClrs, while part 0 takes sprites.
        m.colorPartIds = new[] { 1 };
        // Prop 3 is the reward, expected locked while isRewardAvailable is true.
        m.rewardIds = new[] { 3 };
        m.isRewardAvailable = true;
        m.isScrollAvailable = scroll;
        // Auto layout is on only in paged mode, which is why the scroll test sees the props' own
        // heights.
        m.AutoButtonPosition = !scroll;
        m.defaultStart = true;
        m.isSpriteSetMode = true;
        m.levelMode = "Doll";
        m.hitValue = 1;
        // OnComplete is wired to LevelFinished1 as a persistent listener, like an inspector
        // binding.
        UnityEventTools.AddPersistentListener(m.OnComplete, m.LevelFinished1);
        // Runs last, so a test's changes override the defaults above.
        inspector?.Invoke(m);
    }

    /// <summary> A later scene whose model is dressed from what the dress-up saved. </summary>
    void DressedScene()
    {
        MainCamera();
        Sounds();
        // Uses the same level mode, props count, colour parts, colours and sprites as the
        // dress-up, so saved prop indexes map to the same sprites and colours.
        carried = new GameObject("Model").AddComponent<DressupSpriteControl>();
        carried.levelMode = "Doll";
        carried.panel3PropsCount = 4;
        carried.modelParts = new[] { Ui("Dress"), Ui("Hair") };
        carried.colorPartIds = new[] { 1 };
        carried.modelPropsClrs = Clrs;
        carried.modelPropsSpr = Props;
    }

    /// <summary> Drags the prop in slot i to a world point, as its event trigger delivers it. </summary>
    void DropProp(int i, GameObject at)
    {
        GameObject prop = slots[i];
        // The drag starts from the slot's own position and ends at the target's.
        Drag(() => m.BeginDrag(prop), m.OnDrag, m.EndDrag, prop.transform.position, at.transform.position);
    }

    /// <summary>
    /// activeInHierarchy also counts parents, so slots inside a hidden group read as off.
    /// </summary>
    static bool On(GameObject go) => go.activeInHierarchy;
    static Vector2 Size(GameObject go) => go.GetComponent<RectTransform>().sizeDelta;
    /// <summary>
    /// Names of the visible slots only, which the tests expect to be the prop indexes shown.
    /// </summary>
    string[] Shown() => slots.Where(On).Select(s => s.name).ToArray();
    (bool, bool) PageBtns() => (On(m.p3BtnDown), On(m.p3BtnUp));
    /// <summary>
    /// State of layer 0 on the object's Animator, compared with names such as In and Out.
    /// </summary>
    static string Trigger(GameObject go) => go.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).state;

    [Fact]
    public void J15_DressupManager_DressesASpriteAndAColourPartThenDoneFinishes()
    {
        Play("Dressup", () => DressupScene(false));
        Host.Step();
        // After the first frame, panel2 is shown and its animator is in In.
        Assert.True(On(m.panel2));
        Assert.Equal("In", Trigger(m.panel2));

        m.ShowPanel3Props(0);
        // The dress's first page holds props 0 and 1, so only two slots show.
        Assert.Equal(new[] { "0", "1" }, Shown());
        // Auto layout: 130 wide, then all four slots shrink until they fit the 400 panel, equal gaps.
        Assert.Equal(new Vector2(121, 56), Size(slots[0]));
        Assert.Equal(new Vector2(121, 69), Size(slots[1]));
        // Centres are half of each height apart, plus the gap: 56 / 2 = 28 and 69 / 2 = 34.5,
        // around btnSpace.
        Assert.Equal(slots[0].transform.localPosition.y - (28 + CommonManager.btnSpace + 34.5f), slots[1].transform.localPosition.y, 3);

        // Slot 1 holds prop 1. Right at the drop the dress empties to fill 0, its dummy shows,
        // reveal plays and the particle sits on the dress.
        DropProp(1, Dress);
        Assert.Equal(0, Dress.GetFill());
        Assert.True(On(m.modelPartsDummy[0]));
        Assert.Contains("reveal", Playing(snd));
        Assert.True(m.rewardParticle.isPlaying);
        Assert.Equal(Dress.transform.position, m.rewardParticle.transform.position);
        // After 0.4 s the swap is done: prop 1 is on the dress with fill back at 1. The dummy is
        // hidden but keeps the same sprite, and 1 is saved for part 0.
        Host.Run(0.4f);
        Assert.Same(Props[1], Dress.GetSprite());
        Assert.Equal(1, Dress.GetFill());
        Assert.False(On(m.modelPartsDummy[0]));
        Assert.Same(Props[1], m.modelPartsDummy[0].GetSprite());
        Assert.Equal(1, PlayerPrefs.GetInt("DecorPartsDoll0", -1));
        // Dressing the dress again still leaves Done hidden; it shows only once the hair has been
        // dressed too.
        DropProp(0, Dress);
        Host.Run(0.4f);
        Assert.False(On(m.doneBtn));

        m.ShowPanel3Props(1);
        // The hair slots show props 4 and 5 by colour: red, then Clrs[5].
        Assert.Equal(new[] { Color.red, Clrs[5] }, slots.Take(2).Select(s => s.GetColor()));
        DropProp(1, Hair);
        Host.Run(0.4f);
        Assert.Equal(Clrs[5], Hair.GetColor());
        Assert.Equal(Clrs[5], m.modelPartsDummy[1].GetColor());
        Assert.False(On(m.modelPartsDummy[1]));
        // Slot 1 on the hair page is prop 5, so 5 is saved for part 1.
        Assert.Equal(5, PlayerPrefs.GetInt("DecorPartsDoll1", -1));
        Assert.True(On(m.doneBtn));

        // Finishing hides Done, sends both panels to Out, shows Next and plays finish.
        m.LevelFinished();
        Assert.False(On(m.doneBtn));
        Assert.Equal(("Out", "Out"), (Trigger(m.panel2), Trigger(m.panel3)));
        Assert.True(On(m.nextBtn));
        Assert.Contains("finish", Playing(snd));
    }

    [Fact]
    public void ScrollMode_ShowsThePartsBlock_KeepsTheRewardLocked_ArrowsFollowTheScrollbars()
    {
        Play("Dressup", () => DressupScene(true));
        Host.Step();
        // Scroll mode shows the scroll version of panel 2 in place of the paged one.
        Assert.Equal((true, false), (On(m.panel2S), On(m.panel2)));

        m.ShowPanel3Props(0);
        Assert.Equal("Pane3Anim", Trigger(m.panel3S));
        // Heights 50, 60, 70 and 80 are the props' own 50 + 10i, not resized, since auto layout is
        // off here.
        Assert.Equal(new[] { 50f, 60, 70, 80 }, slots.Select(s => (float)Math.Round(Size(s).y)));
        // Prop 3 is a locked reward: covered by the reward button and taking no drag.
        Assert.True(On(rewardBtn));
        Assert.Equal("Reward3", rewardBtn.name);
        // The reward slot's CanvasGroup blocks no raycasts, so it cannot be dragged.
        Assert.False(slots[3].GetComponent<CanvasGroup>().blocksRaycasts);
        // Slot 2 is prop 2, saved as 2 for part 0.
        DropProp(2, Dress);
        Host.Run(0.4f);
        Assert.Same(Props[2], Dress.GetSprite());
        Assert.Equal(2, PlayerPrefs.GetInt("DecorPartsDoll0", -1));

        // Per these asserts, Scroll2 and Scroll3 set the arrows from the bar's value. At 0.1,
        // panel 3 hides down and shows up; at 0.5, panel 2 shows both.
        var bar = new GameObject("Scrollbar").AddComponent<Scrollbar>();
        bar.value = 0.1f;
        m.Scroll3(bar);
        Assert.Equal((false, true), (On(m.p3BtnDownS), On(m.p3BtnUpS)));
        bar.value = 0.5f;
        m.Scroll2(bar);
        Assert.Equal((true, true), (On(m.p2BtnDown), On(m.p2BtnUp)));
        // Just after ShowPanel3Content, the same 0.1 gives the opposite arrows. 0.25 s later,
        // Scroll3 follows the bar again.
        m.ShowPanel3Content(0);
        bar.value = 0.1f;
        m.Scroll3(bar);
        Assert.Equal((true, false), (On(m.p3BtnDownS), On(m.p3BtnUpS)));
        Host.Run(0.25f);
        m.Scroll3(bar);
        Assert.Equal((false, true), (On(m.p3BtnDownS), On(m.p3BtnUpS)));
    }

    [Fact]
    public void PageButtons_FirstMiddleAndLastPage_ASinglePageShowsNone()
    {
        Play("Dressup", () => DressupScene(false));
        Host.Step();
        // Three dress pages from "211": on the first page only the down button shows.
        m.ShowPanel3Props(0);
        Assert.Equal((true, false), PageBtns());
        // As these asserts expect, -1 moves to the next page and -2 back a page. The last page
        // holds the reward prop 3, covered by the reward button, with slot 0 not interactable.
        m.ShowPanel3Props(-1);
        Assert.Equal((true, true), PageBtns());
        Assert.Equal(new[] { "2" }, Shown());
        m.ShowPanel3Props(-1);
        Assert.Equal((false, true), PageBtns());
        Assert.Equal(new[] { "3" }, Shown());
        Assert.True(On(rewardBtn));
        Assert.False(slots[0].GetComponent<CanvasGroup>().interactable);
        m.ShowPanel3Props(-2);
        Assert.Equal((true, true), PageBtns());
        Assert.False(On(rewardBtn));
        Assert.True(slots[0].GetComponent<CanvasGroup>().interactable);

        // The hair has a single page of two, so no page buttons show.
        m.ShowPanel3Props(1);
        Assert.Equal((false, false), PageBtns());
    }

    [Fact]
    public void PropDroppedAwayFromItsPart_GoesBackAndChangesNothing()
    {
        Play("Dressup", () => DressupScene(false));
        Host.Step();
        m.ShowPanel3Props(0);
        Vector3 start = slots[0].transform.position;
        // Slot 0 dropped on the hair instead of the dress. After 0.4 s the slot is back and the
        // dress is still Plain at full fill, with no dummy, no reveal and nothing saved.
        DropProp(0, Hair);
        Host.Run(0.4f);
        Assert.Equal(start, slots[0].transform.position);
        Assert.Same(Plain, Dress.GetSprite());
        Assert.Equal(1, Dress.GetFill());
        Assert.False(On(m.modelPartsDummy[0]));
        Assert.DoesNotContain("reveal", Playing(snd));
        Assert.Equal(-1, PlayerPrefs.GetInt("DecorPartsDoll0", -1));
    }

    [Fact]
    public void ColourPartWithAnExtra_FillsTheExtraBackAndHidesItsDummy()
    {
        Play("Dressup", () => DressupScene(false, d =>
        {
            // One extra and one hidden extra dummy per part, in modelParts order.
            d.extras = new[] { Ui("DressExtra"), Ui("HairExtra") };
            d.extraDummyies = new[] { Ui("DressExtraDummy"), Ui("HairExtraDummy") };
            foreach (GameObject x in d.extraDummyies) x.SetActive(false);
        }));
        Host.Step();
        m.ShowPanel3Props(1);
        DropProp(0, Hair);
        // During the drop the hair's extra empties and its dummy shows. After the swap the extra
        // fills back to 1 and the dummy hides.
        Assert.Equal((0f, true), (m.extras[1].GetFill(), On(m.extraDummyies[1])));
        Host.Run(0.4f);
        Assert.Equal(Color.red, Hair.GetColor());
        Assert.Equal((1f, false), (m.extras[1].GetFill(), On(m.extraDummyies[1])));
    }

    [Fact]
    public void ColourPartWithNoDummy_StartsFromTheSavedColour_ADropColoursItWithAPop()
    {
        // Saved before play: prop 5 for the hair.
        PlayerPrefs.SetInt("DecorPartsDoll1", 5);
        Play("Dressup", () => DressupScene(false, d =>
        {
            // The hair gets no dummy, and isSpriteGetMode loads saved props at start.
            d.modelPartsDummy = new[] { d.modelPartsDummy[0], null };
            d.isSpriteGetMode = true;
        }));
        Host.Step();
        // After one frame the dress shows prop 0 and the hair the saved Clrs[5].
        Assert.Same(Props[0], Dress.GetSprite());
        Assert.Equal(Clrs[5], Hair.GetColor());

        m.ShowPanel3Props(1);
        DropProp(0, Hair);
        // Without a dummy the colour changes at once and the part pops: its scale is under 0.5
        // right after and back to 1 by 0.8 s. Prop 4 is then saved.
        Assert.Equal(Color.red, Hair.GetColor());
        Assert.True(Hair.transform.localScale.x < 0.5f);
        Host.Run(0.8f);
        Assert.Equal(Vector3.one, Hair.transform.localScale);
        Assert.Equal(4, PlayerPrefs.GetInt("DecorPartsDoll1", -1));
    }

    [Fact]
    public void J16_DressupSpriteControl_DressesTheModelFromWhatDressupSaved()
    {
        // Registering DressedScene lets load.LoadScene rebuild it later in this test.
        Host.RegisterScene("Dressed", DressedScene);
        Play("Dressed", DressedScene);
        Host.Step();
        // The first load shows prop 0 on the dress and red, prop 4's colour, on the hair.
        Assert.Same(Props[0], carried.modelParts[0].GetSprite());
        Assert.Equal(Color.red, carried.modelParts[1].GetColor());

        LoadSceneControl load = null;
        Play("Dressup", () => DressupScene(false, d => load = d.gameObject.AddComponent<LoadSceneControl>()));
        Host.Step();
        // Slot 0 on the second dress page is prop 2, and slot 1 on the hair page is prop 5,
        // Clrs[5].
        m.ShowPanel3Props(0);
        m.ShowPanel3Props(-1);
        DropProp(0, Dress);
        Host.Run(0.4f);
        m.ShowPanel3Props(1);
        DropProp(1, Hair);
        Host.Run(0.4f);
        m.LevelFinished();
        load.LoadScene("Dressed");
        // RunUntil must see the scene switch within its limit of 1.
        Assert.True(Host.RunUntil(() => ActiveScene == "Dressed", 1));
        Host.Step();
        // The later scene reads prop 2 and prop 5 back from what the dress-up saved.
        Assert.Same(Props[2], carried.modelParts[0].GetSprite());
        Assert.Equal(Clrs[5], carried.modelParts[1].GetColor());
    }
}
