/*
 * Tests the high score screen: rows drawn one at a time with the last score highlighted, the reset
 * buttons for scores and for the game, and leaving for Title by key, button or click. Row reads
 * the TextMeshPro text of ScoreText1 to ScoreText10.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScoretitleTests : GameTest
{
    private static TextMeshProUGUI Row(int number)
    {
        return GameObject.Find("ScoreText" + number).GetComponent<TextMeshProUGUI>();
    }

    [Fact]
    public void RowsFillInOrderTheLastScoreBlinksResetClearsAndXReturnsToTitle()
    {
        for (int i = 0; i < 10; i++)
        {
            // Seeds 1000 down to 100, so row n should read 1100 - 100n.
            PlayerPrefs.SetInt("HighScore" + i, 1000 - i * 100);
        }
        // 200 matches row 9, the row that should be highlighted.
        PlayerPrefs.SetInt("LastScore", 200);
        Load("Scoretitle");
        Assert.Equal("No1:1000", Row(1).text);
        // At load only the first row is written; the rest fill in over time.
        Assert.Equal("", Row(2).text);

        // 1 s in: every row is drawn and row 9, reached at 0.83 s, is in its first highlight.
        Run("frames 60");
        for (int i = 1; i <= 10; i++)
        {
            Assert.Equal("No" + i + ":" + (1100 - i * 100), Row(i).text);
        }
        Color highlight = UnityEngine.Object.FindObjectOfType<ScoretitleManager>().highlightColor;
        Assert.Equal(highlight, Row(9).color);
        Assert.Equal(Color.white, Row(8).color);

        Run("click ResetScoresButton", "frames 70");
        for (int i = 1; i <= 10; i++)
        {
            // Reset rows show a space before the 0, unlike filled rows.
            Assert.Equal("No" + i + ": 0", Row(i).text);
        }
        Assert.False(PlayerPrefs.HasKey("HighScore0"));

        Run("press LeftArrow", "press X", "frames 130");
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ResetScoresAlsoResetsTheKeptTableSoTitleShowsZeroAndTheNextGameOverStandsAlone()
    {
        PlayerPrefs.SetInt("HighScore0", 10680);
        PlayerPrefs.SetInt("HighScore1", 10090);
        // Seeding a cached high score too lets the Title check show that reset clears it as well.
        PlayerPrefs.SetInt("HighScoreCached", 10680);
        Load("Scoretitle");
        Run("click ResetScoresButton", "scene Title", "frames 3");
        Assert.Equal("High Score: 0", GameObject.Find("HighScoreText").GetComponent<Text>().text);

        // What GameManager saves at a game over.
        ScoreManager.instance.SaveScore(100);
        // With the old 10090 gone, the new 100 stands first and the second row holds 0.
        Assert.Equal(100, PlayerPrefs.GetInt("HighScore0"));
        Assert.Equal(0, PlayerPrefs.GetInt("HighScore1"));
    }

    // A left click also fires Fire1; on empty space it only selects the Title button again.
    [Fact]
    public void AClickOnEmptySpaceStaysAndFire1ReturnsToTitle()
    {
        Load("Scoretitle");
        Run("frames 90", "click", "frames 130");
        Assert.Equal("Scoretitle", SceneManager.GetActiveScene().name);
        Run("button Fire1", "frames 130");
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ResetGameButtonDestroysTheStageGameManagerOrLogsWhenThereIsNone()
    {
        Load("Stage1");
        GameManager.instance.AddScore(300);
        // The GameManager made in Stage1 is still present on the score screen; the button destroys
        // it, and LastScore then holds 300.
        Run("scene Scoretitle", "frames 2", "click ResetGameButton", "frames 1");
        Assert.Null(GameManager.instance);
        Assert.Null(UnityEngine.Object.FindObjectOfType<GameManager>());
        Assert.Equal(300, PlayerPrefs.GetInt("LastScore"));

        Load("Scoretitle");
        // Loaded directly, with no stage before it, there is no GameManager, and the button only
        // logs.
        string log = Logged(() => Run("click ResetGameButton", "frames 1"));
        Assert.Contains("Error: GameManager not found!", log);
    }
}
