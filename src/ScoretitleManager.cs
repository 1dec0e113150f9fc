/*
 * Runs the score screen. It reads the ten stored high scores and the last game's score from
 * PlayerPrefs, then reveals one row every 0.1 s with a select sound. It blinks any row equal to
 * the last score and plays a voice for first place or for places two to ten. Background music
 * starts after a one-second delay. The keyboard or gamepad submits whichever button the
 * EventSystem has selected, and the return button plays the decide sound, waits, then fades to the
 * Title scene.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScoretitleManager : MonoBehaviour
{
    public TextMeshProUGUI[] scoreTexts;
    public Color highlightColor = Color.yellow;
    public float blinkDuration = 0.5f;
    public int blinkCount = 3;
    private AudioSource audioSource;
    private bool isInputEnabled = true; // 入力を制御するフラグ
    public float highScoreVoiceVolume = 1.0f; // ハイスコアのボイスの音量
    public float topTenScoreVoiceVolume = 1.0f; // TOP10入りのボイスの音量 
    public Button returnToTitleButton;
    public SceneFader sceneFader;
    public SoundEffectPlayer soundEffectPlayer;

    private int lastScore;
    public AudioClip highScoreVoice;
    public AudioClip topTenScoreVoice;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        lastScore = PlayerPrefs.GetInt("LastScore", 0);
        StartCoroutine(LoadHighScoresSequentially());

        if (returnToTitleButton != null)
        {
            returnToTitleButton.onClick.AddListener(() => StartCoroutine(ReturnToTitle()));
        }

        // SoundEffectPlayer のインスタンスが null の場合はエラーログを表示する
        if (soundEffectPlayer != null)
        {
            StartCoroutine(PlayScoreBGMWithDelay());
        }
        else
        {
            Debug.LogError("SoundEffectPlayer not assigned!");
        }
    }

    void Update()
    {
        // マウスクリックの場合
        CheckMouseClick();

        // エンターキーまたはゲームパッドXボタンの操作の場合
        // Fire1 also fires on the left mouse button, whose clicks the EventSystem already delivers
        // to the button under the pointer, so only its key submits the selection.
        if ((Input.GetButtonDown("Fire1") && !Input.GetMouseButtonDown(0)) || Input.GetKeyDown(KeyCode.X))
        {
            // Invoking onClick runs the same listeners as a click, but only for an interactable
            // button, so a disabled return button ignores repeated presses.
            GameObject currentObject = EventSystem.current.currentSelectedGameObject;
            if (currentObject != null)
            {
                Button button = currentObject.GetComponent<Button>();
                if (button != null && button.interactable)
                {
                    button.onClick.Invoke();
                }
            }
        }
    }

    void CheckMouseClick()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A mouse click that leaves nothing selected selects the return button, so later key
            // or pad presses have a target.
            if (EventSystem.current.currentSelectedGameObject == null && returnToTitleButton != null)
            {
                EventSystem.current.SetSelectedGameObject(returnToTitleButton.gameObject);
            }
        }
    }

    IEnumerator SelectFirstButtonAfterFadeIn()
    {
        yield return new WaitForSeconds(sceneFader.fadeDuration);
    }

    IEnumerator LoadHighScoresSequentially()
    {
        // TOP10スコアを取得
        List<int> highScores = new List<int>();
        // Keys never written or deleted read as 0, which the loop shows as a 0 row.
        for (int i = 0; i < 10; i++)
        {
            highScores.Add(PlayerPrefs.GetInt($"HighScore{i}", 0));
        }

        bool isNewHighScore = false;
        bool isTopTenScore = false;

        // 各スコアテキストにTOP10スコアを表示
        for (int i = 0; i < scoreTexts.Length; i++)
        {
            // スコアが0の場合はTOP10スコアが存在しないと判断
            if (i < highScores.Count && highScores[i] > 0)
            {
                // Rows are numbered from 1, e.g. the third row reads "No3:" followed by its score.
                scoreTexts[i].text = "No" + (i + 1) + ":" + highScores[i].ToString();
            }
            else
            {
                scoreTexts[i].text = "No" + (i + 1) + ": 0";
            }

            // 今回のスコアがTOP10入りか確認
            if (lastScore > 0 && highScores[i] == lastScore)
            {
                // A lastScore of 0 is no entry, so it matches no row, not the empty ones.
                StartCoroutine(BlinkText(scoreTexts[i]));
            }

            // ハイスコア入りの判定
            if (i == 0 && lastScore > 0 && highScores[i] == lastScore)
            {
                // Index 0 is first place, so a match there plays the high-score voice; a match at
                // indices 1 to 9 plays the top-ten voice instead.
                isNewHighScore = true;
            }

            // TOP10入りの判定（2位から10位まで）
            if (i >= 1 && i <= 9 && lastScore > 0 && highScores[i] == lastScore)
            {
                isTopTenScore = true;
            }

            // Rows appear one by one, each step followed by the select sound, so ten rows take
            // about one second.
            yield return new WaitForSeconds(0.1f); // テキスト表示間隔を短く設定
            if (soundEffectPlayer != null)
            {
                soundEffectPlayer.PlaySelectSE();
            }
        }

        // ハイスコアやTOP10入りを確認
        if (isNewHighScore && highScoreVoice != null && audioSource != null)
        {
            // The voices are chosen after every row is shown, so they play only once the reveal
            // finishes.
            audioSource.PlayOneShot(highScoreVoice);
        }
        if (isTopTenScore && topTenScoreVoice != null && audioSource != null)
        {
            audioSource.PlayOneShot(topTenScoreVoice);
        }
    }

    IEnumerator PlayScoreBGMWithDelay()
    {
        yield return new WaitForSeconds(1f);
        if (soundEffectPlayer != null)
        {
            soundEffectPlayer.PlayScoreBGM();
        }
        else
        {
            Debug.LogError("SoundEffectPlayer not assigned!");
        }
    }

    /// <summary>
    /// Clears the singleton's list and the stored keys, then restarts the reveal, which now reads 0
    /// for every row.
    /// </summary>
    public void ResetHighScores()
    {
        returnToTitleButton.interactable = false;
        ScoreManager.instance.ResetHighScores();
        for (int i = 0; i < 10; i++)
        {
            PlayerPrefs.DeleteKey($"HighScore{i}");
        }
        PlayerPrefs.Save();
        StartCoroutine(LoadHighScoresSequentially());
        returnToTitleButton.interactable = true;
    }

    public void PlaySelectSE()
    {
        if (soundEffectPlayer != null)
        {
            soundEffectPlayer.PlaySelectSE();
        }
    }

    public void PlayDecideSE()
    {
        if (soundEffectPlayer != null)
        {
            soundEffectPlayer.PlayDecideSE();
        }
    }

    public IEnumerator ReturnToTitle()
    {
        // The button is disabled first, so a second click or key press cannot start another return
        // while the decide sound plays.
        isInputEnabled = false;
        returnToTitleButton.interactable = false; // ボタンを無効にする
        PlayDecideSE(); // 決定効果音の再生
        yield return new WaitForSeconds(1f); // 決定SEの再生が完了するまで待つ

        if (sceneFader != null)
        {
            // With a SceneFader the load waits for its fade coroutine; without one the Title scene
            // loads at once.
            yield return sceneFader.FadeOutAndLoadScene("Title");
        }
        else
        {
            SceneManager.LoadScene("Title");
        }

        isInputEnabled = true;
        returnToTitleButton.interactable = true; // ボタンを有効にする
    }

    IEnumerator BlinkText(TextMeshProUGUI text)
    {
        Color originalColor = text.color;
        // Each blink shows the highlight colour, then the original one, for blinkDuration each;
        // the defaults give 3 × 2 × 0.5 = 3 s, ending on the original colour.
        for (int i = 0; i < blinkCount; i++)
        {
            text.color = highlightColor;
            yield return new WaitForSeconds(blinkDuration);
            text.color = originalColor;
            yield return new WaitForSeconds(blinkDuration);
        }
    }
}
