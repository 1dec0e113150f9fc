/*
 * One component plays two roles. An instance holding scoreDisplayPrefab spawns popups through
 * DisplayScore(position, item), and each spawned popup's Initialize draws a random score from
 * itemScores. Initialize shows the score in yellow with a red outline at the item's screen
 * position and starts two coroutines: one drifts the text up and blanks it after a second, the
 * other fades the CanvasGroup and destroys the popup. The score travels back from Initialize
 * through DisplayScore to the caller.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScoreDisplay : MonoBehaviour
{
    public GameObject scoreDisplayPrefab;
    public float scoreDisplayTime = 2f;
    public int[] itemScores = new int[3];

    public Text scoreText;
    private CanvasGroup canvasGroup;
    private int score;

    public int GetCurrentScore()
    {
        return score;
    }

    void Start()
    {
    }

    private void Awake()
    {
        // CanvasGroupコンポーネントを確保する
        canvasGroup = GetComponent<CanvasGroup>();
        // Awake runs as soon as the prefab is instantiated, before DisplayScore calls Initialize,
        // so the CanvasGroup that every alpha change uses is already present.
        if (canvasGroup == null)
        {
            canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }
    }

    public int Initialize(Vector3 worldPosition)
    {
        if (scoreText == null)
        {
            scoreText = GetComponentInChildren<Text>();
            Debug.Log("ScoreText found: " + (scoreText != null));
        }

        if (scoreText == null)
        {
            Debug.LogError("ScoreText component not found!");
            return 0; // エラー時は0を返す
        }

        // スコアの初期化
        canvasGroup.alpha = 1f; // テキストを表示状態にリセット
        // Random.Range with int bounds excludes the maximum, so each itemScores entry is equally
        // likely; with three entries the index is 0, 1 or 2.
        score = itemScores[Random.Range(0, itemScores.Length)];

        // スコアテキストの設定
        scoreText.text = score.ToString();
        scoreText.color = Color.yellow;

        // アウトラインコンポーネントの追加または取得
        Outline outline = scoreText.GetComponent<Outline>();
        if (outline == null)
        {
            outline = scoreText.gameObject.AddComponent<Outline>();
        }
        outline.effectColor = Color.red;
        outline.effectDistance = new Vector2(1f, -1f);

        // スコアの位置をワールド座標からスクリーン座標に変換
        Vector3 screenPosition = Camera.main.WorldToScreenPoint(worldPosition);
        // The item's screen-pixel position from the main camera becomes the text's position.
        scoreText.GetComponent<RectTransform>().position = screenPosition;

        // テキストの表示開始
        StartCoroutine(DisplayScore());
        StartCoroutine(HideScoreTextAfterDelay());

        return score; // スコアを返す
    }

    /// <summary>
    /// Holds full opacity for 1 second, then fades over the rest of scoreDisplayTime; with the
    /// default 2 the fade takes 1 second. The popup is destroyed when the fade ends.
    /// </summary>
    private IEnumerator DisplayScore()
    {
        // テキストを表示する前に少し待つ
        yield return new WaitForSeconds(1f);

        // テキストを徐々にフェードアウトさせる
        float fadeDuration = scoreDisplayTime - 1f;
        float elapsedTime = 0f;
        // The alpha falls linearly, e.g. 0.5 s into a 1 s fade it is 0.5; if scoreDisplayTime is 1
        // or less the loop is skipped and the alpha drops to 0 right after the first second.
        while (elapsedTime < fadeDuration)
        {
            canvasGroup.alpha = Mathf.Lerp(1f, 0f, elapsedTime / fadeDuration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // The loop exits before its last step reaches 0, so the alpha is forced there before
        // destruction.
        canvasGroup.alpha = 0f; // テキストを非表示にする
        Destroy(gameObject);
    }

    /// <summary>
    /// Spawns a new popup at the item's position, takes its score and destroys the item; it is
    /// called on the spawning instance, not on the popup, whose Initialize moves and clears its
    /// own text.
    /// </summary>
    public int DisplayScore(Vector3 position, GameObject item)
    {
        if (scoreDisplayPrefab != null)
        {
            GameObject scoreDisplayGO = Instantiate(scoreDisplayPrefab, position, Quaternion.identity);
            ScoreDisplay scoreDisplay = scoreDisplayGO.GetComponent<ScoreDisplay>();
            int finalScore = 0; // スコアの初期化

            if (scoreDisplay != null)
            {
                finalScore = scoreDisplay.Initialize(position);
            }
            else
            {
                Debug.LogError("ScoreDisplay component not found on the instantiated prefab.");
            }
            // Once a prefab is assigned the item is destroyed even if the popup lacked the
            // component, in which case the caller gets 0.
            Destroy(item);
            return finalScore; // スコアを返す
        }
        else
        {
            Debug.LogError("ScoreDisplayPrefab is not assigned in the inspector.");
            return 0; // エラー時は0を返す
        }
    }

    private IEnumerator HideScoreTextAfterDelay()
    {
        float fadeDuration = 1f;
        float elapsedTime = 0f;
        // StartCoroutine runs this body up to its first yield at once, so the captured position is
        // the one Initialize just set.
        Vector3 startPosition = scoreText.rectTransform.localPosition;
        Vector3 endPosition = startPosition + new Vector3(0, 50, 0);

        while (elapsedTime < fadeDuration)
        {
            scoreText.rectTransform.localPosition = Vector3.Lerp(startPosition, endPosition, elapsedTime / fadeDuration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        if (scoreText != null)
        {
            scoreText.text = "";  // スコアテキストを空にする
            canvasGroup.alpha = 0f; // テキストを非表示にする
        }
    }

    public void ResetScoreText()
    {
        if (scoreText != null)
        {
            canvasGroup.alpha = 1f; // テキストを表示状態にリセット
        }
    }
}
