/*
 * Tests that ScoreManager keeps only the ten best positive scores, each once and best first, in
 * HighScore0 to HighScore9.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ScoreRulesTests : GameTest
{
    [Fact]
    public void ScoreManagerKeepsTheTenBestPositiveScoresOnceEach()
    {
        PlayerPrefs.SetInt("HighScore0", 500);
        Load("Scoretitle");
        ScoreManager scores = ScoreManager.instance;
        // 0 and -5 are dropped, the second 500 is not repeated, and 50, the eleventh best, falls
        // off.
        foreach (int score in new[] { 300, 0, -5, 500, 900, 100, 200, 400, 600, 700, 800, 50, 1000 })
        {
            scores.SaveScore(score);
        }
        List<int> table = scores.GetHighScores();
        Assert.Equal(new List<int> { 1000, 900, 800, 700, 600, 500, 400, 300, 200, 100 }, table);
        Assert.Equal(1000, PlayerPrefs.GetInt("HighScore0"));
        Assert.Equal(100, PlayerPrefs.GetInt("HighScore9"));
    }
}
