/*
 * Tests that clearing Stage1 removes enemy bullets within one frame, stores the score and the jump
 * bookmark index, and returns to the story within 600 frames.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameClearTests : GameTest
{
    [Fact]
    public void GameClearSavesTheRunRemovesEnemyBulletsAndReturnsToTheStory()
    {
        Load("Stage1");
        // Only the tag matters here; the object has no bullet components.
        GameObject bullet = new GameObject("EnemyBullet");
        bullet.tag = "EnemyBullet";
        GameManager.instance.AddScore(120);
        GameManager.instance.GameClear();
        Run("frames 1");
        Assert.Empty(GameObject.FindGameObjectsWithTag("EnemyBullet"));
        Assert.Equal(120, PlayerPrefs.GetInt("LastScore"));
        Assert.Equal(MenuScenes.JumpBookmarkIndex, PlayerPrefs.GetInt("JumpBookmarkIndex"));
        Run("frames 600");
        Assert.Equal("story", SceneManager.GetActiveScene().name);
    }
}
