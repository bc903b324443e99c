/*
 * Drives the example as a player would, through Example.Run command lines, then checks object
 * state, prefs and the printed output. Every test begins with Example.Start, which clears the
 * prefs and rebuilds the loading scene, because the engine's state is static and carries over from
 * test to test. Waits are seconds at 60 frames each, so timing checks fall between frame counts.
 * Clicks name a component's type and method.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// What a player does, driven through the example, then the rules it rests on.
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so Printed counts only this test's lines.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    // A new game, past the loading screen.
    void Menu(params string[] commands)
    {
        // Console is redirected process-wide before Start, so the first scene load is captured
        // too.
        System.Console.SetOut(output);
        Example.Start();
        // Five seconds is enough for the loading screen to open the menu.
        Run("wait 5");
        Run(commands);
    }

    void InLevel(int level)
    {
        // The one-second wait covers the loading panel and the level load.
        Menu("click UIManager.ClickLevel Level" + level, "wait 1");
    }

    static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Example.Run(command);
        }
    }

    static GameObject Find(string name) => Example.Find(name);
    static bool Shown(string name) => Find(name).activeInHierarchy;
    /// <summary>
    /// Child 1 is the Lock object that BuildMenu adds.
    /// </summary>
    static bool Locked(string level) => Find(level).transform.GetChild(1).gameObject.activeSelf;
    static float X(string name) => Find(name).transform.localPosition.x;
    static float[] Xs(params string[] names) => names.Select(X).ToArray();
    static AudioSource Sound(string name) => Find(name).GetComponent<AudioSource>();
    static string[] Texts() => Object.FindObjectsOfType<Text>().Select(t => t.text).ToArray();
    /// <summary>
    /// Trim drops a trailing carriage return, so a match must be the whole line.
    /// </summary>
    int Printed(string line) => output.ToString().Split('\n').Count(l => l.Trim() == line);

    [Fact]
    public void LoadingScreenFillsByAGrowingStepThenOpensTheMenu()
    {
        System.Console.SetOut(output);
        Example.Start();
        Run("wait 1");
        // 30 ticks of 0.03 s: 0.0001 * (1 + 2 + ... + 30)
        Assert.InRange(Object.FindObjectOfType<Slider>().value, 0.046f, 0.047f);
        // By 5 seconds the menu has loaded, exactly once, at build index 0.
        Run("wait 4");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(1, Printed("Scene UI loaded"));
    }

    [Fact]
    public void PlaySlidesTheMenuOverToTheLevelsAndBackSlidesItReturn()
    {
        Menu("click UIManager.OnPlay");
        Assert.True(Shown("levelPanel"));
        // homePanel and levelPanel move to their to points and the three buttons to their from
        // points.
        Assert.Equal(new[] { -1000f, 0, -1000, -1000, -1000 }, Xs("homePanel", "levelPanel", "play", "settings", "upgrades"));
        Run("click UIManager.OnBack");
        Assert.Equal(new[] { 0f, 1000, 0, 0, 0 }, Xs("homePanel", "levelPanel", "play", "settings", "upgrades"));
    }

    [Fact]
    public void ArrowsTurnTheLevelPagesAndHideAtEitherEnd()
    {
        // Two pages right puts the view at x -2000. The 0.1 s wait gives SpringPanel frames to
        // move the view to its target.
        Menu("click UIManager.OnPlay", "click UIManager.OnRightArrow", "click UIManager.OnRightArrow", "wait 0.1");
        Assert.Equal(-2000, X("levelScrollView"));
        Assert.False(Shown("rightArrow"));
        Run("click UIManager.OnLeftArrow", "click UIManager.OnLeftArrow", "wait 0.1");
        Assert.Equal(0, X("levelScrollView"));
        Assert.False(Shown("leftArrow"));
        Assert.True(Shown("rightArrow"));
    }

    [Fact]
    public void OnlyReachedLevelsOpenAndTheChosenOneIsLoadedAndStarted()
    {
        Menu("click UIManager.OnPlay", "score 90");
        Assert.False(Locked("Level1"));
        Assert.True(Locked("Level2"));
        // A locked level loads nothing, even after a second.
        Run("click UIManager.OnLevelSelect Level2", "wait 1");
        Assert.Equal(0, Application.loadedLevel);
        // An open level shows the loading panel at once and loads within a second, Level1 at index
        // 2.
        Run("click UIManager.OnLevelSelect Level1");
        Assert.True(Shown("loadingpanel"));
        Run("wait 1");
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelCurr"));
        Assert.Contains("Level : 1", Texts());
        Assert.Equal(0, BikeController.score);
        Assert.True(UIManager.isGameStart);
        Assert.True(Sound("engineSound").isPlaying);
    }

    [Fact]
    public void SettingsSwitchTheHomeAndSoundOffKeepsTheEngineQuiet()
    {
        Menu("click UIManager.OnSetting");
        Assert.True(Shown("setting") && !Shown("home"));
        // OFF names the button, so UIButton.current is the OFF button.
        Run("click UIManager.OnSoundOnOff OFF", "click UIManager.OnSettingBack");
        Assert.True(Shown("home") && !Shown("setting"));
        Assert.Equal("OFF", PlayerPrefs.GetString("SOUND"));
        // With sound OFF, SoundManger.EngineSound never starts the engine sound.
        Run("click UIManager.ClickLevel Level1", "wait 1");
        Assert.False(Sound("engineSound").isPlaying);
    }

    [Fact]
    public void HelpShowsAndHidesTheInstructions()
    {
        Menu("click UIManager.OnHelp");
        Assert.True(Shown("instructionPanel") && Shown("page2") && !Shown("homePanel"));
        Run("click UIManager.OnHelpback");
        Assert.True(!Shown("instructionPanel") && Shown("homePanel"));
    }

    [Fact]
    public void ReviewOpensTheStorePage()
    {
        Menu("click UIManager.OnReview");
        Assert.Equal(1, Printed("Opened https://play.google.com/store/apps/details?id=com.example.motogame"));
    }

    [Fact]
    public void ShowroomSlidesTheBikesOneSlideAtATime()
    {
        // Both clicks come before any frame, and the bikes end one slide on: ShowBike1 from 0 to
        // 1000, ShowBike2 from 1000 to 2000.
        Menu("click UIManager.OnupGrade", "click UIManager.OnRightArrowBike", "click UIManager.OnRightArrowBike", "wait 1.2");
        Assert.True(Shown("bikeSelectionPanel"));
        Assert.Equal(new[] { 1000f, 2000 }, Xs("ShowBike1", "ShowBike2"));
        Run("click UIManager.OnLeftArrowBike", "wait 1.2", "click UIManager.OnSelectBike");
        Assert.Equal(0, X("ShowBike1"));
        Assert.True(Shown("homePanel") && !Shown("bikeSelectionPanel"));
    }

    [Fact]
    public void ChosenBikeWrapsRoundIsSavedAndRidden()
    {
        // From skin 0, BackMoto wraps to 2 and NextMoto from 2 wraps to 0. One more Next gives 1,
        // which is ridden as Bike2.
        Menu("click UISellectMoto.BackMoto");
        Assert.Equal(2, PlayerPrefs.GetInt("SkinMoto"));
        Assert.True(Shown("Skin3") && !Shown("Skin1"));
        Run("click UISellectMoto.NextMoto");
        Assert.Equal(0, PlayerPrefs.GetInt("SkinMoto"));
        Run("click UISellectMoto.NextMoto", "click UIManager.ClickLevel Level1", "wait 1");
        Assert.Same(Find("Bike2").GetComponent<BikeController>(), BikeController.instance);
        Assert.True(Shown("Bike2") && !Shown("Bike1"));
        // MainPlay reloads the menu, and its new turntable shows the saved skin 1 as Skin2.
        Run("click UIGamePlay.MainPlay", "wait 0.1");
        Assert.True(Shown("Skin2") && !Shown("Skin1"));
    }

    [Fact]
    public void TurntableTurnsItsSpeedEachFrameAndWrapsAt360()
    {
        Menu();
        float angle = Find("Turntable").transform.rotation.eulerAngles.y;
        Run("wait 0.5");
        // 0.5 s is 30 frames and turns 60 degrees, 2 a frame. Three seconds in all is 180 frames,
        // a full 360 back to the start.
        Assert.Equal((angle + 60) % 360, Find("Turntable").transform.rotation.eulerAngles.y);
        Run("wait 2.5");
        Assert.Equal(angle, Find("Turntable").transform.rotation.eulerAngles.y);
    }

    [Fact]
    public void HudShowsLevelCoinsAndScore()
    {
        InLevel(3);
        Run("click UIGamePlay.UpdateCoin 5 2", "click UIGamePlay.UpdateScore 120");
        // FindObjectsOfType returns texts in creation order: coin, level, score. UpdateCoin 5 2
        // prints 2/5.
        Assert.Equal(new[] { "2/5", "Level : 3", "Score : 120" }, Texts());
    }

    [Fact]
    public void EscapePausesAndASecondEscapeContinuesOnlyAfterTheWait()
    {
        InLevel(1);
        // The second Escape, one frame after the first, leaves the game paused. After 1.1 s,
        // another Escape resumes it.
        Run("key Escape", "key Escape");
        Assert.Equal(0.000001f, Time.timeScale);
        Assert.True(Shown("pausePanel") && !Shown("inGamePlayPanel"));
        Run("wait 1.1", "key Escape");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shown("inGamePlayPanel") && !Shown("pausePanel"));
        Run("click UIGamePlay.PauseClick");
        // The HUD's pause button stops time fully and shows the HUD's own PausePanel.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("PausePanel"));
        Run("click UIGamePlay.Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("PausePanel"));
    }

    [Fact]
    public void GameOverShowsItsPanelAndAnAdEverySecondTime()
    {
        InLevel(1);
        int ads = AdmobControl.Instance.interstitialsShown;
        // The first Showameover shows no ad and the second one does; both count in CountPlay.
        Run("click UIManager.OnGameOver", "click UIGamePlay.Showameover");
        Assert.True(Shown("gameOverPanel") && !Shown("inGamePlayPanel") && Shown("GameOverPanel"));
        Assert.Equal(ads, AdmobControl.Instance.interstitialsShown);
        Run("click UIGamePlay.Showameover");
        Assert.Equal(ads + 1, AdmobControl.Instance.interstitialsShown);
        Assert.Equal(2, PlayerPrefs.GetInt("CountPlay"));
    }

    [Fact]
    public void RespawnPutsTheBikeBackAndTakesInputAfterTheWait()
    {
        InLevel(1);
        // Moves the bike off its start and stops the sound, so RePlay's effects can be seen.
        BikeController.instance.transform.localPosition = new Vector3(40, 0, 0);
        Sound("engineSound").Stop();
        Run("click UIGamePlay.RePlay");
        Assert.False(Shown("Rider1"));
        Assert.Equal(5, X("Bike1"));
        Assert.True(Sound("engineSound").isPlaying);
        Assert.False(UIManager.isGameStart);
        // Input comes back between 0.6 and 0.8 s after the respawn, that is between 36 and 48
        // frames.
        Run("wait 0.6");
        Assert.False(UIManager.isGameStart);
        Run("wait 0.2");
        Assert.True(UIManager.isGameStart);
    }

    [Fact]
    public void RestartResetsTheStarsFadesAndLoadsTheLevelAgain()
    {
        InLevel(1);
        Sound("engineSound").Stop();
        // Each LevelStar's Shine is scaled to 0 at once. Level1 reloads within 1.2 s, and by 2.7 s
        // the fade is clear and the engine sound plays again.
        Run("click UIGamePlay.ResetPlay");
        Assert.All(new[] { 1, 2, 3 }, i => Assert.Equal(0, Find("LevelStar" + i).transform.GetChild(0).localScale.x));
        Run("wait 1.2");
        Assert.Equal(2, Printed("Scene Level1 loaded"));
        Run("wait 1.5");
        Assert.Equal(0, Find("fadepanel").GetComponent<UIPanel>().alpha);
        Assert.True(Sound("engineSound").isPlaying);
    }

    [Fact]
    public void LevelCompleteCountsTheScoreShowsStarsOneASecondAndUnlocksTheNext()
    {
        InLevel(1);
        int ads = AdmobControl.Instance.interstitialsShown;
        // 3200 earns three stars. Star1 shows by 4 s and the rest by 6, each with a star sound,
        // and one ad plays. Finishing the reached level 1 saves it and unlocks only Level2.
        Run("score 3200", "click UIManager.OnGameComplete", "wait 4");
        Assert.True(Shown("CompletePanel") && Shown("Star1") && !Shown("Star2"));
        Run("wait 2");
        Assert.True(Shown("Star2") && Shown("Star3"));
        Assert.Equal(3, Printed("Sound: starSound"));
        Assert.Equal(ads + 1, AdmobControl.Instance.interstitialsShown);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelCompleted"));
        Assert.False(Locked("Level2"));
        Assert.True(Locked("Level3"));
    }

    [Theory]
    [InlineData(2000, 0)]
    [InlineData(2500, 1)]
    [InlineData(3000, 2)]
    [InlineData(3020, 3)]
    public void StarsNeedMoreThanMinScoreAndThen500And1000More(int score, int stars)
    {
        InLevel(1);
        Run("score " + score, "click UIManager.OnGameComplete", "wait 6");
        Assert.Equal(stars, PlayerPrefs.GetInt("Star1"));
    }

    [Fact]
    public void WinRaisesLevelPassOnlyAtTheFrontierAndKeepsTheBestStars()
    {
        InLevel(1);
        // A LevelPass above the level won stays as it is, and a lower star count doesn't replace
        // the best. Winning the current level 3 raises LevelPass to 4.
        PlayerPrefs.SetInt("LevelPass", 3);
        PlayerPrefs.SetInt("Star1", 2);
        Run("click UIGamePlay.Win 1");
        Assert.Equal(3, PlayerPrefs.GetInt("LevelPass"));
        Assert.Equal(2, PlayerPrefs.GetInt("Star1"));
        PlayerPrefs.SetInt("LevelCurr", 3);
        Run("click UIGamePlay.Win 3");
        Assert.Equal(4, PlayerPrefs.GetInt("LevelPass"));
        Assert.Equal(3, PlayerPrefs.GetInt("Star3"));
    }

    [Fact]
    public void FinishingALevelBeyondTheReachedOneUnlocksNothingAndLevel30HasNoNext()
    {
        InLevel(30);
        // In a new game Level 30 is beyond the reached level 1, so DataManager saves nothing and
        // Level2 stays locked. No level follows 30.
        Run("score 2100", "click UIManager.OnGameComplete", "wait 3");
        Assert.False(Shown("NextlevelButton"));
        Assert.False(PlayerPrefs.HasKey("LevelCompleted"));
        Assert.True(Locked("Level2"));
    }

    [Fact]
    public void NextLevelLoadsTheFollowingLevel()
    {
        InLevel(1);
        // Next from Level1 loads build index 3, Level2.
        Run("click UIGamePlay.NextLevel", "wait 1");
        Assert.Equal(3, Application.loadedLevel);
        Assert.Equal(2, PlayerPrefs.GetInt("LevelCurr"));
        Assert.Contains("Level : 2", Texts());
    }

    [Fact]
    public void MenuStopsTheEngineAndLoadsTheMenuAsResetDoes()
    {
        InLevel(1);
        // The engine sound stops at once; the menu loads a frame later.
        Run("click UIGamePlay.MainPlay");
        Assert.False(Sound("engineSound").isPlaying);
        Run("wait 0.1");
        Assert.Equal(0, Application.loadedLevel);
        Run("click UIManager.ClickLevel Level1", "wait 1", "click UIManager.OnReset", "wait 0.1");
        Assert.Equal(0, Application.loadedLevel);
        // Three menu loads: after the loading screen, after MainPlay and after OnReset.
        Assert.Equal(3, Printed("Scene UI loaded"));
    }

    [Fact]
    public void TipClickHidesTheTip()
    {
        InLevel(1);
        // Tip is passed by name to the method's GameObject parameter.
        Run("click UIGamePlay.TipClick Tip");
        Assert.False(Shown("Tip"));
    }

    [Fact]
    public void EscapeQuitsFromTheMenuOnly()
    {
        // In a level, Escape pauses rather than quits.
        InLevel(1);
        Run("key Escape");
        Assert.False(Application.hasQuit);
        // In the menu, each Escape first steps back toward home; only at home does it quit.
        Menu("click UIManager.OnPlay", "key Escape", "click UIManager.OnSetting", "key Escape");
        Assert.False(Application.hasQuit);
        Assert.True(Shown("home") && X("homePanel") == 0);
        Run("key Escape");
        Assert.True(Application.hasQuit);
    }
}
