/*
 * Plays a story scene as a sequence of DialogueEntry steps. Start builds the audio sources, picks
 * the first index from PlayerPrefs, shows that entry and fades in from black. Update advances on X
 * or Fire1 once typing has finished, skips to the next entry that names a scene on Escape or exit,
 * and toggles UI on Z or Fire3. DisplayDialogue applies one entry and starts TypeDialogue. After
 * each step, currentEntryIndex is one past the entry just shown, and isTextComplete decides
 * whether advancing is allowed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

// セリフの表示を管理するクラス
public class StorySceneManager : MonoBehaviour
{
    [Header("UI Elements")]
    // 背景画像
    public Image backgroundImage;
    // キャラクター画像1
    public Image characterImage1;
    // キャラクター画像2
    public Image characterImage2;
    // テキスト表示用のテキストUI
    public Text dialogueText;
    // フェードイン・アウトに使用する画像UI
    public Image fadeImage;
    /// <summary>
    /// These three are shown or hidden together with areAdditionalObjectsActive on Z or Fire3; any
    /// left unassigned is skipped.
    /// </summary>
    public GameObject windowOff;
    public GameObject menu;
    public GameObject icon;
    [Header("Audio Settings")]
    public AudioClip typingSound;
    public AudioMixer audioMixer;
    public AudioMixerGroup bgmMixerGroup;
    public AudioMixerGroup seMixerGroup;
    public AudioMixerGroup voiceMixerGroup;
    /// <summary>
    /// Plays only the typing sound, through PlayOneShot so that quick letters overlap instead of
    /// cutting each other off.
    /// </summary>
    private AudioSource audioSource;
    private AudioSource bgmAudioSource;
    private AudioSource seAudioSource;

    /// <summary>
    /// Start replaces this with a newly added AudioSource routed to voiceMixerGroup, so an
    /// Inspector assignment is not kept.
    /// </summary>
    public AudioSource voiceAudioSource;

    [Header("Dialogue Entries")]
    public List<DialogueEntry> dialogueEntries;

    [Header("Text Settings")]
    public float letterInterval = 0.05f; // 一文字ごとの間隔
    public int maxCharactersPerLine = 25; // 一行あたりの最大文字数
    public int maxLines = 3; // 一ページごとの最大行数

    [Header("Toggle Objects")]
    public GameObject[] toggleObjects; // 切り替えるオブジェクトの配列

    /// <summary>
    /// bgmVolume and seVolume are copied into their sources only in Start.
    /// </summary>
    [Range(0f, 1f)]
    public float bgmVolume = 1f; // BGM音量
    [Range(0f, 1f)]
    public float seVolume = 1f; // SE音量
    [Range(0f, 1f)]
    public float voiceVolume = 1f; // ボイス音量
    /// <summary>
    /// Starts true, so the first Z press hides the toggle objects.
    /// </summary>
    private bool areObjectsActive = true; // オブジェクトの状態を追跡
    private bool areAdditionalObjectsActive = true; // 追加オブジェクトの状態を追跡
    /// <summary>
    /// Entry indices already saved as bookmarks during this run, so revisiting an entry does not
    /// save it again.
    /// </summary>
    private List<int> displayedBookmarks = new List<int>(); // 表示されたブックマークを追跡するリスト

    private int currentEntryIndex; // 現在のセリフのインデックス
   
    /// <summary>
    /// False while a page is typing or waiting for a page turn; Update advances only when it is
    /// true.
    /// </summary>
    private bool isTextComplete; // テキストの表示が完了したかのフラグ
    /// <summary>
    /// Never cleared here; once set, Update ignores all input until the new scene loads.
    /// </summary>
    private bool isJumpingScene; // シーンジャンプ中のフラグ
    private GameObject activeParticleEffect; // 現在アクティブなパーティクルエフェクトのオブジェクト
    private GameObject currentBackgroundPrefab; // 現在のBGプレハブオブジェクトの参照
    public GameObject nextIcon; // テキスト表示完了時に表示するアイコン
    private Coroutine typingCoroutine; // the TypeDialogue writing into dialogueText

    void Start()
    {
        // Created before the UI check, so this source exists even when Start returns early.
        voiceAudioSource = gameObject.AddComponent<AudioSource>();
        voiceAudioSource.outputAudioMixerGroup = voiceMixerGroup;
        if (nextIcon != null)
        {
            nextIcon.SetActive(false); // テキストが表示される前は非表示にする
        }

        // UI要素が設定されているか確認する
        if (backgroundImage == null || characterImage1 == null || characterImage2 == null || dialogueText == null || fadeImage == null)
        {
            Debug.LogError("One or more UI elements are not assigned in the inspector.");
            // Returning here leaves the scene with no other audio sources, no fade and no first
            // entry.
            return;
        }

        // フェードイン
        fadeImage.gameObject.SetActive(true);
        // Starts fully black; FadeIn then lowers the alpha.
        fadeImage.color = new Color(0f, 0f, 0f, 1f);

        audioSource = gameObject.AddComponent<AudioSource>();

        bgmAudioSource = gameObject.AddComponent<AudioSource>();
        bgmAudioSource.outputAudioMixerGroup = bgmMixerGroup;
        // Looping keeps one track going across entries until an entry names a different clip.
        bgmAudioSource.loop = true;
        bgmAudioSource.volume = bgmVolume;

        seAudioSource = gameObject.AddComponent<AudioSource>();
        seAudioSource.outputAudioMixerGroup = seMixerGroup;
        seAudioSource.volume = seVolume;

        // dialogueEntries リストが設定されているか確認する
        if (dialogueEntries == null || dialogueEntries.Count == 0)
        {
            Debug.LogError("Dialogue entries are not assigned or empty.");
            return;
        }

        // ブックマークジャンプチェック
        int jumpBookmarkIndex = PlayerPrefs.GetInt("JumpBookmarkIndex", -1);
        // This key is a one-shot request: it is read, then deleted, so the next load falls back to
        // SelectedBookmark.
        if (jumpBookmarkIndex != -1)
        {
            currentEntryIndex = jumpBookmarkIndex;
            PlayerPrefs.DeleteKey("JumpBookmarkIndex");

            // インデックスが最大値を超えないように制限
            if (currentEntryIndex >= dialogueEntries.Count)
            {
                // Example: a stored index of 12 with 10 entries becomes 9, the last entry.
                currentEntryIndex = dialogueEntries.Count - 1;
            }
        }
        else
        {
            // This key is not deleted, so it applies on every load; a value at or past Count makes
            // DisplayNextDialogueEntry show nothing.
            int selectedBookmark = PlayerPrefs.GetInt("SelectedBookmark", 0);
            Debug.Log("Selected Bookmark: " + selectedBookmark);
            currentEntryIndex = selectedBookmark;
        }

        ResetDialogueText(); // テキストを初期化
        DisplayNextDialogueEntry(); // 最初のセリフを表示する
        // The fade runs alongside the first entry's typing, so the text starts appearing under the
        // black overlay.
        StartCoroutine(FadeIn()); // フェードイン開始
    }

    /// <summary>
    /// Over 2 seconds the alpha falls from 1 toward 0 as elapsed/2; at 0.5 seconds it is 0.75. The
    /// image is then made fully transparent and deactivated so it no longer covers the scene.
    /// </summary>
    private IEnumerator FadeIn()
    {
        float fadeDuration = 2f; // フェードインの時間（秒）
        float time = 0; // 経過時間

        // 経過時間がフェードイン時間未満の間、ループする
        while (time < fadeDuration)
        {
            // フェードイン画像のアルファ値を変更する
            fadeImage.color = new Color(0f, 0f, 0f, 1 - (time / fadeDuration));
            // Time is added after the colour is set, so the first frame still shows alpha 1.
            time += Time.deltaTime; // 経過時間に一フレームの時間を加算する
            yield return null; // 次のフレームまで待機する
        }

        // フェードイン完了後、アルファ値を0にして透明にする
        fadeImage.color = new Color(0f, 0f, 0f, 0f);

        // フェードインが完了したらフェードイン画像を非アクティブにする
        fadeImage.gameObject.SetActive(false);
    }

    void Update()
    {
        // シーンジャンプ中は入力を無視
        if (isJumpingScene)
        {
            return;
        }


        if (Input.GetKeyDown(KeyCode.X) || Input.GetButtonDown("Fire1"))
        {

            // Presses while typing are ignored here; TypeDialogue waits on the same keys for page
            // turns, and because the flag is false then, that press does not also advance.
            if (isTextComplete)
            {
                // Stops the current sound effect so it doesn't carry into the next entry, which
                // may start its own.
                seAudioSource.Stop(); // セリフ進行効果音を停止する
                DisplayNextDialogueEntry();
                
            }
        }  

        
        // Skip runs even while text is still typing; the entry it shows replaces the typing one.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("exit"))
        {
            SkipToNextJumpScene();
        }

        if (Input.GetKeyDown(KeyCode.Z) || Input.GetButtonDown("Fire3"))
        {
            ToggleObjects(); // 元のオブジェクトの状態を反転

            // 追加のオブジェクトの状態を反転
            areAdditionalObjectsActive = !areAdditionalObjectsActive;
            if (windowOff != null)
            {
                windowOff.SetActive(areAdditionalObjectsActive);
            }
            if (menu != null)
            {
                menu.SetActive(areAdditionalObjectsActive);
            }
            if (icon != null)
            {
                icon.SetActive(areAdditionalObjectsActive);
            }
        }
    }

    // シーンジャンプが見つかるまで早送りする
    void SkipToNextJumpScene()
    {
        // Starts at the first entry not yet shown. Entries without a scene name are passed over
        // without applying their audio or images. Example: with the index at 3 and entry 7 naming
        // a scene, entry 7 is displayed and the index becomes 8. If no entry names a scene, the
        // index ends at Count and nothing is shown.
        while (currentEntryIndex < dialogueEntries.Count)
        {
            DialogueEntry entry = dialogueEntries[currentEntryIndex];
            if (!string.IsNullOrEmpty(entry.jumpSceneName))
            {
                DisplayDialogue(entry);
                currentEntryIndex++; // 次のインデックスに進める
                break;
            }
            else
            {
                currentEntryIndex++;
            }
        }
    }

    /// <summary>
    /// DisplayDialogue starts TypeDialogue, which clears isTextComplete before its first yield. So
    /// the second step here runs only when the first step met a null entry while the flag was
    /// already true.
    /// </summary>
    void DisplayNextDialogueEntry()
    {
        // dialogueEntriesリストが空でないか確認する
        if (currentEntryIndex < dialogueEntries.Count)
        {
            DisplayDialogue(dialogueEntries[currentEntryIndex]);
            currentEntryIndex++; // 次のセリフに進む
        }

        // テキスト表示が完了している場合、次のセリフを表示する
        if (isTextComplete && currentEntryIndex < dialogueEntries.Count)
        {
            DisplayDialogue(dialogueEntries[currentEntryIndex]);
            currentEntryIndex++; // 次のセリフに進む
        }
    }

    /// <summary>
    /// Applies one entry in a fixed order and does not move currentEntryIndex; callers advance it
    /// afterwards, so the bookmark step still sees this entry's own index.
    /// </summary>
    public void DisplayDialogue(DialogueEntry entry)
    {
        if (entry == null)
        {
            Debug.LogError("Dialogue entry is null.");
            return;
        }

        // 背景プレハブが設定されている場合はプレハブを表示、そうでない場合は背景画像を表示
        if (entry.bgPrefab != null)
        {
            if (currentBackgroundPrefab != null)
            {
                Destroy(currentBackgroundPrefab);
            }
            // The new prefab is placed at the background image's position and parented under it,
            // replacing any earlier prefab.
            currentBackgroundPrefab = Instantiate(entry.bgPrefab, backgroundImage.transform.position, Quaternion.identity, backgroundImage.transform);
            // Cleared for the prefab, unless the entry also has a bgSprite, which the check below
            // puts back. An entry with neither keeps the current background.
            backgroundImage.sprite = null;
        }
        else if (entry.bgSprite != null)
        {

            if (currentBackgroundPrefab != null)
            {
                Destroy(currentBackgroundPrefab);
                currentBackgroundPrefab = null; // 背景をSpriteに切り替えた場合にクリア
            }

            backgroundImage.sprite = entry.bgSprite;
        }

        // 背景画像は常に設定
        if (entry.bgSprite != null)
        {
            backgroundImage.sprite = entry.bgSprite;
        }
     

        // キャラクター1の表示設定
        if (entry.charSprite1 != null)
        {
            // A new sprite also moves the image to the entry's position; char1Pos is ignored when
            // charSprite1 is null.
            characterImage1.sprite = entry.charSprite1;
            characterImage1.gameObject.SetActive(true);
            characterImage1.rectTransform.anchoredPosition = entry.char1Pos;
        }
        else if (characterImage1.sprite != null)
        {
            // With no new sprite, the image keeps its earlier sprite and position and stays
            // visible; it is hidden only while it has no sprite at all.
            characterImage1.gameObject.SetActive(true);
        }
        else
        {
            characterImage1.gameObject.SetActive(false);
        }

        // キャラクター2の表示設定
        if (entry.charSprite2 != null)
        {
            // Same rules as character 1, using charSprite2 and char2Pos.
            characterImage2.sprite = entry.charSprite2;
            characterImage2.gameObject.SetActive(true);
            characterImage2.rectTransform.anchoredPosition = entry.char2Pos;
        }
        else if (characterImage2.sprite != null)
        {
            characterImage2.gameObject.SetActive(true);
        }
        else
        {
            characterImage2.gameObject.SetActive(false);
        }

        // The clip check keeps the same track playing without a restart across entries; a null bgm
        // keeps the current track.
        if (entry.bgm != null && bgmAudioSource.clip != entry.bgm)
        {
            bgmAudioSource.clip = entry.bgm;
            bgmAudioSource.Play();
        }

        if (entry.se != null)
        {
            // A new effect replaces any effect still playing on this single source.
            seAudioSource.clip = entry.se;
            seAudioSource.Play();
        }

        // 初期ズームの設定
        // Start values are applied only when they differ from the defaults of scale 1 and position
        // 0.
        if (entry.startZoomScale != Vector2.one || entry.startZoomPosition != Vector2.zero)
        {
            // This runs before Zoom, so ZoomRoutine reads these snapped values as its starting
            // scale and position.
            SetInitialZoom(entry.startZoomScale, entry.startZoomPosition);
        }

        // ズーム処理の開始
        if (entry.zoomScale != Vector2.zero)
        {
            // With the default zoomScale of (1.2, 1.2) and a zero targetZoomPosition, every entry
            // that leaves them unchanged zooms all three images to 1.2x and moves them to anchored
            // position 0 over zoomTime.
            Zoom(entry.zoomScale, entry.targetZoomPosition, entry.zoomTime);
        }

        // スクロール処理の開始
        if (entry.scrollStartPosition != Vector2.zero || entry.scrollEndPosition != Vector2.zero)
        {
            // Example: start zero, mid zero, end (100, 0), time 1: for 0.5 s the images move from
            // their current position to (0, 0), then to (100, 0).
            Scroll(entry.scrollStartPosition, entry.scrollMidPosition, entry.scrollEndPosition, entry.scrollTime);
        }

        // テキスト色を設定
        dialogueText.color = entry.textColor;
        // Copied for reference only; the typing pace comes from textSpeed.
        letterInterval = entry.letterInterval;
        maxCharactersPerLine = entry.maxCharactersPerLine;
        maxLines = entry.maxLines;
        // キャラクターボイスを一つの AudioSource で再生
        if (entry.voiceClip != null)
        {
            // A new voice clip replaces any line still being spoken.
            voiceAudioSource.clip = entry.voiceClip;
            voiceAudioSource.Play();
        }

        // The entry still typing is stopped, so only the new one writes into dialogueText.
        if (typingCoroutine != null)
        {
            StopCoroutine(typingCoroutine);
        }
        // TypeDialogue runs at once until its first yield, so isTextComplete is already false when
        // this returns.
        typingCoroutine = StartCoroutine(TypeDialogue(entry.text, entry.textSpeed));



        if (entry.isBookmark)
        {
            Debug.Log("This dialogue entry is a bookmark with order: " + entry.bookmarkOrder);

            // The index is saved once per run; the whole list of this run's bookmarks is passed to
            // BookmarkManager each time.
            if (!displayedBookmarks.Contains(currentEntryIndex))
            {
                displayedBookmarks.Add(currentEntryIndex);
                BookmarkManager.AddBookmark(currentEntryIndex);
                BookmarkManager.SaveBookmarks(displayedBookmarks);
            }
        }

        // パーティクルエフェクトの表示と位置設定
        if (entry.particlePrefab != null)
        {
            // 既存のパーティクルエフェクトを削除
            if (activeParticleEffect != null)
            {
                // The old effect is destroyed only when a new one is given; an entry without
                // particlePrefab leaves the current effect running.
                Destroy(activeParticleEffect);
            }

            // 新しいパーティクルエフェクトをインスタンス化
            activeParticleEffect = Instantiate(entry.particlePrefab, entry.particlePosition, Quaternion.identity);

            // With worldPositionStays false, particlePosition becomes the effect's local position
            // under this object.
            activeParticleEffect.transform.SetParent(transform, false);
        }

        
        // シーンジャンプ処理
        if (!string.IsNullOrEmpty(entry.jumpSceneName))
        {
            // The flag is set before the fade so that Update ignores input during it; typing
            // started above keeps running.
            isJumpingScene = true;
            StartCoroutine(FadeOutAndLoadScene(entry.jumpSceneName));
        }
    }

    /// <summary>
    /// Lays the text out word by word into pages of maxLines lines. Source line breaks end a
    /// display line, and a word that would push the count past maxCharactersPerLine starts a new
    /// one. A full page waits for X or Fire1 and is then cleared. It sets isTextComplete only after
    /// the last letter.
    /// </summary>
    private IEnumerator TypeDialogue(string dialogue, float textSpeed)
    {
        ResetDialogueText(); // 既存のテキストをリセット
        isTextComplete = false;

      

        if (nextIcon != null)
        {
            nextIcon.SetActive(false);
        }

        // セリフが空の場合、3秒待機して次のセリフを表示する
        if (string.IsNullOrWhiteSpace(dialogue))
        {
            yield return new WaitForSeconds(3f);
            // Empty or whitespace-only text advances by itself after 3 seconds, with no key press.
            DisplayNextDialogueEntry();
            yield break;
        }

        // セリフを改行ごとに分ける
        string[] lines = dialogue.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

        int currentLine = 0; // 現在の行数
        int currentCharCount = 0; // 現在の行の文字数
        string currentText = ""; // 表示するテキスト

        // 改行で分割されたセリフを順番に処理する
        foreach (string line in lines)
        {
            // スペースでテキストを分割して単語ごとに処理する
            string[] words = line.Split(' ');

            // 単語ごとに表示
            foreach (string word in words)
            {
                // 現在の行の文字数に次の単語の文字数を加えると1行に収まらない場合は改行する
                // A line begun past the last one, after the text's own line breaks, also goes
                // to the next page.
                if (currentCharCount + word.Length > maxCharactersPerLine || currentLine >= maxLines)
                {
                    // Example: with 21 characters already counted and a 6-letter word, 27 > 25, so
                    // the word starts a new line.
                    currentText += "\n"; // 改行
                    currentLine++; // 次の行へ
                    currentCharCount = 0; // 次の行の文字数リセット

                    // 次の行が最大行数に達する場合、次のページへ移動し行数を初期化
                    if (currentLine >= maxLines)
                    {
                        // すぐにテキストがフェードアウトするのを防ぐため、Aボタンが押されるまで待機する
                        yield return new WaitUntil(() => Input.GetKeyDown(KeyCode.X) || Input.GetButtonDown("Fire1"));

                        // The page is cleared only after the press, and the next word starts the
                        // new page.
                        ResetDialogueText();
                        currentText = "";
                        currentLine = 0;
                    }
                }

                // 単語の文字を一つずつ表示
                foreach (char letter in word.ToCharArray())
                {
                    currentText += letter.ToString();
                    // The whole string is reassigned after each letter so the Text shows one more
                    // character per step.
                    dialogueText.text = currentText;
                    currentCharCount++;
                    
                    // 半角スペース、改行がない時だけ音を再生
                    if (letter != ' ' && letter != '\n' && typingSound != null)
                    {
                        audioSource.PlayOneShot(typingSound);
                    }


                    // Example: a textSpeed of 0.05 gives 20 letters per second, so a 6-letter word
                    // takes 0.3 seconds.
                    yield return new WaitForSeconds(textSpeed);
                }

                // 単語の後にスペースを追加
                currentText += " ";
                // The trailing space counts toward the line length, so words plus their spaces
                // fill at most maxCharactersPerLine.
                currentCharCount++;
            }


            // 改行して次の行に進む
            currentText += "\n";
            // The end of a source line also moves to the next display line; at maxLines, the next
            // word's check opens a new page.
            currentLine++;
            currentCharCount = 0;
        }

        if (nextIcon != null)
        {
            nextIcon.SetActive(true);
        }

        // テキストが完全に表示されたらフラグを立てる
        isTextComplete = true;

    }

    /// <summary>
    /// Also clears isTextComplete, so every caller blocks advancing until typing ends.
    /// </summary>
    private void ResetDialogueText()
    {
        dialogueText.text = ""; // テキストをクリア
        isTextComplete = false; // テキストが表示中であることを示す
    }


    /// <summary>
    /// All three images get the same target scale and position at the same time.
    /// </summary>
    private void Zoom(Vector2 targetScale, Vector2 targetPosition, float duration)
    {
        // 背景画像のズーム処理
        StartCoroutine(ZoomRoutine(targetScale, targetPosition, duration, backgroundImage.rectTransform));

        // キャラクター1のズーム処理
        StartCoroutine(ZoomRoutine(targetScale, targetPosition, duration, characterImage1.rectTransform));

        // キャラクター2のズーム処理
        StartCoroutine(ZoomRoutine(targetScale, targetPosition, duration, characterImage2.rectTransform));
    }

    private IEnumerator ZoomRoutine(Vector2 targetScale, Vector2 targetPosition, float duration, RectTransform target)
    {
        // Read when the coroutine starts, right after any SetInitialZoom, so that snap becomes the
        // starting point.
        Vector2 initialScale = target.localScale; // 現在のスケール
        Vector2 initialPosition = target.anchoredPosition; // 現在の位置
        float time = 0;

        while (time < duration)
        {
            // Example: duration 1 and time 0.5 give t = 0.5, halfway between start and target.
            target.localScale = Vector2.Lerp(initialScale, targetScale, time / duration); // スケール
            target.anchoredPosition = Vector2.Lerp(initialPosition, targetPosition, time / duration); // 位置
            time += Time.deltaTime;
            yield return null;
        }

        // 最終的なスケールと位置を設定
        target.localScale = targetScale;
        // The loop ends with t below 1, so the final values are set exactly here.
        target.anchoredPosition = targetPosition;
    }

    private void Scroll(Vector2 startPosition, Vector2 midPosition, Vector2 endPosition, float duration)
    {
        // 背景画像のスクロール処理
        StartCoroutine(ScrollRoutine(startPosition, midPosition, endPosition, duration, backgroundImage.rectTransform));

        // キャラクター1のスクロール処理
        StartCoroutine(ScrollRoutine(startPosition, midPosition, endPosition, duration, characterImage1.rectTransform));

        // キャラクター2のスクロール処理
        StartCoroutine(ScrollRoutine(startPosition, midPosition, endPosition, duration, characterImage2.rectTransform));
    }

    /// <summary>
    /// Splits the duration into two equal legs, start to mid and mid to end. A zero start means the
    /// current position, so (0, 0) itself cannot be chosen as a start.
    /// </summary>
    private IEnumerator ScrollRoutine(Vector2 startPosition, Vector2 midPosition, Vector2 endPosition, float duration, RectTransform target)
    {
        // 初期位置を設定（startが指定されていない場合は現在の位置を使用）
        Vector2 initialPosition = startPosition != Vector2.zero ? startPosition : target.anchoredPosition;

        // 最初のスクロール (initialPositionからmidPositionへ)
        float time = 0;
        // A duration of 0 skips both loops and snaps straight to endPosition.
        float halfDuration = duration / 2;

        while (time < halfDuration)
        {
            target.anchoredPosition = Vector2.Lerp(initialPosition, midPosition, time / halfDuration);
            time += Time.deltaTime;
            yield return null;
        }

        // 2回目のスクロール (midPositionからendPositionへ)
        time = 0;

        while (time < halfDuration)
        {
            target.anchoredPosition = Vector2.Lerp(midPosition, endPosition, time / halfDuration);
            time += Time.deltaTime;
            yield return null;
        }

        // 最終的な位置を設定
        target.anchoredPosition = endPosition;
    }

    /// <summary>
    /// Raises the alpha from 0 to 1 over 2 seconds, the reverse of FadeIn, resets a GameManager if
    /// one is found, and only then loads the named scene.
    /// </summary>
    private IEnumerator FadeOutAndLoadScene(string sceneName)
    {
        fadeImage.gameObject.SetActive(true);
        // フェードアウト
        float fadeDuration = 2f; // フェードアウトの時間（秒）
        float time = 0; // 経過時間

        // 経過時間がフェードアウト時間未満の間、ループする
        while (time < fadeDuration)
        {
            // フェードアウト画像のアルファ値を変更する
            fadeImage.color = new Color(0f, 0f, 0f, time / fadeDuration);
            time += Time.deltaTime; // 経過時間に一フレームの時間を加算する
            yield return null; // 次のフレームまで待機する
        }

        // フェードアウト完了後、アルファ値を1にして完全に黒くする
        fadeImage.color = new Color(0f, 0f, 0f, 1f);

        GameManager gameManager = FindObjectOfType<GameManager>();
        if (gameManager != null)
        {
            gameManager.ResetGameManager();
        }
        // フェードアウト完了後、指定されたシーンに遷移する
        SceneManager.LoadScene(sceneName);
    }


    /// <summary>
    /// Every non-null object is set to the same shared state, so any object changed elsewhere is
    /// brought back in line on the next toggle.
    /// </summary>
    private void ToggleObjects()
    {
        areObjectsActive = !areObjectsActive; // オブジェクトの状態をトグル

        foreach (var obj in toggleObjects)
        {
            if (obj != null)
            {
                obj.SetActive(areObjectsActive); // オブジェクトの状態を更新
            }
        }
    }

    /// <summary>
    /// All three images get the same scale and anchored position, which overrides the character
    /// positions that DisplayDialogue set just before.
    /// </summary>
    private void SetInitialZoom(Vector2 scale, Vector2 position)
    {
        // 背景画像のズーム設定
        backgroundImage.rectTransform.localScale = scale;
        backgroundImage.rectTransform.anchoredPosition = position;

        // キャラクター1のズーム設定
        characterImage1.rectTransform.localScale = scale;
        characterImage1.rectTransform.anchoredPosition = position;

        // キャラクター2のズーム設定
        characterImage2.rectTransform.localScale = scale;
        characterImage2.rectTransform.anchoredPosition = position;
    }



}
