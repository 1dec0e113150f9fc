/*
 * Keeps one persistent instance holding up to ten positive high scores in descending order,
 * mirrored in PlayerPrefs keys HighScore0 to HighScore9; a later copy destroys itself in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    public static ScoreManager instance;
    private List<int> highScores = new List<int>();

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            LoadScores();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SaveScore(int score)
    {
        // Zero, negative and already-listed scores are ignored; otherwise, e.g. adding 500 to a
        // full list of ten sorts it into place and drops the lowest, leaving ten.
        if (score > 0 && !highScores.Contains(score))
        {
            highScores.Add(score);
            highScores.Sort((a, b) => b.CompareTo(a));
            if (highScores.Count > 10)
            {
                highScores.RemoveAt(highScores.Count - 1);
            }
            SaveScores();
        }
    }

    private void LoadScores()
    {
        highScores.Clear();
        // Missing keys read as 0, so the list holds ten entries after loading.
        for (int i = 0; i < 10; i++)
        {
            highScores.Add(PlayerPrefs.GetInt($"HighScore{i}", 0));
        }
    }

    private void SaveScores()
    {
        for (int i = 0; i < highScores.Count; i++)
        {
            PlayerPrefs.SetInt($"HighScore{i}", highScores[i]);
        }
        PlayerPrefs.Save();
    }

    public List<int> GetHighScores()
    {
        // A copy, so callers cannot reorder or grow the stored list.
        return new List<int>(highScores);
    }

    public void ResetHighScores()
    {
        // Leaves ten zero entries, as LoadScores does, so the next SaveScore writes all ten keys.
        highScores.Clear();
        for (int i = 0; i < 10; i++)
        {
            highScores.Add(0);
            PlayerPrefs.SetInt($"HighScore{i}", 0);
        }
        PlayerPrefs.Save();
    }
}
