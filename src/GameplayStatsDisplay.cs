/*
 * Copies the manager's score into its score text every frame while showStats is set, and can
 * restore the ship count once at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameplayStatsDisplay : MonoBehaviour
{
    public GameManager gameManager;
    public bool showStats = true;
    public bool resetLifeOnStart;

    void Start()
    {
        if (gameManager == null)
        {
            gameManager = FindObjectOfType<GameManager>();
        }

        // プレイヤーのライフをリセット
        if (resetLifeOnStart && gameManager != null)
        {
            gameManager.ResetPlayerLife();
        }

        UpdateStats();
    }

    void Update()
    {
        if (showStats)
        {
            UpdateStats();
        }
    }

    /// <summary>
    /// The label is written as "Score: ". Because this shares GameManager's Text, it replaces the
    /// "SCORE: " form that GameManager writes, on every frame it runs.
    /// </summary>
    void UpdateStats()
    {
        if (gameManager != null && gameManager.scoreText != null)
        {
            gameManager.scoreText.text = "Score: " + gameManager.GetScore().ToString();
        }
    }
}
