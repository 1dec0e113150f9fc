/*
 * Drives the story scene through the GameTest helpers Load, Run and Logged, then checks the
 * dialogue text, next icon, window buttons, images and PlayerPrefs after given key presses and
 * frame counts. Each test loads the scene fresh, then alternates scripted input with frame waits
 * and reads the screen through Shown. Some tests reload with "scene story" and overwrite
 * StorySceneManager fields before any frames run, so the edited values apply to the first line
 * shown. Many assertions depend on frame counts lining up with the typing and auto-advance
 * timings, so changing a count can shift which partial text a check sees.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StoryTests : GameTest
{
    /// <summary>
    /// Looks the Text up by object name on every call, so it always reads the current scene's
    /// instance after a reload; GameObject.Find skips inactive objects, so this throws once
    /// DialogueText is hidden.
    /// </summary>
    private static string Shown()
    {
        return GameObject.Find("DialogueText").GetComponent<Text>().text;
    }

    [Fact]
    public void LinesTypeOutWrapAndWaitForXAtAFullPage()
    {
        Load("story");
        // Transform.Find also finds inactive children, which matters because the icon is off while
        // a line is typing.
        GameObject nextIcon = GameObject.Find("MessageWindow").transform.Find("NextIcon").gameObject;
        Run("frames 20");
        string typed = Shown();
        Assert.True(typed.Length > 0 && typed.Length < 10, typed);
        // Pressing X mid-line must not complete the line at once: the earlier prefix is kept and
        // the next icon stays off.
        Run("press X", "frames 10");
        Assert.StartsWith(typed, Shown());
        Assert.False(nextIcon.activeSelf);

        Run("frames 150");
        // Wrapping inserts a newline after a trailing space, as every expected string here shows.
        Assert.Equal("The night the sky fell, \nthe town went quiet.", Shown());
        Assert.True(nextIcon.activeSelf);

        Run("press X", "frames 300");
        string firstPage = "A second voice answered \nfrom the dark: the stars \nare not falling, they are";
        // Three wrapped rows fill a page, so the line stops mid-sentence and waits for X, and 60
        // more frames change nothing.
        Assert.Equal(firstPage, Shown());
        Run("frames 60");
        Assert.Equal(firstPage, Shown());
        Assert.False(nextIcon.activeSelf);

        Run("press X", "frames 200");
        Assert.Equal("coming home, and someone \nhas to meet them before \nthey reach the ground.", Shown());

        // The third line is blank: it moves on by itself after 3 seconds.
        Run("press X", "frames 170");
        // 170 frames into the blank line the text is still empty; 20 frames later the following
        // line has started.
        Assert.Equal("", Shown());
        Run("frames 20");
        Assert.StartsWith("Re", Shown());
    }

    [Fact]
    public void WithoutANextIconTheLinesStillTypeOutAndAdvance()
    {
        Load("story");
        // Logged captures the log output of the action, so the test can check that no exception
        // was written while the icon is missing.
        string log = Logged(() =>
        {
            Run("scene story");
            // Clearing nextIcon right after the reload sends the manager down the path with no
            // icon to show or hide.
            UnityEngine.Object.FindObjectOfType<StorySceneManager>().nextIcon = null;
            Run("frames 200");
            Assert.Equal("The night the sky fell, \nthe town went quiet.", Shown());
            Run("press X", "frames 20");
            Assert.StartsWith("A s", Shown());
        });
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void TheTextsOwnLineBreaksCountTowardsAFullPage()
    {
        Load("story");
        Run("scene story");
        // Four short lines joined by explicit newlines: only three fit a page, so "Four" appears
        // alone on the next page.
        UnityEngine.Object.FindObjectOfType<StorySceneManager>().dialogueEntries[0].text = "One\nTwo\nThree\nFour";
        Run("frames 200");
        Assert.Equal("One \nTwo \nThree", Shown());
        Run("press X", "frames 20");
        Assert.Equal("Four", Shown());
    }

    [Fact]
    public void BookmarkLineSavesItsIndexOnce()
    {
        // Bookmarks is a comma-separated list of line indices; starting at bookmark 3 appends 3
        // once, and the reload below must not append it again.
        PlayerPrefs.SetString("Bookmarks", "1");
        PlayerPrefs.SetInt("SelectedBookmark", 3);
        Load("story");
        Assert.StartsWith("R", Shown());
        Assert.Equal("1,3", PlayerPrefs.GetString("Bookmarks"));

        Load("story");
        Assert.Equal("1,3", PlayerPrefs.GetString("Bookmarks"));
    }

    [Fact]
    public void JumpIndexStartsThereEscapeSkipsToTheNextSceneAndZTogglesTheWindow()
    {
        // The jump index picks the starting line, and the key is deleted on load, so the jump
        // applies to one load only.
        PlayerPrefs.SetInt("JumpBookmarkIndex", MenuScenes.JumpBookmarkIndex);
        Load("story");
        Assert.False(PlayerPrefs.HasKey("JumpBookmarkIndex"));
        Run("frames 120");
        Assert.Equal("The sky is clear again. \nFor now.", Shown());

        // These objects are found while still visible, because GameObject.Find cannot reach them
        // once Z has hidden them.
        GameObject[] toggled = { GameObject.Find("MessageWindow"), GameObject.Find("WindowOffButton"),
            GameObject.Find("MenuButton"), GameObject.Find("NameIcon") };
        Run("press Z");
        Assert.All(toggled, go => Assert.False(go.activeSelf));
        Run("press Z");
        Assert.All(toggled, go => Assert.True(go.activeSelf));

        // The next line ("Thank you...") has no scene; the one after it jumps to the score table.
        Run("press Escape", "frames 30");
        Assert.StartsWith("Let", Shown());
        Run("frames 60");
        Assert.Equal("story", SceneManager.GetActiveScene().name);
        // Between these waits the scene is still story while FadeImage is partly opaque, so the
        // scene changes only after the fade has run on.
        Assert.InRange(GameObject.Find("FadeImage").GetComponent<Image>().color.a, 0.7f, 0.85f);
        Run("frames 35");
        Assert.Equal("Scoretitle", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ZoomAndScrollMoveTheImagesToTheirTargets()
    {
        // Bookmark 3 starts on a line whose zoom and scroll settle at scale 1.4 and position (120,
        // 60) within 100 frames.
        PlayerPrefs.SetInt("SelectedBookmark", 3);
        Load("story");
        RectTransform background = GameObject.Find("Background").GetComponent<RectTransform>();
        Run("frames 100");
        Assert.Equal(new Vector2(1.4f, 1.4f), (Vector2)background.localScale);
        Assert.Equal(new Vector2(120, 60), background.anchoredPosition);

        PlayerPrefs.SetInt("JumpBookmarkIndex", MenuScenes.JumpBookmarkIndex);
        Load("story");
        background = GameObject.Find("Background").GetComponent<RectTransform>();
        RectTransform character = GameObject.Find("Character2").GetComponent<RectTransform>();
        Run("frames 27");
        // At 27 frames the scroll is partway, near (-100, 20); by 127 frames both the background
        // and Character2 rest at (200, 0).
        Assert.InRange(background.anchoredPosition.x, -110f, -90f);
        Assert.InRange(background.anchoredPosition.y, 17f, 23f);
        Run("frames 100");
        Assert.Equal(new Vector2(200, 0), background.anchoredPosition);
        Assert.Equal(new Vector2(200, 0), character.anchoredPosition);
    }

    [Theory]
    [InlineData("text", "One or more UI elements are not assigned")]
    [InlineData("lines", "Dialogue entries are not assigned or empty")]
    [InlineData("null line", "Dialogue entry is null")]
    public void AMissingTextOrLineLogsAnErrorAndTheStoryGoesOn(string missing, string error)
    {
        Load("story");
        // The Text is captured inside the action so it can still be checked after it is
        // deactivated, when Shown could no longer find it.
        Text text = null;
        string log = Logged(() =>
        {
            Run("scene story");
            text = GameObject.Find("DialogueText").GetComponent<Text>();
            StorySceneManager story = UnityEngine.Object.FindObjectOfType<StorySceneManager>();
            switch (missing)
            {
                case "text":
                    story.dialogueText = null;
                    break;
                case "lines":
                    story.dialogueEntries.Clear();
                    break;
                default:
                    story.dialogueEntries[0] = null;
                    break;
            }
            // Frames, X and Z all run with the missing piece to show that input handling also
            // survives it without an exception.
            Run("frames 60", "press X", "press Z");
        });
        Assert.Contains(error, log);
        Assert.DoesNotContain("Exception", log);
        Assert.Equal("", text.text);
        Assert.False(text.gameObject.activeInHierarchy);
    }
}
