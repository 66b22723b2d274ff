/*
 * Builds the home, menu, level, grade and step scenes in code through the GameTest helpers and
 * checks how saved PlayerPrefs progress drives what each screen shows. Builders write the
 * components they create into static fields (home, activity, ran), so a test reads state after the
 * host has run the scene. Progress strings hold one character per level, and the tests trace how
 * they become locks, interactable buttons and shown groups. Each test follows the same order: seed
 * prefs, register any scene the code will load, Play, then Step or Run the host before asserting.
 */
using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary> Home, menu and progress: J9 to J14. </summary>
public class HomeTests : GameTest
{
    /// <summary>
    /// Set by HomeScene when the host builds the scene, and replaced on every rebuild, so after a
    /// reload it points at the new scene's manager.
    /// </summary>
    static HomeManager home;

    /// <summary>
    /// Places the objects two units apart on x (name0 at 0, name1 at 2, …), which is why J12
    /// expects x = 2 for the second grade position.
    /// </summary>
    static GameObject[] Row(string name, int count, bool active)
    {
        GameObject[] row = Enumerable.Range(0, count).Select(i => Ui(name + i, i * 2)).ToArray();
        // Rows built with false start hidden, so a later activeSelf of true shows that the game
        // code turned that object on.
        row.Active(active);
        return row;
    }

    /// <summary>
    /// Shared by two tests and used as the "Menu" scene too, so both a first start and a reset land
    /// on the same setup.
    /// </summary>
    static void HomeScene()
    {
        MainCamera();
        Sounds();
        new GameObject("AdMobManager").AddComponent<AdMobManager>();
        home = new GameObject("HomeManager").AddComponent<HomeManager>();
        home.loadSceneCtrl = home.gameObject.AddComponent<LoadSceneControl>();
        home.nextSceneName = "Level";
        home.isTitleAnim = true;
        home.Title = Ui("Title", 0, 3);
        home.particleP = new GameObject("Particles");
        for (int i = 0; i < 2; i++) new GameObject("P" + i).AddComponent<ParticleSystem>().transform.SetParent(home.particleP.transform);
        home.termsPanel = Ui("Terms");
        home.termsPanelStartPos = Ui("TermsStart", 0, -10);
        home.moveObjs = Row("Move", 2, true);
        home.startPoses = Row("MoveStart", 2, true);
        // The start positions are offset downward from the move objects, so the slide-in can be
        // seen reaching the move objects' own x of 0 and 2.
        foreach (GameObject pos in home.startPoses) pos.ObjectOffset(0, -10);
        home.animTimes = new[] { 0.5f, 0.5f };
        home.nextMoveObjDelayies = new[] { 0.2f, 0.2f };
        home.btns = Row("Btn", 4, true);
        for (int i = 0; i < 4; i++)
        {
            // Copies the loop index, because a lambda that captured i itself would see its final
            // value 4 on every button.
            int grade = i;
            UnityEventTools.AddPersistentListener(home.btns[i].AddComponent<CustomButton>().OnClick, () => home.LoadScene(grade));
        }
        home.locks = Row("Lock", 4, true);
        home.showGroup0 = Row("Group0_", 1, false);
        home.showGroup1 = Row("Group1_", 1, false);
        home.showGroup2 = Row("Group2_", 1, false);
        home.showGroup3 = Row("Group3_", 1, false);
        home.rewParticles = home.btns.Select(b => b.AddComponent<ParticleSystem>()).ToArray();
    }

    /// <summary>
    /// Reads activeSelf rather than activeInHierarchy, so only each object's own flag counts.
    /// </summary>
    static bool[] Shown(GameObject[] objs) => objs.Select(o => o.activeSelf).ToArray();

    [Fact]
    public void J9_HomeScreen_SlidesInAndShowsSavedProgress()
    {
        // With "1100", grades 0 and 1 are open and 2 and 3 locked, giving locks
        // false,false,true,true. With "0100", only grade 1 is finished, so only showGroup1
        // appears.
        PlayerPrefs.SetString("level", "1100");
        PlayerPrefs.SetString("levelFin", "0100");
        // Registered so that loading the next scene, "Level", has a scene to go to.
        Host.RegisterScene("Level", () => Sounds());
        Play("Home", HomeScene);
        // After the first frame the slide-in has only begun: the title is at scale 0, only the
        // first move object is on, and the terms panel is still hidden.
        Host.Step();
        Assert.Contains("defaultBanner", admob.Admob.Instance().ShownBanners);
        Assert.Equal(0, home.Title.GetScale().x);
        Assert.True(home.moveObjs[0].activeSelf);
        Assert.False(home.moveObjs[1].activeSelf);
        Assert.False(home.termsPanel.activeSelf);

        Host.Run(2);
        Assert.Equal(1, home.Title.GetScale().x, 2);
        Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(2, 0, 0) }, home.moveObjs.Select(o => o.GetPosition()));
        Assert.True(home.termsPanel.activeSelf);
        // Showing the terms also stores Term = 1, which the next test relies on to skip the panel
        // on later starts.
        Assert.Equal(1, PlayerPrefs.GetInt("Term"));
        Assert.Contains(home.particles, p => p.isPlaying);
        Assert.Equal(new[] { false, false, true, true }, Shown(home.locks));
        Assert.Equal(new[] { true, true, false, false }, home.btns.Select(b => b.GetComponent<CanvasGroup>().interactable));
        Assert.Equal(new[] { true, true, false, false }, home.rewParticles.Select(p => p.isPlaying));
        Assert.Equal(new[] { false, true, false, false }, new[] { home.showGroup0[0], home.showGroup1[0], home.showGroup2[0], home.showGroup3[0] }.Select(o => o.activeSelf));

        // Grade 2 is locked, so clicking it neither loads a scene nor writes Grade; the -1 default
        // shows that the key is still missing.
        Host.Click(home.btns[2]);
        Host.Step();
        Assert.Equal("Home", ActiveScene);
        Assert.Equal(-1, PlayerPrefs.GetInt("Grade", -1));
        Host.Click(home.btns[1]);
        Host.Step();
        Assert.Equal("Level", ActiveScene);
        Assert.Equal(1, PlayerPrefs.GetInt("Grade", -1));
    }

    [Fact]
    public void Home_TermsOnlyOnTheFirstRunUntilReset()
    {
        // Registering "Menu" with the home builder lets the reset reload into a scene whose terms
        // panel and levelStr can be read.
        Host.RegisterScene("Menu", HomeScene);
        Play("Home", HomeScene);
        Host.Run(1);
        Assert.True(home.termsPanel.activeSelf);
        // With prefs cleared, grade 0 is open and the rest are locked, and no group is shown
        // because nothing is finished.
        Assert.Equal(new[] { false, true, true, true }, Shown(home.locks));
        Assert.All(new[] { home.showGroup0, home.showGroup1, home.showGroup2, home.showGroup3 }, g => Assert.False(g[0].activeSelf));

        // A second start keeps the Term pref, so the panel stays hidden.
        Host.Start("Home");
        Host.Run(1);
        Assert.False(home.termsPanel.activeSelf);

        home.LearnMore();
        Assert.Equal(new[] { "http://www.studio.example/privacy-mobile.html" }, OpenedUrls);
        // Progress is set to all open just before the reset, so the "1000" afterwards shows that
        // the reset wiped it back to only grade 0 and cleared Term.
        PlayerPrefs.SetString("level", "1111");
        home.ResetAndLoadMenu();
        Host.Step();
        Assert.Equal("Menu", ActiveScene);
        Host.Run(1);
        Assert.True(home.termsPanel.activeSelf);
        Assert.Equal("1000", home.levelStr);
    }

    [Fact]
    public void J10_LevelMenu_LocksBobbingAndTheLevelToggle()
    {
        MenuManager menu = null;
        // Here "1010" opens levels 0 and 2. The levelFin of "1" marks only the first as finished,
        // and that decides which sprite toggle button is shown.
        PlayerPrefs.SetString("level", "1010");
        PlayerPrefs.SetString("levelFin", "1");
        Host.RegisterScene("Level3", () => Sounds());
        Play("Menu", () =>
        {
            Sounds();
            menu = new GameObject("MenuManager").AddComponent<MenuManager>();
            menu.loadSceneCtrl = menu.gameObject.AddComponent<LoadSceneControl>();
            menu.isAnimationOn = true;
            menu.btns = Row("Btn", 3, true);
            menu.locks = Row("Lock", 3, true);
            menu.spriteChangObjs = Row("Cake", 2, true);
            menu.spriteChangObjBtns = Row("Toggle", 2, true);
            menu.spriteChangObjSprs = new[] { Spr("cake0"), Spr("cake1") };
            menu.spriteChangObj1Sprs = new[] { Spr("plate0"), Spr("plate1") };
        });
        Host.Run(2);
        Assert.Equal(new[] { false, true, false }, Shown(menu.locks));
        Assert.Equal(new[] { true, false, true }, menu.btns.Select(b => b.GetComponent<CanvasGroup>().interactable));
        Assert.Equal(new[] { false, true }, Shown(menu.spriteChangObjBtns));
        // The animation bobs the buttons within a quarter unit of their rows, and at least one
        // must have moved off zero by now.
        Assert.All(menu.btns, b => Assert.InRange(b.GetPosition().y, -0.25f, 0.25f));
        Assert.Contains(menu.btns, b => b.GetPosition().y != 0);

        // Index 1 picks the second cake and plate sprites and swaps which toggle is offered.
        menu.ChangeSpr(1);
        Assert.Equal(new[] { "cake1", "plate1" }, menu.spriteChangObjs.Select(o => o.GetSprite().name));
        Assert.Equal(new[] { true, false }, Shown(menu.spriteChangObjBtns));
        menu.LoadLevel();
        Host.Step();
        Assert.Equal("Level3", ActiveScene);
    }

    /// <summary>
    /// Level 1 finishing marks index 1 in levelFin ("0100") and opens index 2. Starting from the
    /// default "1000", that gives "1010".
    /// </summary>
    [Fact]
    public void J11_LevelUnlock_FinishedLevelOpensTheNext()
    {
        SceneActivity activity = null;
        TargetManager targets = null;
        SettingsManager s = null;
        Play("Level", () =>
        {
            s = Sounds();
            activity = new GameObject("SceneActivity").AddComponent<SceneActivity>();
            activity.sceneId = 1;
            activity.isFinalLevel = true;
            activity.nextBtn = Row("Next", 1, false)[0];
            targets = Ui("Targets").AddComponent<TargetManager>();
            targets.levelMode = "Cook";
            targets.locks = Row("Lock", 6, true);
            targets.btns = Row("Btn", 6, true);
            targets.texts = Row("Text", 2, true);
        });
        Host.Step();
        activity.LevelFinished1();
        Assert.Equal("0100", PlayerPrefs.GetString("levelFin"));
        Assert.Equal("1010", PlayerPrefs.GetString("level"));
        Assert.True(activity.nextBtn.activeSelf);
        Assert.Equal(new[] { "finish" }, Playing(s));

        // The target manager creates the Cook string with its first of six levels open, so only
        // lock 0 is hidden.
        Assert.Equal("100000", PlayerPrefs.GetString("Cook"));
        Assert.Equal(new[] { false, true, true, true, true, true }, Shown(targets.locks));
        // LevelEndCheck opens the next target (index 1) and switches the texts. Lock 1 is hidden
        // only after a short delay, checked after 0.35 s.
        targets.LevelEndCheck();
        Assert.Equal("110000", PlayerPrefs.GetString("Cook"));
        Assert.Equal(new[] { false, true }, Shown(targets.texts));
        Assert.True(targets.locks[1].activeSelf);
        Host.Run(0.35f);
        Assert.Equal(new[] { false, false, true, true, true, true }, Shown(targets.locks));
        Assert.True(targets.btns[1].GetComponent<CanvasGroup>().interactable);

        // The last level marks its flag and shows next; there is no level left to open.
        Host.Run(0.2f);
        // Flag 3 is set ("0101"), but level stays "1010" because there is no index 4 to open. The
        // finish clip alone is heard because the earlier one ended during the 0.2 s run.
        activity.sceneId = 3;
        activity.nextBtn.SetActive(false);
        activity.LevelFinished1();
        Assert.Equal("0101", PlayerPrefs.GetString("levelFin"));
        Assert.Equal("1010", PlayerPrefs.GetString("level"));
        Assert.True(activity.nextBtn.activeSelf);
        Assert.Equal(new[] { "finish" }, Playing(s));
    }

    [Fact]
    public void J12_GradeSetup_AppliesTheSavedGrade()
    {
        GradeControl grade = null;
        // Grade 1 selects index 1 of each array. That gives sprite board1 with its 200×50 native
        // size, the x of Pos1 (2), shown, not interactable, red, and objs false,true.
        PlayerPrefs.SetInt("Grade", 1);
        Play("Level", () =>
        {
            grade = Ui("Board").AddComponent<GradeControl>();
            grade.mySprs = new[] { Spr("board0"), Spr("board1", 200, 50) };
            grade.myPoses = Row("Pos", 2, true);
            grade.isVisible = new[] { false, true };
            grade.isEnable = new[] { true, false };
            grade.myClrs = new[] { Color.white, Color.red };
            grade.objs = Row("Obj", 2, true);
        });
        Host.Step();
        Assert.Equal("board1", grade.gameObject.GetSprite().name);
        Assert.Equal(new Vector2(200, 50), grade.GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(2, grade.gameObject.GetPosition().x);
        Assert.True(grade.gameObject.activeSelf);
        Assert.False(grade.GetComponent<CanvasGroup>().interactable);
        Assert.Equal(Color.red, grade.gameObject.GetColor());
        Assert.Equal(new[] { false, true }, Shown(grade.objs));
    }

    [Fact]
    public void J13_SharedHelpers_MoneyCoinsAndLevels()
    {
        GameObject purse = null, coin = null;
        Play("Shop", () =>
        {
            purse = Ui("Purse", 5, 5);
            coin = Ui("Coin");
            coin.AddComponent<ObjManager>();
            coin.SetActive(false);
        });
        Sprite[] sprs = { Spr("c1"), Spr("c5"), Spr("c10") };
        // 27 is split greedily from the largest value: 10 + 10 + 5 + 1 + 1. Each coin is named
        // after its value and takes myGroup and the sprite from that value's index.
        GameObject[] coins = CommonManager.GenerateMoney(27, coin, sprs, new[] { 1, 5, 10 }, purse.transform);
        Assert.Equal(new[] { "10", "10", "5", "1", "1" }, coins.Select(c => c.name));
        Assert.Equal(new[] { 2, 2, 1, 0, 0 }, coins.Select(c => c.GetComponent<ObjManager>().myGroup));
        Assert.Equal(new[] { "c10", "c10", "c5", "c1", "c1" }, coins.Select(c => c.GetSprite().name));
        Assert.All(coins, c => Assert.Same(purse.transform, c.transform.parent));
        // Coins are laid out under the purse with local x between -1 and 0.
        Assert.All(coins, c => Assert.InRange(c.transform.localPosition.x, -1, 0));
        Assert.Equal(5, purse.transform.childCount);

        // Adding 7 to an empty count and removing 2 leaves 5.
        CommonManager.AddCoins(7);
        CommonManager.RemoveCoins(2);
        Assert.Equal(5, PlayerPrefs.GetInt("CoinCount"));

        PlayerPrefs.SetString("Bake", "10");
        // AddLevels appends locked levels, turning "10" into "1000", and on a missing key it
        // starts from empty: "000".
        CommonManager.AddLevels("Bake", 2);
        Assert.Equal("1000", PlayerPrefs.GetString("Bake"));
        CommonManager.AddLevels("Wash", 3);
        Assert.Equal("000", PlayerPrefs.GetString("Wash"));
        // UpdateLevels opens the given index: index 2 of "1000" gives "1010".
        Assert.Equal("1010", CommonManager.UpdateLevels("1000", 2));
        // The '2' at index 3 reads as true, like the '1's; only the '0' gives false.
        Assert.Equal(new[] { true, false, true, true }, new bool[4].CheckLevels("1012"));
    }

    [Fact]
    public void SharedHelpers_RandomOrdersHitsRangesAndNames()
    {
        Play("Rules", () => { });
        // Only the first count slots are filled, with a shuffled 0..count-1, so sorting them must
        // give the exact range.
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, CommonManager.GenerateRandArray1(new int[6], 5).Take(5).OrderBy(i => i));
        int[] partial = new int[5].GenerateRandArray(3);
        Assert.Equal(new[] { 0, 1, 2 }, partial.Take(3).OrderBy(i => i));
        // The slots past the count keep their zeros.
        Assert.Equal(new[] { 0, 0 }, partial.Skip(3));

        GameObject a = Ui("12", 0, 0), b = Ui("b", 1, 0.5f);
        // b is 1 across and 0.5 up from a. It hits within limits of 1.1 and 0.6, but not at
        // exactly 1, so the x gap must be below the limit.
        Assert.True(a.CheckHit(b, 1.1f, 0.6f));
        Assert.False(a.CheckHit(b, 1, 0.6f));
        // 15 sits halfway from 10 to 20, so the default output range gives 0.5 and the range
        // 0..200 gives 100.
        Assert.Equal(0.5f, a.SetRange(15, 10, 20));
        Assert.Equal(100, a.SetRange(15, 10, 20, 0, 200));
        // The name "12" passes the check while "b" fails it.
        Assert.True(a.NameCheck());
        Assert.False(b.NameCheck());

        var animator = a.AddComponent<Animator>();
        CommonManager.EyeControl(animator, "Close");
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Close"));

        // RotateTo turns to the target's angles; its callback overloads call back at the end.
        SettingsManager sounds = Sounds();
        GameObject knob = Ui("Knob"), turned = Ui("Turned", 3, 4);
        turned.transform.eulerAngles = new Vector3(0, 0, 90);
        // Each call turns the knob to the target's current z angle within 0.5 s. The 0.55 s runs
        // leave time for the turn to end and its callback to fire.
        knob.RotateTo(knob, turned, 0.5f);
        Host.Run(0.55f);
        Assert.Equal(90, knob.transform.eulerAngles.z, 2);
        turned.transform.eulerAngles = new Vector3(0, 0, 30);
        knob.RotateTo(knob, turned, 0.5f, sounds.gameObject, "BtnClickSnd");
        Host.Run(0.55f);
        Assert.Equal(30, knob.transform.eulerAngles.z, 2);
        Assert.Equal(new[] { "click" }, Playing(sounds));
        turned.transform.eulerAngles = new Vector3(0, 0, 60);
        // The extra argument 1 picks onceClips[1], heard as "once1".
        knob.RotateTo(knob, turned, 0.5f, sounds.gameObject, "PlayAtOnce", 1);
        Host.Run(0.55f);
        Assert.Equal(60, knob.transform.eulerAngles.z, 2);
        Assert.Contains("once1", Playing(sounds));
    }

    [Fact]
    public void SharedHelpers_AutoButtonLayoutShrinksUntilTheButtonsFit()
    {
        Play("Dress", () => { });
        // Props sits under Panel3, and its buttons are laid out inside it.
        GameObject panel = Ui("Panel3"), props = Ui("Props", 0, 0, panel.transform);
        panel.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 477);
        CommonManager.panel3 = panel;
        CommonManager.resize = props;
        CommonManager.parentStartY = 100;
        CommonManager.Btns = Enumerable.Range(0, 4).Select(i => Ui("Btn" + i, 0, 0, props.transform)).ToArray();
        foreach (GameObject btn in CommonManager.Btns)
            CommonManager.SetSpriteG(btn, Spr("wide", 200, 200), panel, props, CommonManager.Btns);
        // SetSpriteG starts every button at 130×130 whatever the sprite's size.
        Assert.Equal(new Vector2(130, 130), CommonManager.Btns[0].GetComponent<RectTransform>().sizeDelta);

        CommonManager.checkHeight();
        // checkHeight shrinks the buttons to 96 each. Rows are 99.2 apart (96 plus a 3.2 gap),
        // with centres from -48 down to -345.6.
        Assert.All(CommonManager.Btns, b => Assert.Equal(new Vector2(96, 96), b.GetComponent<RectTransform>().sizeDelta));
        Assert.Equal(new[] { -48f, -147.2f, -246.4f, -345.6f }, CommonManager.Btns.Select(b => (float)System.Math.Round(b.transform.localPosition.y, 2)));
        // Four buttons take 384 plus three 3.2 gaps, 393.6 in all. (400 − 393.6) / 2 = 3.2, so
        // props sits at 100 − 3.2 = 96.8.
        Assert.Equal(100 - (400 - (384 + 3.2f * 3)) / 2, props.transform.localPosition.y, 3);
    }

    /// <summary>
    /// StepScene assigns these, and ran counts how often each activity event has fired, so tests
    /// can tell which grade's activity ran.
    /// </summary>
    static SceneActivity activity;
    static int[] ran;

    static void StepScene()
    {
        MainCamera();
        Sounds();
        activity = new GameObject("SceneActivity").AddComponent<SceneActivity>();
        activity.isDefaultEnableObj = true;
        // A hit counts when the drop is within one unit of the sink, which sets up the hit and the
        // miss in the two tests below.
        activity.hitValue = 1;
        activity.moveTime = 0.5f;
        GameObject shelf = Ui("Shelf");
        activity.objs = new[] { Ui("Cup", -3, 0, shelf.transform), Ui("Plate", -3, 2, shelf.transform) };
        activity.dragParent = Ui("DragParent", 0, 4).transform;
        activity.dragEndObj = Ui("Sink", 3, 0);
        activity.arrow = Row("Arrow", 1, false)[0];
        activity.hand = Ui("Hand");
        activity.nextBtn = Row("Next", 1, false)[0];
        activity.startPos = Ui("StartPos", 0, -10);
        activity.popups = Row("Popup", 3, true);
        activity.bg = Ui("Bg");
        activity.bgSprs = new[] { Spr("bg0"), Spr("bg1") };
        activity.Doors = new[] { Ui("DoorL"), Ui("DoorR") };
        ran = new int[2];
        activity.activities = new[] { new UnityEvent(), new UnityEvent() };
        // Persistent listeners are used so the events run like ones set in a scene file.
        UnityEventTools.AddPersistentListener(activity.activities[0], () => ran[0]++);
        UnityEventTools.AddPersistentListener(activity.activities[1], () => ran[1]++);
    }

    [Fact]
    public void J14_StepActivity_ArrowDropsAndFinish()
    {
        // Grade 1 picks popup 1 and background bg1, and later picks activity 1 for the moves.
        PlayerPrefs.SetInt("Grade", 1);
        Play("Step", StepScene);
        Host.Step();
        Assert.Equal(new[] { false, true, false }, Shown(activity.popups));
        Assert.Equal("bg1", activity.bg.GetSprite().name);
        Assert.Equal(activity.objs[0].GetPosition(), activity.arrow.GetPosition());
        Assert.True(activity.arrow.activeSelf);

        GameObject cup = activity.objs[0];
        // The drag ends at (2.5, 0.2), within hitValue of the sink at (3, 0). The cup is hidden
        // and put back at its start, under Shelf at sibling index 0.
        Drag(() => activity.BeginDrag(cup), activity.onDrag, activity.EndDrag, new Vector3(0, 0, 0), new Vector3(2.5f, 0.2f, 0));
        Assert.False(cup.activeSelf);
        Assert.Equal(new Vector3(-3, 0, 0), cup.GetPosition());
        Assert.Equal("Shelf", cup.transform.parent.name);
        Assert.Equal(0, cup.transform.GetSiblingIndex());

        // Each step moves the arrow to the next object, and stepping past the last one shows the
        // next button.
        activity.GotoNextstep();
        Assert.Equal(activity.objs[1].GetPosition(), activity.arrow.GetPosition());
        activity.GotoNextstep();
        Assert.True(activity.nextBtn.activeSelf);
    }

    [Fact]
    public void StepActivity_MissReturnsTheObjectAndActivitiesFollowTheGrade()
    {
        PlayerPrefs.SetInt("Grade", 1);
        Host.RegisterScene("HomeTitle", () => Sounds());
        Play("Step", StepScene);
        Host.Step();
        GameObject plate = activity.objs[1];
        // Dropped at (1.5, 0), 1.5 units from the sink and outside hitValue, the plate returns to
        // its start still shown.
        Drag(() => activity.BeginDrag(plate), activity.onDrag, activity.EndDrag, new Vector3(-3, 2, 0), new Vector3(1.5f, 0, 0));
        Assert.True(plate.activeSelf);
        Assert.Equal(new Vector3(-3, 2, 0), plate.GetPosition());
        Assert.Equal("Shelf", plate.transform.parent.name);

        GameObject box = Ui("Box", 4, 4);
        // The box first jumps to startPos's y of -10, then moves back to 4 over moveTime. Only
        // after that does activity 1 run once.
        activity.MoveObjWithFun(box);
        Assert.Equal(-10, box.GetPosition().y);
        Host.Run(0.55f);
        Assert.Equal(4, box.GetPosition().y, 3);
        Assert.Equal(new[] { 0, 1 }, ran);
        // Hiding scales the box to zero over about a second and then runs the grade's activity
        // again, bringing ran[1] to 2.
        activity.HideObjWithFun(box);
        Host.Run(1.05f);
        Assert.Equal(0, box.GetScale().x, 3);
        Assert.Equal(new[] { 0, 2 }, ran);

        // Both doors fill together, about halfway after 0.5 s, and HomeTitle must load within the
        // next 0.6 s.
        activity.opendoor();
        Host.Run(0.5f);
        Assert.InRange(activity.Doors[1].GetFill(), 0.4f, 0.6f);
        Assert.Equal(activity.Doors[0].GetFill(), activity.Doors[1].GetFill());
        Assert.True(Host.RunUntil(() => ActiveScene == "HomeTitle", 0.6f));
    }
}
