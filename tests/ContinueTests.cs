/*
 * Tests the continue screen, which lists saved bookmarks as stage buttons and starts the story
 * from the chosen one, and the bookmark store behind it. Each test seeds PlayerPrefs and loads a
 * scene through the shared GameTest helpers. It then drives input with Run commands and reads the
 * scene objects and PlayerPrefs keys left behind. BookmarkButtons and Slot give the buttons in
 * list order and the place the layout should give each, so positions can be compared. Selected
 * reads the label of whatever the event system has selected.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ContinueTests : GameTest
{
    /// <summary>
    /// Collects every Button under BookmarkList in hierarchy order, which the tests treat as
    /// bookmark order; if BookmarkList is absent, Find returns null and this throws rather than
    /// failing an assertion.
    /// </summary>
    private static List<Button> BookmarkButtons()
    {
        return GameObject.Find("BookmarkList").GetComponentsInChildren<Button>().ToList();
    }

    /// <summary>
    /// Expected anchored position of the i-th button: five to a row, 150 apart from x -300, with
    /// rows 100 apart going down from y 200. For i = 3 that is (150, 200); for i = 5, the first of
    /// the second row, it is (-300, 100).
    /// </summary>
    private static Vector2 Slot(int i)
    {
        return new Vector2(-300 + 150 * (i % 5), 200 - 100 * (i / 5));
    }

    [Fact]
    public void OneStageButtonPerBookmarkFiveToARowAndChoosingOneSavesItsIndex()
    {
        // Seven bookmarks fill one row of five and two on the next; labels count from 1 by
        // position, not by the stored line number.
        PlayerPrefs.SetString("Bookmarks", "3,8,9,5,11,12,10");
        // A LastScore present before the choice lets the last assertion show that choosing a stage
        // removes it.
        PlayerPrefs.SetInt("LastScore", 700);
        Load("ContinueScene");
        List<Button> buttons = BookmarkButtons();
        Assert.Equal(7, buttons.Count);
        for (int i = 0; i < buttons.Count; i++)
        {
            Assert.Equal("STAGE " + (i + 1), buttons[i].GetComponentInChildren<Text>().text);
            Assert.Equal(Slot(i), buttons[i].GetComponent<RectTransform>().anchoredPosition);
        }

        // Up from the Title button reaches the button nearest and most in line above it: the fourth, bookmark 5.
        Run("press UpArrow", "press X");
        // The saved value is the bookmark itself, 5, not its button index 3.
        Assert.Equal(5, PlayerPrefs.GetInt("SelectedBookmark"));
        Assert.False(PlayerPrefs.HasKey("LastScore"));
    }

    // The story saves both bookmarks as a player goes: reading to the bookmark line, then, after Stage1
    // is cleared, resuming at the line after the stage. Each starts the story there with its pictures and music.
    [Theory]
    [InlineData(new[] { "click BookmarkButton(Clone)" }, 3, "Remember this place. We \nstart from here.", "story background", "story BGM")]
    [InlineData(new[] { "press UpArrow", "press X" }, 5, "The sky is clear again. \nFor now.", "dawn background", "ending BGM")]
    public void TheStorySavesTwoBookmarksAndEachStartsTheStoryAtItsLine(string[] choose, int line, string text, string background, string bgm)
    {
        Load("story");
        // Plays the story with timed presses and then Escape; the run must be in Stage1 within 200
        // frames.
        Run("frames 180", "press X", "frames 300", "press X", "frames 200", "press X", "frames 190", "press Escape");
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Stage1", 200));
        // Clearing Stage1 adds the second bookmark; the stored string must reach 3,5 within 600
        // frames, with the first bookmark kept ahead of it.
        GameManager.instance.GameClear();
        Assert.True(RunUntil(() => PlayerPrefs.GetString("Bookmarks") == "3,5", 600));

        // The scene switch happens inside the run, so the buttons are read two frames later, once
        // the list exists.
        Run("scene ContinueScene", "frames 2");
        Assert.Equal(new[] { "STAGE 1", "STAGE 2" }, BookmarkButtons().Select(b => b.GetComponentInChildren<Text>().text));
        // The first data row clicks the first button clone found, bookmark 3; the second goes up
        // from Title to the second button, bookmark 5.
        Run(choose);
        // 70 frames reach the story scene; the 110 after them let the line, pictures and music be
        // set before they are read.
        Run("frames 70");
        Assert.Equal(line, PlayerPrefs.GetInt("SelectedBookmark"));
        Assert.Equal("story", SceneManager.GetActiveScene().name);
        Run("frames 110");
        Assert.Equal(text, GameObject.Find("DialogueText").GetComponent<Text>().text);
        // Background may hold several Images, some without a sprite, hence the null-conditional
        // name and Contains.
        Assert.Contains(background, GameObject.Find("Background").GetComponentsInChildren<Image>().Select(image => image.sprite?.name));
        Assert.Equal("heroine", GameObject.Find("Character1").GetComponent<Image>().sprite.name);
        Assert.Equal("rival", GameObject.Find("Character2").GetComponent<Image>().sprite.name);
        // Any of the manager's AudioSources may carry the music, so one playing the expected clip
        // is enough.
        Assert.Contains(Object.FindObjectOfType<StorySceneManager>().GetComponents<AudioSource>(), a => a.isPlaying && a.clip.name == bgm);
    }

    [Fact]
    public void LeftFromTheSecondStageButtonSelectsTheFirstBesideIt()
    {
        // Two bookmarks make two buttons side by side on the first row, at (-300, 200) and (-150,
        // 200).
        BookmarkManager.SaveBookmarks(new List<int> { 3, 5 });
        Load("ContinueScene");
        Run("press UpArrow");
        Assert.Equal("STAGE 2", Selected());
        Run("press LeftArrow");
        Assert.Equal("STAGE 1", Selected());
    }

    // A left click also fires Fire1; a click on empty space leaves the screen as it was, with or without a
    // stage selected, while Fire1 from its key still chooses the selected stage.
    [Fact]
    public void AClickOnEmptySpaceChoosesNothingAndFire1ChoosesTheSelectedStage()
    {
        BookmarkManager.SaveBookmarks(new List<int> { 3, 5 });
        Load("ContinueScene");
        // Clicks once with Title selected and once with STAGE 2 selected after UpArrow; 70 frames
        // after each would show a scene change if one had started.
        Run("click", "frames 70", "press UpArrow", "click", "frames 70");
        Assert.Equal("ContinueScene", SceneManager.GetActiveScene().name);
        // After the second click the selection is back on TitleButton, not on the stage it had.
        Assert.Equal("TitleButton", EventSystem.current.currentSelectedGameObject.name);
        // Fire1 sent as a button rather than a click chooses the re-selected STAGE 2 and loads the
        // story.
        Run("press UpArrow", "button Fire1", "frames 70");
        Assert.Equal(5, PlayerPrefs.GetInt("SelectedBookmark"));
        Assert.Equal("story", SceneManager.GetActiveScene().name);
    }

    private static string Selected()
    {
        return EventSystem.current.currentSelectedGameObject.GetComponentInChildren<Text>().text;
    }

    [Fact]
    public void ResetClearsTheBookmarksAndTitleGoesBack()
    {
        PlayerPrefs.SetString("Bookmarks", "3");
        Load("ContinueScene");
        Assert.Single(BookmarkButtons());
        // Reset removes both keys before any further frame runs.
        Run("click ResetButton");
        Assert.False(PlayerPrefs.HasKey("Bookmarks"));
        Assert.False(PlayerPrefs.HasKey("SelectedBookmark"));
        // 70 frames later the screen is still the continue screen, its list now empty.
        Run("frames 70");
        Assert.Equal("ContinueScene", SceneManager.GetActiveScene().name);
        Assert.Empty(BookmarkButtons());

        Run("click TitleButton", "frames 70");
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheMusicPlaysAtTheSavedBgmVolume()
    {
        // Single also fails if more than one source plays the continue clip.
        PlayerPrefs.SetFloat("BGMVolume", 0.5f);
        Load("ContinueScene");
        AudioSource music = Object.FindObjectOfType<ContinueSceneManager>().GetComponents<AudioSource>().Single(a => a.isPlaying && a.clip.name == "continue BGM");
        Assert.Equal(0.5f, music.volume);
    }

    [Fact]
    public void BookmarkSelectorResetsTheSelectionWhenContinueOpens()
    {
        PlayerPrefs.SetInt("SelectedBookmark", 4);
        Load("ContinueScene");
        // The default -1 tells a key rewritten to 0 apart from a deleted key: opening the screen
        // writes 0 over the 4.
        Assert.Equal(0, PlayerPrefs.GetInt("SelectedBookmark", -1));
    }

    [Fact]
    public void WanderingEnemyMovesAndStaysOnScreen()
    {
        Load("ContinueScene");
        WanderingEnemy enemy = Object.FindObjectOfType<WanderingEnemy>();
        Vector3 start = enemy.transform.position;
        // Fast enough to reach an edge many times over.
        enemy.speed = 3000f;
        // Every one of 180 frames must leave the enemy within one unit beyond ±960 by ±540, so any
        // frame that overshoots an edge fails.
        for (int frame = 0; frame < 180; frame++)
        {
            Run("frames 1");
            Vector3 p = enemy.transform.position;
            Assert.InRange(p.x, -961f, 961f);
            Assert.InRange(p.y, -541f, 541f);
        }
        // More than 100 units from the start shows it moved and did not just sit inside the
        // bounds.
        Assert.True(Vector3.Distance(start, enemy.transform.position) > 100f);
    }

    [Fact]
    public void AButtonPrefabWithoutTextOrButtonLogsErrorsAndTheListIsStillLaidOut()
    {
        PlayerPrefs.SetString("Bookmarks", "3,5");
        Load("ContinueScene");
        // Assigned inside the logged block and read after it.
        List<GameObject> made = null;
        string log = Logged(() =>
        {
            // The scene is reloaded, then its prefab is swapped for a bare one before the next
            // frames run, so the list is built from the bare prefab.
            Run("scene ContinueScene");
            // The bare prefab has only a RectTransform and an Image: no Text, no TextMeshProUGUI
            // and no Button.
            GameObject bare = Engine.NewPrefab("BareBookmarkButton");
            bare.AddComponent<RectTransform>();
            bare.AddComponent<Image>();
            Object.FindObjectOfType<ContinueSceneManager>().bookmarkButtonPrefab = bare;
            Run("frames 5");
            // The clones are found through their Image, the only component they have besides the
            // transform.
            made = Object.FindObjectsOfType<Image>().Select(image => image.gameObject)
                .Where(go => go.name.StartsWith("BareBookmarkButton")).ToList();
        });
        Assert.Contains("Text or TextMeshProUGUI component not found", log);
        Assert.Contains("Button component not found", log);
        // Two bookmarks still give two clones, at the first two slots.
        Assert.Equal(new[] { Slot(0), Slot(1) }, made.Select(go => go.GetComponent<RectTransform>().anchoredPosition));
        // WanderingEnemy still present shows that the rest of the scene setup ran.
        Assert.NotNull(Object.FindObjectOfType<WanderingEnemy>());
    }

    [Fact]
    public void BookmarkManagerMergesSkipsUnparsablePiecesAndClears()
    {
        // Cleared first so that no earlier key merges into this test.
        BookmarkManager.ClearBookmarks();
        PlayerPrefs.SetString("Bookmarks", "4,x,,2,1.5");
        // Pieces that are not whole numbers, x, the empty piece and 1.5, are skipped; 4 and 2 keep
        // their order.
        Assert.Equal(new List<int> { 4, 2 }, BookmarkManager.LoadBookmarks());

        BookmarkManager.SaveBookmarks(new List<int> { 2, 7 });
        BookmarkManager.AddBookmark(0);
        BookmarkManager.AddBookmark(4);
        BookmarkManager.AddBookmark(8);
        // The expected string keeps the stored 4 and 2 first, does not repeat the saved 2, appends
        // 7, gets nothing from 0 or the second 4, and appends 8.
        Assert.Equal("4,2,7,8", PlayerPrefs.GetString("Bookmarks"));

        BookmarkManager.ClearBookmarks();
        // Clearing deletes the key, and loading without the key gives an empty list.
        Assert.False(PlayerPrefs.HasKey("Bookmarks"));
        Assert.Empty(BookmarkManager.LoadBookmarks());
    }
}
