/*
 * Tests that rebuild the game from cleared PlayerPrefs and input, drive it with text commands
 * passed one by one to Program.Do, and assert on state read through the static instances of
 * ManagerGame, DialogManager, PlayerCar and LevelManager. Start can seed the four save keys so a
 * test begins mid-game at a given level, dialog and meter value. PlayerPrefs, Input,
 * Time.timeScale and those instances are static and outlive a test, so parallel runs are disabled
 * and every test but the last calls Start first. Timings in the assertions are cumulative: each
 * check holds at the sum of the waits before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test loads scene 0 and plays it through the example's commands.</summary>
public class GameTests
{
    static ManagerGame game => ManagerGame.instance;
    static DialogManager dialog => DialogManager.instance;
    static string text => dialog.refText.text;
    static Transform car => PlayerCar.instance.transform;
    /// <summary>
    /// Reads activeSelf, not activeInHierarchy, so a button counts as shown even when a parent of
    /// it is inactive.
    /// </summary>
    static bool[] buttonsShown => dialog.refUIButtonsAnswer.Select(b => b.gameObject.activeSelf).ToArray();
    /// <summary>
    /// The stub's FindObjectsOfType returns only live components, so destroyed or inactive objects
    /// and prefab assets are left out.
    /// </summary>
    static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();

    static void Play(params string[] lines) => Array.ForEach(lines, Program.Do);

    /// <summary>A fresh install, or one that saved this level, dialog and meter after launching.</summary>
    static void Start(int level = -1, int dialogIndex = 0, float love = 0)
    {
        // Clears saves left by an earlier test, so a call with no level sees a fresh install.
        PlayerPrefs.DeleteAll();
        // Input and time scale are static, and a test can end with a key held or time frozen, as
        // the crash test does.
        Input.keys.Clear();
        Input.mouseButton = false;
        Time.timeScale = 1;
        if (level >= 0)
        {
            PlayerPrefs.SetInt("saveLevel", level);
            PlayerPrefs.SetInt("saveDialog", dialogIndex);
            PlayerPrefs.SetFloat("saveLove", love);
            // A saved 0 lets these tests play without a launch click; compare the resumed start in
            // SaveDialogStoresProgressAndTheNextStartResumes, which shows no introduction.
            PlayerPrefs.SetInt("saveFirstLaunch", 0);
        }
        Program.Start();
    }

    [Fact]
    public void IntroductionFreezesTimeUntilLaunch()
    {
        Start();
        Play("wait 5");
        Assert.True(game.refIntroduction.activeSelf);
        // Before launch, time is frozen and the black curtain is opaque.
        Assert.Equal((0f, 1f), (Time.timeScale, game.refImageBlackCurtain.color.a));
        Assert.Equal(0, dialog.refCanvasGroup.alpha, 3);
        Play("click launch");
        Assert.True(game.refAudioSourceFirstLaunch.isPlaying);
        Assert.Equal(1, Time.timeScale);
        Play("wait 2.9");
        Assert.True(game.refIntroduction.activeSelf);
        // The introduction closes between 2.9 and 3.4 seconds after the launch click.
        Play("wait 0.5");
        Assert.False(game.refIntroduction.activeSelf);
        Assert.Equal(0, game.refImageBlackCurtain.color.a);
    }

    [Fact]
    public void UnansweredDialogShowsFollowUpThenNextDialog()
    {
        Start();
        Play("click launch", "wait 2");
        Assert.Equal(("Hey, thanks for picking me up!", 1f), (text, dialog.refCanvasGroup.alpha));
        // At 5.2 seconds the follow-up line has replaced the question; at 10.2 the face is sad; at
        // 12.2 the index has moved to 1.
        Play("wait 3.2");
        Assert.Equal(("...Not a talker, huh?", "smile"), (text, dialog.refImageFace.sprite.name));
        Play("wait 5");
        Assert.Equal("sad", dialog.refImageFace.sprite.name);
        Play("wait 2");
        Assert.Equal(("Drift left, I want to see the lake!", 1), (text, dialog.currentDialogIndex));
    }

    [Fact]
    public void NothingShowsPastTheLastDialog()
    {
        Start(2, 2);
        Play("wait 10");
        // From level 2, dialog 2, the index reaches 3 and the panel fades to 0 while the last
        // line's text stays.
        Assert.Equal(("Thank you for this drive.", 0f, 3), (text, dialog.refCanvasGroup.alpha, dialog.currentDialogIndex));
    }

    [Fact]
    public void AnswerShowsItsDialogAndMovesTheMeter()
    {
        Start();
        Play("click launch", "wait 4.8");
        Assert.Equal(new[] { true, true, false }, buttonsShown);
        Assert.Equal("You owe me gas money.", dialog.refUIButtonsAnswer[1].refText.text);
        Play("click answer 0");
        Assert.Equal(new[] { false, false, false }, buttonsShown);
        Assert.Equal(0, game.loveValue);
        // The reply and the meter change land between 0.5 and 1 second after the click; answer 0
        // of the first dialog adds 10.
        Play("wait 0.5");
        Assert.Equal("Hey, thanks for picking me up!", text);
        Play("wait 0.5");
        Assert.Equal(("You're sweet.", 10f), (text, game.loveValue));
    }

    [Fact]
    public void AnswerAfterTheTimerChangesNothing()
    {
        Start(2, 1, 40);
        Play("wait 5.2", "click answer 0", "wait 1.5");
        // After 5.2 seconds the answer window is over: both the question text and the meter value
        // 40 are unchanged 1.5 seconds after the click.
        Assert.Equal(("Can I ask you something? Do you like me?", 40f), (text, game.loveValue));
    }

    [Fact]
    public void GainLeadsWithTempBarLossWithMainBar()
    {
        Start();
        Play("click launch", "click answer 0", "wait 1.6");
        // anchorMax.x is the meter over 100: a gain of 10 from 0 puts the temp bar at 0.1 first,
        // and the main bar follows within 3.1 seconds.
        Assert.Equal((0.1f, 0f), (game.refLoveBarTemp.anchorMax.x, game.refLoveBar.anchorMax.x));
        Play("wait 1.5");
        Assert.Equal(0.1f, game.refLoveBar.anchorMax.x);

        Start(0, 0, 50);
        Play("wait 2.5", "click answer 1", "wait 1.6");
        // A loss works the other way: 50 minus 10 moves the main bar to 0.4 at once, and the temp
        // bar stays at 0.5 until it catches up.
        Assert.Equal((40f, 0.4f, 0.5f), (game.loveValue, game.refLoveBar.anchorMax.x, game.refLoveBarTemp.anchorMax.x));
        Play("wait 1.5");
        Assert.Equal(0.4f, game.refLoveBarTemp.anchorMax.x);
    }

    [Fact]
    public void MeterStaysWithin0And100()
    {
        Start(0, 0, 95);
        Play("click answer 0", "wait 3.5");
        // 95 plus 10 would give 105, but the meter stops at 100 and the bar at 1.
        Assert.Equal((100f, 1f), (game.loveValue, game.refLoveBar.anchorMax.x));
    }

    [Fact]
    public void RoadTrafficAndSideElementsScrollAndGo()
    {
        Start(1, 3);
        Play("wait 3.5");
        Assert.Empty(All<RE_Car>());
        var flips = new HashSet<bool>();
        bool traffic = false;
        // Forty half-second steps watch 20 seconds of scrolling.
        for (int i = 0; i < 40; i++)
        {
            var before = All<RoadElement>().ToDictionary(r => r, r => r.transform.position.y);
            Play("wait 0.5");
            Assert.Contains(All<RoadElement>(), r => r.name == "Road(Clone)");
            // The implicit bool skips elements destroyed during the step, whose positions can no
            // longer be compared.
            foreach (var element in before.Keys.Where(r => r))
            {
                // Each element falls 3 plus its own speed per second; a speed of 2.5 gives 2.75
                // over half a second.
                Assert.Equal(before[element] - (3 + element.speed) / 2, element.transform.position.y, 3);
                Assert.True(element.transform.position.y >= element.destroyPosition);
                if (element is RE_Car trafficCar)
                {
                    traffic = true;
                    // Traffic cars take one of two lanes, at x of 1.6 or -1.6.
                    Assert.Equal(1.6f, Math.Abs(trafficCar.transform.position.x), 3);
                    Assert.Contains(trafficCar.refSprite.color, trafficCar.colors);
                    Assert.InRange(trafficCar.speed, 2.5f, 3);
                }
                if (element is RE_RoadDeco deco)
                {
                    flips.Add(deco.refSpriteRenderer.flipX);
                    Assert.Equal(deco.refSpriteRenderer.flipX ? -2.5f : 2.5f, deco.refTransform.localPosition.x);
                }
            }
        }
        Assert.True(traffic);
        // Side decorations appear both flipped at x -2.5 and unflipped at x 2.5.
        Assert.Equal(2, flips.Count);
    }

    [Fact]
    public void NewThemeBringsTunnelDialogGroupAndLaterProfile()
    {
        Start(1, 4);
        Play("wait 5.2");
        // Level 1 from dialog 4 moves on to level 2 within 5.2 seconds, restarting the dialog
        // index at 0.
        Assert.Equal((2, 0, "The city lights are lovely."), (LevelManager.instance.levelIndex, dialog.currentDialogIndex, text));
        Assert.Single(All<RoadElement>(), r => r.name == "Tunnel(Clone)");
        Assert.Equal("Day", LevelManager.instance.refPPBehavior.profile.name);
        Play("wait 3.5");
        // The post-processing profile changes from Day to Night in the 3.5 seconds after the level
        // change.
        Assert.Equal("Night", LevelManager.instance.refPPBehavior.profile.name);

        Start(2, 2);
        // This scene builder stays in Engine.scenes for later loads of scene 0; it points dialog 2
        // of level 2 at level 0 before the scene wakes.
        Engine.scenes[0] = () =>
        {
            Scene.Build();
            All<LevelManager>()[0].levelGroup.levelDatas[2].levelTheme.dialogGroup.dialogs[2].curLevelID = 0;
        };
        Engine.LoadScene(0);
        // One 60th-of-a-second frame lets the rebuilt scene run before commands are sent.
        Engine.Step(1 / 60f);
        Play("click answer 0", "wait 5.5");
        // After the answer the level index is 0, the value written into curLevelID.
        Assert.Equal(("You're sweet.", 1f, 0), (text, dialog.refCanvasGroup.alpha, LevelManager.instance.levelIndex));
    }

    [Fact]
    public void PressOnTheRoadSteersPressOverUIDoesNot()
    {
        Start();
        // The pointer moves without a press, so the car keeps x at 0.
        Play("click launch", "move 0 960", "click answer 0", "wait 1");
        Assert.Equal(0, car.position.x);
        Assert.True(game.refTextHintMove.activeSelf);
        Play("press 0 960", "wait 0.2");
        Assert.True(car.position.x < -0.5f);
        // The stub's eulerAngles run 0 to 360, so a small leftward tilt shows as a small positive
        // z.
        Assert.InRange(PlayerCar.instance.rotatedElements[0].graph.rotation.eulerAngles.z, 0.1f, 8);
        Assert.False(game.refTextHintMove.activeSelf);
        Play("move 1080 960", "wait 3");
        // Held at the right edge for 3 seconds, the car settles at x 1.72.
        Assert.Equal(1.72f, car.position.x, 2);
        Play("release", "wait 0.1");
        Assert.True(game.refTextHintMove.activeSelf);
    }

    [Fact]
    public void CrashFreezesTimeAndRetryReloadsFromTheSave()
    {
        Start(1, 3);
        while (All<RE_Car>().Length == 0) Play("wait 0.5");
        // Pressing on the side of the traffic car's x steers the player into its lane.
        Play(All<RE_Car>()[0].transform.position.x < 0 ? "press 0 960" : "press 1080 960", "wait 6");
        Assert.True(game.refAudioSourceCrash.isPlaying);
        Assert.Equal((0f, true, 1f), (Time.timeScale, game.gameOverScreen.activeSelf, game.refCanvasGroupGameOver.alpha));
        var crashed = game;
        Play("release", "click retry");
        // Retry builds a new ManagerGame, and play resumes at the saved level 1, dialog 3, with
        // time running.
        Assert.NotSame(crashed, game);
        Assert.Equal((1f, 3, 1), (Time.timeScale, dialog.currentDialogIndex, LevelManager.instance.levelIndex));
    }

    [Fact]
    public void HoldingTheSideGainsAndPicksTheFirstAnswer()
    {
        Start(0, 1);
        Assert.Equal(new[] { false, false, false }, buttonsShown);
        Play("press 0 960", "wait 1.5");
        // Holding the side adds to the meter in steps of 2.5: after 1.5 seconds it holds one or
        // two steps.
        Assert.True(game.loveValue is 2.5f or 5f);
        Play("wait 2");
        Assert.Equal("It's beautiful.", text);
        // By 3.5 seconds the hold has completed the dialog and added at least 5 + 3 × 2.5 = 12.5.
        Assert.True(game.loveValue >= 5 + 3 * 2.5f);
    }

    [Fact]
    public void LeavingTheSidePausesTheHoldTimers()
    {
        Start(0, 1);
        Play("press 0 960", "wait 1.2", "move 1080 960", "wait 0.2");
        float love = game.loveValue;
        Play("wait 0.8");
        // While the pointer is on the other side, neither the meter nor the dialog moves.
        Assert.Equal((love, "Drift left, I want to see the lake!"), (game.loveValue, text));
        Play("move 0 960", "wait 2.3");
        // The hold finishes after 1.2 + 2.3 = 3.5 seconds spent on the left, the same as an
        // unbroken hold, so leaving pauses the timers rather than resetting them.
        Assert.Equal("It's beautiful.", text);
    }

    [Fact]
    public void HoldingTheGazeFillsTheMeterThenVictory()
    {
        Start(2, 1, 40);
        Play("click answer 0", "wait 3");
        // After answer 0, the car is at y 3.4 with the main UI hidden and the gaze portrait shown.
        Assert.Equal(3.4f, car.position.y, 3);
        Assert.Equal((0f, 1f), (game.refPanelUICanvasGroup.alpha, game.refPanelPortraitGaze.alpha));
        Play("wait 6.5");
        // At 9.5 seconds the meter has gone from 40 to 55 with no victory yet.
        Assert.Equal((55f, false), (game.loveValue, game.victory));
        Play("wait 10");
        Assert.Equal((true, "Thank you for this drive."), (game.victory, text));
        Assert.False(car.GetComponent<BoxCollider2D>().enabled);
        Play("wait 26");
        // At 45.5 seconds the victory screen is fully shown: white curtain, opaque canvas and its
        // rect at y 1421.
        Assert.Equal((Color.white, 1f, 1421f), (game.refImageBlackCurtain.color, game.victoryScreenCanvas.alpha, game.victoryScreenRect.anchoredPosition.y));
        Assert.False(game.refTextHintMove.activeSelf);
    }

    [Fact]
    public void LookingAwayEndsWithoutFillingTheMeter()
    {
        Start(2, 1, 40);
        Play("click answer 1", "wait 2.2");
        // Answer 1 hides the meter bar within 2.2 seconds.
        Assert.Equal(0, game.refCanvasLoveBar.alpha);
        Play("wait 3.5");
        Assert.False(game.victory);
        Play("wait 0.5");
        // Victory comes between 5.7 and 6.2 seconds, with the meter still at 40.
        Assert.Equal((true, "Thank you for this drive.", 40f), (game.victory, text, game.loveValue));
    }

    [Fact]
    public void SaveDialogStoresProgressAndTheNextStartResumes()
    {
        Start();
        Play("click launch", "click answer 0", "wait 23");
        // By 23 seconds the first install reaches level 1's saving line.
        Assert.Equal("Let's take the highway. I'll remember this.", text);
        // Start is called without clearing PlayerPrefs, so the program reads what the saving line
        // stored.
        Program.Start();
        Assert.False(game.refIntroduction.activeSelf);
        Assert.Equal((3, 10f, 1), (dialog.currentDialogIndex, game.loveValue, LevelManager.instance.levelIndex));

        Engine.scenes[0] = () =>
        {
            Scene.Build();
            var bypassed = All<ManagerGame>()[0];
            (bypassed.bypassLoad, bypassed.saveLevel, bypassed.saveDialog, bypassed.saveLove) = (true, 2, 1, 30);
        };
        Engine.LoadScene(0);
        Engine.Step(1 / 60f);
        Assert.True(game.refIntroduction.activeSelf);
        Assert.Equal(("Can I ask you something? Do you like me?", 30f), (text, game.loveValue));
    }

    [Fact]
    public void PauseTogglesAndAnyOtherScaleGoesBackTo1()
    {
        Start(0, 0);
        Play("key P");
        Assert.Equal(0, Time.timeScale);
        Play("key P");
        Assert.Equal(1, Time.timeScale);
        // With C held, KeypadPlus moves the scale off 1, and P then sets it back to 1 rather than
        // 0.
        Play("down C", "key KeypadPlus", "up C", "key P");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void DebugKeysWithCHeld()
    {
        Start();
        Play("click launch", "down C", "key KeypadPlus", "key KeypadPlus", "key KeypadMinus");
        // 1 + 0.5 + 0.5 - 0.5 gives 1.5.
        Assert.Equal(1.5f, Time.timeScale);
        // KeypadMultiply sets the scale back to 1; G turns off the car's collider.
        Play("key KeypadMultiply", "key G");
        Assert.Equal(1, Time.timeScale);
        Assert.False(car.GetComponent<BoxCollider2D>().enabled);
        Play("key S");
        // S writes 0 to saveFirstLaunch; the default of 1 passed to GetInt shows that the key now
        // exists.
        Assert.Equal(0, PlayerPrefs.GetInt("saveFirstLaunch", 1));
        Play("key R", "wait 0.1");
        // After R, the collider is on again and, with the first launch saved, no introduction
        // shows.
        Assert.True(car.GetComponent<BoxCollider2D>().enabled);
        Assert.False(game.refIntroduction.activeSelf);
        Play("key T", "wait 0.1", "up C");
        Assert.True(game.refIntroduction.activeSelf);
        // T writes 1 to saveFirstLaunch and brings the introduction back.
        Assert.Equal(1, PlayerPrefs.GetInt("saveFirstLaunch"));
    }

    [Fact]
    public void HintBlinksOnScaledTime()
    {
        Start();
        var hint = game.refTextHintMove.GetComponent<UnityEngine.UI.Text>();
        float frozen = hint.color.a;
        Play("wait 1");
        // With time frozen before launch, the hint's alpha does not move.
        Assert.Equal(frozen, hint.color.a);
        Play("click launch", "wait 0.5");
        // After launch the alpha goes 0, 1, 0 at half-second steps, within 0.2.
        Assert.Equal(0, hint.color.a, 0.2f);
        Play("wait 0.5");
        Assert.Equal(1, hint.color.a, 0.2f);
        Play("wait 0.5");
        Assert.Equal(0, hint.color.a, 0.2f);
    }

    [Fact]
    public void ArrowsSpinTheWheelAndSetItsMotionAmount()
    {
        Start();
        var material = All<ExampleWheelController>()[0].motionVectorRenderer.material;
        int motion = Shader.PropertyToID("_MotionAmount");
        Play("click launch", "down DownArrow", "wait 1");
        // One second of DownArrow gives a motion amount of about -0.2.
        Assert.Equal(-0.2f, material.GetFloat(motion), 0.01f);
        Play("up DownArrow", "down UpArrow", "wait 3", "up UpArrow");
        // Three seconds of UpArrow stop at 0.25.
        Assert.Equal(0.25f, material.GetFloat(motion));
    }

    [Fact]
    public void ExtensionHelpers()
    {
        Start();
        var transform = new GameObject("helper").transform;
        transform.position = new Vector3(2, 3, 4);
        transform.SetPositionAxis(ExtensionMethods.Axis.x, 3, true);
        transform.SetPositionAxis(ExtensionMethods.Axis.y, 7);
        transform.SetPositionAxis(ExtensionMethods.Axis.z, 1, true);
        // A true flag adds to the axis, and no flag sets it: x 2 + 3 = 5, y 7, z 4 + 1 = 5.
        Assert.Equal(new Vector3(5, 7, 5), transform.position);
        transform.localScale = new Vector3(2, 2, 2);
        transform.ResetTransformation();
        Assert.Equal((Vector3.zero, new Vector3(1, 1, 1)), (transform.position, transform.localScale));
        // Vector3 form: z set to 9, then y 2 + 2 = 4.
        Assert.Equal(new Vector3(1, 4, 9), new Vector3(1, 2, 3).SetPositionAxis(ExtensionMethods.Axis.z, 9).SetPositionAxis(ExtensionMethods.Axis.y, 2, true));
        Assert.Equal(new Color(1, 1, 1, 0.5f), Color.white.SetAlpha(0.5f));
        // FF gives 255/255 = 1, 80 gives 128/255, and 00 gives 0, with alpha 1.
        Assert.Equal(new Color(1, 128 / 255f, 0, 1), new Color().HexToRGB("FF8000"));

        var canvas = new GameObject("canvas");
        // In the stub, adding a RectTransform replaces the GameObject's Transform.
        canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(800, 1600);
        // On an 800 by 1600 canvas, (1.40625, 2.5) maps to (200, 400): 160 canvas units per world
        // unit vertically, and 800 / 5.625, about 142.2, horizontally.
        Assert.Equal(new Vector2(200, 400), canvas.AddComponent<Canvas>().WorldToCanvas(new Vector3(1.40625f, 2.5f, 0)));
    }

    [Fact]
    public void MaterialFactoryCachesByShaderAndDisposes()
    {
        // Uses no scene, so Start is not called.
        var factory = new MaterialFactory();
        var material = factory.Get("Sprites/Default");
        Assert.Equal(("PostFX - Default", HideFlags.DontSave), (material.name, material.hideFlags));
        Assert.Same(material, factory.Get("Sprites/Default"));
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Missing"));
        factory.Dispose();
        // The stub applies destroys only at the end of a frame, so the material compares equal to
        // null only after this step.
        Engine.Step(1 / 60f);
        Assert.True(material == null);
        // After Dispose, Get builds a new material instead of returning the cached one.
        Assert.NotSame(material, factory.Get("Sprites/Default"));
    }
}
