/*
 * Exercises the title screen and the paths out of it: menu choices, the hidden boss rush button,
 * the cached high score, audio options, the animated logo and selection arrow, full screen
 * toggling, and the options window links and dropdown sample. Tests use the GameTest helpers to
 * press keys, click buttons by name, wait whole frames, or poll with RunUntil up to a frame limit.
 * PlayerPrefs are set before a load to feed the scene and read afterwards to check what it saved.
 * TitleScreenManager.scenarioLabel decides where AdvEngine starts in story: "start" after New
 * Game, no label when null.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utage;
using Xunit;

public class TitleTests : GameTest, IDisposable
{
    // The label is static and outlives scenes, so it would leak into later tests.
    public void Dispose()
    {
        TitleScreenManager.scenarioLabel = null;
    }

    /// <summary>
    /// Uses localPosition, so results are relative to each object's parent; for the sparkle that
    /// parent is TitleLogo.
    /// </summary>
    private static Vector3 Position(string name)
    {
        return GameObject.Find(name).transform.localPosition;
    }

    [Fact]
    public void MenuStartsANewGameOpensContinueAndExits()
    {
        Load("Title");
        // Set after the title loads; New Game must write 0 to each key, and the -1 default tells a
        // written 0 apart from a deleted key.
        PlayerPrefs.SetInt("HighScore", 700);
        PlayerPrefs.SetInt("HighScoreCached", 700);
        PlayerPrefs.SetInt("SelectedBookmark", 3);
        Run("press X", "frames 100");
        Assert.Equal("story", SceneManager.GetActiveScene().name);
        Assert.Equal(0, PlayerPrefs.GetInt("HighScore", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("HighScoreCached", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("SelectedBookmark", -1));
        Assert.Equal("start", UnityEngine.Object.FindObjectOfType<AdvEngine>().CurrentLabel);

        Load("Title");
        Run("press DownArrow", "press X", "frames 40");
        Assert.Equal("ContinueScene", SceneManager.GetActiveScene().name);

        Load("Title");
        // Two DownArrows move past Continue to the third entry, confirmed here with the Fire1
        // button rather than X.
        Run("press DownArrow", "press DownArrow", "button Fire1", "frames 100");
        Assert.True(Application.QuitRequested);
    }

    // The game over keeps its score as LastScore, which New Game saves again and Stage1 loads before its reset.
    [Fact]
    public void ANewGameAfterAGameOverPastTenThousandStillEarnsALifeAtTenThousand()
    {
        // Scoring 10000 and then losing all three lives walks the real game over path to
        // Scoretitle, back to Title, and through New Game into Stage1.
        Load("Stage1");
        GameManager.instance.AddScore(10000);
        for (int life = 3; life > 0; life--)
        {
            GameManager.instance.playerInstance.GetComponent<PlayerController>().HandlePlayerDeath();
            Run("frames 70");
        }
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Scoretitle", 300));
        Run("frames 120", "click ReturnButton");
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Title", 300));
        Run("frames 3", "press X");
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "story", 300));
        Run("press Escape");
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Stage1", 300));
        // LastScore still holds the old 10000, yet adding 10000 in the new game raises the life
        // count to 4, so the extra life is judged from the new run's score.
        Assert.Equal(10000, PlayerPrefs.GetInt("LastScore"));
        PlayerController player = GameManager.instance.playerInstance.GetComponent<PlayerController>();
        GameManager.instance.AddScore(10000);
        Assert.Equal(4, player.playerLife);
    }

    [Fact]
    public void StoryWithoutNewGameStartsTheScenarioAtItsDefault()
    {
        // Cleared here too, so this test does not rely on Dispose having run after some other
        // test.
        TitleScreenManager.scenarioLabel = null;
        Load("story");
        AdvEngine adv = UnityEngine.Object.FindObjectOfType<AdvEngine>();
        Assert.True(adv.IsStarted);
        Assert.Null(adv.CurrentLabel);
    }

    [Fact]
    public void TenCShowTheHiddenButtonTenDHideItAndClickingItLoadsBossRush()
    {
        Load("Title");
        // Nine presses leave the button absent and the tenth shows it, storing HiddenButtonVisible
        // as 1. That keeps it shown on the next Title load until ten D presses hide it and store
        // 0.
        for (int i = 0; i < 9; i++)
        {
            Run("press C");
        }
        Assert.Null(GameObject.Find("BossRushButton"));
        Run("press C");
        Assert.NotNull(GameObject.Find("BossRushButton"));
        Assert.Equal(1, PlayerPrefs.GetInt("HiddenButtonVisible"));

        Run("click BossRushButton", "frames 100");
        Assert.Equal("BossRUSH", SceneManager.GetActiveScene().name);

        Load("Title");
        for (int i = 0; i < 9; i++)
        {
            Run("press D");
        }
        Assert.NotNull(GameObject.Find("BossRushButton"));
        Run("press D");
        Assert.Null(GameObject.Find("BossRushButton"));
        Assert.Equal(0, PlayerPrefs.GetInt("HiddenButtonVisible", -1));
    }

    [Fact]
    public void HighScoreShowsTheCachedValueThenTheScoretitleBestAndCachesIt()
    {
        // Starting from ContinueScene lets the keys be set before Title loads.
        Load("ContinueScene");
        PlayerPrefs.SetInt("HighScoreCached", 300);
        PlayerPrefs.SetInt("HighScore0", 800);
        Run("scene Title", "frames 1");
        Text text = GameObject.Find("HighScoreText").GetComponent<Text>();
        Assert.Equal("High Score: 300", text.text);
        // Title first shows the cached 300; one frame later it shows HighScore0's 800 and caches
        // it, without leaving a ScoretitleManager behind.
        Run("frames 1");
        Assert.Equal("High Score: 800", text.text);
        Assert.Equal(800, PlayerPrefs.GetInt("HighScoreCached"));
        Assert.Null(GameObject.Find("ScoretitleManager"));
    }

    [Fact]
    public void OptionsButtonTogglesTheWindowAndSlidersSetTheMixerInDecibels()
    {
        Load("Title");
        TitleScreenManager title = UnityEngine.Object.FindObjectOfType<TitleScreenManager>();
        Assert.False(title.window.activeSelf);
        Run("click OptionsButton");
        Assert.True(title.window.activeSelf);

        GameObject.Find("BGMSlider").GetComponent<Slider>().value = 0.5f;
        GameObject.Find("SESlider").GetComponent<Slider>().value = 0.1f;
        // Slider values become decibels as 20·log10(value): 0.5 gives about -6.0206 dB and 0.1
        // gives exactly -20 dB, while PlayerPrefs keep the raw slider values.
        Assert.True(title.audioMixer.GetFloat("BGM", out float bgm));
        Assert.True(title.audioMixer.GetFloat("SE", out float se));
        Assert.Equal(-6.0206f, bgm, 3);
        Assert.Equal(-20f, se, 3);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("BGMVolume"));
        Assert.Equal(0.1f, PlayerPrefs.GetFloat("SEVolume"));

        Run("click OptionsButton");
        Assert.False(title.window.activeSelf);
    }

    [Fact]
    public void TheMixerStartsAtTheVolumesTheSlidersShow()
    {
        // Saved before Title loads, so both the slider and the mixer must start from this value.
        PlayerPrefs.SetFloat("SEVolume", 0.1f);
        Load("Title");
        TitleScreenManager title = UnityEngine.Object.FindObjectOfType<TitleScreenManager>();
        Assert.Equal(0.1f, title.seVolumeSlider.value);
        Assert.True(title.audioMixer.GetFloat("SE", out float se));
        Assert.Equal(-20f, se, 3);
        Assert.True(title.audioMixer.GetFloat("BGM", out float bgm));
        // BGM is checked with the same formula against whatever value the slider starts at.
        Assert.Equal(20f * Mathf.Log10(title.bgmVolumeSlider.value), bgm, 3);
    }

    [Fact]
    public void LogoStarCirclesItsStartAndTheSparkleOrbitsTheLogo()
    {
        Load("Title");
        Vector3 star = Position("LogoStar");
        Vector3 sparkle = Position("TitleSparkle(Clone)");
        Assert.Equal("TitleLogo", GameObject.Find("TitleSparkle(Clone)").transform.parent.name);
        Run("frames 30");
        Assert.NotEqual(star, Position("LogoStar"));
        Assert.NotEqual(sparkle, Position("TitleSparkle(Clone)"));
        // LogoStar stays 40 units from (450, 300, 0) and the sparkle stays 220 from its parent's
        // origin, so both move on circles while their positions change.
        Assert.Equal(40f, Vector3.Distance(Position("LogoStar"), new Vector3(450, 300, 0)), 2);
        Assert.Equal(220f, Position("TitleSparkle(Clone)").magnitude, 2);
    }

    [Fact]
    public void SelectionArrowFollowsTheSelectedButtonAndBobsSideways()
    {
        Load("Title");
        Run("press DownArrow", "frames 10");
        Vector3 arrow = GameObject.Find("SelectionArrow").transform.position;
        Assert.Equal("ContinueButton", EventSystem.current.currentSelectedGameObject.name);
        // The arrow sits at the selected button's height, -170 for Continue, while its x bobs
        // within a 16-unit band, so two samples taken 10 frames apart differ.
        Assert.Equal(-170f, arrow.y, 3);
        Assert.InRange(arrow.x, -188f, -172f);
        Run("frames 10");
        Assert.NotEqual(arrow.x, GameObject.Find("SelectionArrow").transform.position.x);
    }

    [Fact]
    public void F11TogglesFullScreenOncePerPress()
    {
        Load("Title");
        bool before = Screen.fullScreen;
        // A single press spanning four frames must toggle only once, and the next press toggles
        // back.
        Run("press F11 4");
        Assert.Equal(!before, Screen.fullScreen);
        Run("press F11");
        Assert.Equal(before, Screen.fullScreen);
    }

    [Fact]
    public void OptionsLinksOpenTheStorePagesAndTheDropdownSampleReportsTheChoice()
    {
        Load("Title");
        Run("click OptionsButton");
        // The links are checked through the "Open URL" lines they write to the log.
        string opened = Logged(() => Run("click FxLinkButton", "click FreeLinkButton"));
        Assert.Contains("Open URL: https://assetstore.unity.com/lists/videogamefx-22686", opened);
        Assert.Contains("Open URL: https://assetstore.unity.com/lists/list-93551", opened);

        TextMeshProUGUI text = GameObject.Find("DropdownText").GetComponent<TextMeshProUGUI>();
        Run("click DropdownButton");
        // With no choice made the sample reports an error; after values 1 and 2 are set, it lists
        // both joined by a dash.
        Assert.Equal("Error: Please make a selection", text.text);
        GameObject.Find("Dropdown").GetComponent<TMP_Dropdown>().value = 1;
        GameObject.Find("DropdownWithPlaceholder").GetComponent<TMP_Dropdown>().value = 2;
        Run("click DropdownButton");
        Assert.Equal("Selected values:\n1 - 2", text.text);
    }
}
