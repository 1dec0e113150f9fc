/*
 * Fades a full-screen Image in from black when the scene starts, and out to black before loading
 * another scene or quitting. Both fades change alpha with scaled time over fadeDuration and stop
 * early if the image is gone or inactive. LoadScene starts the fade-out, and the name "Exit" quits
 * instead of loading.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI; // UnityのUIを操作する

public class SceneFader : MonoBehaviour
{
    public Image fadeImage; // フェードに使用するImageコンポーネント
    public float fadeDuration = 1f; // フェードにかかる時間

    private void Start()
    {
        // 初期状態で黒を表示
        if (fadeImage != null)
        {
            // Starting fully opaque gives FadeIn something to fade from on the first frame.
            fadeImage.color = new Color(0, 0, 0, 1);  // 最初は完全に黒
            StartCoroutine(FadeIn()); // シーン開始時にフェードイン
        }
    }

    // シーンがロードされた後にフェードインする
    public IEnumerator FadeIn()
    {
        if (fadeImage == null) yield break;  // fadeImageがnullでないことを確認
        
        // フェードインの処理
        float elapsedTime = 0f;
        Color color = fadeImage.color;

        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;

            if (fadeImage == null || !fadeImage.IsActive()) yield break;  // fadeImageがnullまたは非アクティブな場合、中断

            // With fadeDuration 1 and 0.25 seconds elapsed, alpha is 0.75; Clamp01 makes the last
            // frame land exactly on 0 even when the elapsed time overshoots.
            color.a = 1f - Mathf.Clamp01(elapsedTime / fadeDuration);
            fadeImage.color = color;
            yield return null;
        }
    }

    // シーン切り替え前にフェードアウトを行い、その後シーン遷移する
    public IEnumerator FadeOutAndLoadScene(string sceneName)
    {
        if (fadeImage == null) yield break; // fadeImageがnullでないことを確認
        
        // フェードアウトの処理
        float elapsedTime = 0f;
        Color color = fadeImage.color;

        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;

            // Stopping here also skips the load or quit below, so no scene change happens.
            if (fadeImage == null || !fadeImage.IsActive()) yield break;  // fadeImageがnullまたは非アクティブな場合、中断

            color.a = Mathf.Clamp01(elapsedTime / fadeDuration);
            fadeImage.color = color;
            yield return null;
        }

        // ゲームを終了する場合
        if (sceneName == "Exit")
        {
            // アプリケーションを終了
            Application.Quit();
        }
        else
        {
            // シーンをロード
            SceneManager.LoadScene(sceneName);
        }
    }

    // 任意のシーンにフェードアウトして遷移するメソッド
    public void LoadScene(string sceneName)
    {
        // Runs the fade on this component, so the transition depends on this object staying active
        // until the fade finishes.
        StartCoroutine(FadeOutAndLoadScene(sceneName));
    }
}
