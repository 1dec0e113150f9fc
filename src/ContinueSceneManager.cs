/*
 * Runs the continue screen: Start plays BGM, a start sound and an optional voice line, builds one
 * button per saved bookmark, wires the reset button, selects the title button and spawns one enemy
 * in the list container. Each frame a mouse click can restore the title selection, and X or a
 * non-mouse Fire1 press clicks the selected button. Bookmark, reset and title actions each run a
 * coroutine that disables the button, updates PlayerPrefs where needed, loads a scene through the
 * SceneFader when assigned and directly otherwise, and re-enables the button a second later.
 * Buttons given a select listener play the select sound through SoundEffectPlayer.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ContinueSceneManager : MonoBehaviour
{
    public GameObject bookmarkListContainer; // ブックマークリストを配置するコンテナ
    /// <summary>
    /// Picked by the button's position in the list, not by the stored bookmark index; buttons past
    /// the end of this list keep the prefab's own sprite.
    /// </summary>
    public List<Sprite> bookmarkButtonImages; // ブックマークボタンの画像リスト
    public GameObject bookmarkButtonPrefab; // ブックマークボタンのプレハブ
    public GameObject enemyPrefab; // エネミーのプレハブ
    public Button resetButton; // リセットボタン
    public Button titleButton; // TITLEボタン

    [Header("Audio Settings")]
    [Range(0.0f, 1.0f)]
    public float seVolume = 1.0f;  // SEの音量
    [Range(0.0f, 1.0f)]
    public float bgmVolume = 0.2f;  // BGMの音量
    [Range(0.0f, 1.0f)]
    public float voiceVolume = 2.0f;  // Voiceの音量
    public AudioClip startSE;
    public AudioClip bgmClip;
    /// <summary>
    /// Shared by the BGM and the start sound; taken from this object or added in Start.
    /// </summary>
    private AudioSource audioSource;
    public AudioClip voiceClip;
    public SoundEffectPlayer soundEffectPlayer; // SoundEffectPlayerへの参照を追加
    public SceneFader sceneFader; // SceneFaderへの参照を追加

    /// <summary>
    /// Runs before Start, so the EventSystem.current calls in Start and Update find a system even
    /// in a scene built without one.
    /// </summary>
    private void Awake()
    {
        // EventSystemが存在しない場合は作成
        if (FindObjectOfType<EventSystem>() == null)
        {
            GameObject eventSystem = new GameObject("EventSystem");
            eventSystem.AddComponent<EventSystem>();
            eventSystem.AddComponent<StandaloneInputModule>();
        }
    }


    void Start()
    {
        // Check if AudioSource component exists, if not, add one
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        // Get BGM volume from saved settings
        float savedBgmVolume = PlayerPrefs.GetFloat("BGMVolume", bgmVolume);

        // Play BGM
        if (bgmClip != null)
        {
            audioSource.clip = bgmClip;
            // The BGM set up here is restarted further down, after the start SE, at the same saved
            // BGMVolume.
            audioSource.volume = savedBgmVolume;
            audioSource.loop = true;
            audioSource.Play();
        }
        else
        {
            Debug.LogWarning("BGM not assigned in the Inspector!");
        }

        // Set SE volume
        audioSource.volume = seVolume;

        // Play SE
        if (startSE != null)
        {
            audioSource.PlayOneShot(startSE);
        }
        else
        {
            Debug.LogWarning("Start SE not assigned in the Inspector!");
        }

        // Play BGM
        if (bgmClip != null)
        {
            audioSource.clip = bgmClip;
            audioSource.volume = savedBgmVolume;
            audioSource.loop = true;
            audioSource.Play();
        }
        else
        {
            Debug.LogWarning("BGM not assigned in the Inspector!");
        }

        // Play voice
        if (voiceClip != null)
        {
            // The voice gets its own AudioSource so its clip and volume do not replace the looping
            // BGM on the shared source, and it plays once because loop stays unset.
            AudioSource voiceSource = gameObject.AddComponent<AudioSource>();
            voiceSource.clip = voiceClip;
            voiceSource.volume = voiceVolume;
            voiceSource.Play();
        }
        else
        {
            Debug.LogWarning("Voice not assigned in the Inspector!");
        }

        // Each copy is activated explicitly while being built, so deactivating the template
        // afterwards hides only the template.
        DisplayBookmarks();

        // リセットボタンにリスナーとホバーリスナーを追加
        if (resetButton != null)
        {
            resetButton.onClick.AddListener(() => StartCoroutine(ResetBookmarksRoutine()));
            AddSelectListener(resetButton);
        }

        // 初期状態で非表示にするためにプレハブを非アクティブにする
        if (bookmarkButtonPrefab != null)
        {
            bookmarkButtonPrefab.SetActive(false);
        }

        // 初期選択状態をTITLEボタンに設定
        if (titleButton != null)
        {
            EventSystem.current.SetSelectedGameObject(titleButton.gameObject);
            AddSelectListener(titleButton);
        }

        // エネミーを1体生成
        SpawnEnemy();
    }


    void Update()
    {
        CheckMouseClick();
    }

    void CheckMouseClick()
    {
        // A click on empty space can clear the selection; putting it back on the title button
        // keeps the keyboard submit path below usable.
        if (Input.GetMouseButtonDown(0))
        {
            if (EventSystem.current.currentSelectedGameObject == null)
            {
                // 選択されているボタンがなければ、初期状態で選択
                if (titleButton != null)
                {
                    EventSystem.current.SetSelectedGameObject(titleButton.gameObject);
                }
            }
        }

        // Xキーで決定操作を追加
        // Fire1 also fires on the left mouse button, whose clicks the EventSystem already delivers
        // to the button under the pointer, so only its key submits the selection.
        if ((Input.GetButtonDown("Fire1") && !Input.GetMouseButtonDown(0)) || Input.GetKeyDown(KeyCode.X))
        {
            GameObject currentSelected = EventSystem.current.currentSelectedGameObject;
            if (currentSelected != null)
            {
                Button button = currentSelected.GetComponent<Button>();
                if (button != null && button.interactable)
                {
                    // Invoking onClick runs the same listeners a pointer click would, including
                    // the coroutine-starting lambdas; buttons made non-interactable by a running
                    // routine are skipped.
                    button.onClick.Invoke();
                }
            }
        }
    }


    // ブックマークを表示するメソッド
    public void DisplayBookmarks()
    {
        // Bookmarks arrive as a list of integer indices; an empty list creates no buttons.
        var bookmarks = BookmarkManager.LoadBookmarks();

        // Debug log to check the content of the bookmarks list
        Debug.Log("Loaded Bookmarks: " + string.Join(",", bookmarks));
        Debug.Log("Bookmarks Count: " + bookmarks.Count);

        // Buttons fill left to right, then go down a row; the seventh button (i of 6) is at row 1,
        // column 1, which is (-150, 100).
        int columnCount = 5; // 1行あたり5列
        float buttonSpacingX = 150f; // ボタンの横の間隔
        float buttonSpacingY = 100f; // ボタンの縦の間隔
        Vector2 startPosition = new Vector2(-300f, 200f); // 開始位置

        for (int i = 0; i < bookmarks.Count; i++)
        {
            // The stored index is what gets saved on click, while displayIndex only numbers the
            // label, so the third button reads STAGE 3 whatever index it holds.
            int bookmarkIndex = bookmarks[i];
            int displayIndex = i + 1; // 表示用のインデックス

            Debug.Log("Creating bookmark button for index: " + bookmarkIndex);

            GameObject newButton = Instantiate(bookmarkButtonPrefab, bookmarkListContainer.transform);
            newButton.SetActive(true); // 表示するためにプレハブをアクティブにする
            Debug.Log("Bookmark button created: " + newButton);

            Image buttonImage = newButton.GetComponent<Image>();
            if (buttonImage != null && i < bookmarkButtonImages.Count && bookmarkButtonImages[i] != null)
            {
                buttonImage.sprite = bookmarkButtonImages[i];
            }

            // TextコンポーネントまたはTextMeshProUGUIコンポーネントを探してテキストを設定
            Text buttonText = newButton.GetComponentInChildren<Text>();
            // Legacy Text is tried first; TextMeshProUGUI is searched only when no Text child
            // exists.
            if (buttonText != null)
            {
                buttonText.text = "STAGE " + displayIndex;
                Debug.Log("Text component found and set: " + buttonText.text);
            }
            else
            {
                TextMeshProUGUI buttonTextMesh = newButton.GetComponentInChildren<TextMeshProUGUI>();
                if (buttonTextMesh != null)
                {
                    buttonTextMesh.text = "STAGE " + displayIndex;
                    Debug.Log("TextMeshProUGUI component found and set: " + buttonTextMesh.text);
                }
                else
                {
                    Debug.LogError("Text or TextMeshProUGUI component not found in BookmarkButtonPrefab");
                }
            }

            // ボタンのOnClickイベントにメソッドを追加
            Button button = newButton.GetComponent<Button>();
            if (button != null)
            {
                // button and bookmarkIndex are declared inside the loop, so each listener captures
                // its own pair rather than the last iteration's values.
                button.onClick.AddListener(() => StartCoroutine(OnBookmarkSelectedRoutine(button, bookmarkIndex)));
                AddSelectListener(button);
                Debug.Log("Button component found and listener added");
            }
            else
            {
                Debug.LogError("Button component not found in BookmarkButtonPrefab");
            }

            // With five columns, i = 4 lands at (300, 200) and i = 5 starts the next row at (-300,
            // 100).
            int row = i / columnCount;
            int col = i % columnCount;
            Vector2 position = startPosition + new Vector2(col * buttonSpacingX, -row * buttonSpacingY);
            RectTransform rectTransform = newButton.GetComponent<RectTransform>();
            // Centered anchors and pivot make anchoredPosition an offset from the container's
            // center, whatever anchors the prefab had.
            rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
            rectTransform.anchoredPosition = position;
        }
    }

    private void SpawnEnemy()
    {
        if (enemyPrefab != null)
        {
            // The enemy goes under the same container and sits at its center; the prefab is
            // expected to carry a RectTransform.
            GameObject enemy = Instantiate(enemyPrefab, bookmarkListContainer.transform);
            RectTransform enemyRect = enemy.GetComponent<RectTransform>();
            enemyRect.anchoredPosition = Vector2.zero;
        }
    }

    // TITLEボタンに追加するメソッド
    public void OnBackToTitle()
    {
        StartCoroutine(OnBackToTitleRoutine());
    }

    /// <summary>
    /// The re-enable one second later only runs if this object still exists, since a coroutine
    /// stops with its owner when the scene change destroys it.
    /// </summary>
    private IEnumerator OnBackToTitleRoutine()
    {
        // Disable button temporarily to avoid multiple presses
        if (titleButton != null)
        {
            titleButton.interactable = false;
        }

        // Load the Title scene using SceneFader
        if (sceneFader != null)
        {
            sceneFader.LoadScene("Title");
        }
        else
        {
            SceneManager.LoadScene("Title");
        }

        yield return new WaitForSeconds(1f);

        // Re-enable button after loading
        if (titleButton != null)
        {
            titleButton.interactable = true;
        }
    }

    private IEnumerator OnBookmarkSelectedRoutine(Button button, int bookmarkIndex)
    {
        button.interactable = false;

        Debug.Log("Bookmark selected: " + bookmarkIndex);
        // SelectedBookmark carries the chosen index across the scene load, and removing LastScore
        // drops any saved score before the story scene starts.
        PlayerPrefs.SetInt("SelectedBookmark", bookmarkIndex);
        PlayerPrefs.DeleteKey("LastScore"); // スコアのリセット
        // Writes the preference changes out before the scene change begins.
        PlayerPrefs.Save();

        // Load the story scene using SceneFader
        if (sceneFader != null)
        {
            sceneFader.LoadScene("story");
        }
        else
        {
            SceneManager.LoadScene("story");
        }

        yield return new WaitForSeconds(1f);

        button.interactable = true;
    }

    private IEnumerator ResetBookmarksRoutine()
    {
        // Disable reset button temporarily to avoid multiple presses
        if (resetButton != null)
        {
            resetButton.interactable = false;
        }

        // After clearing, the scene reload below runs Start again, so DisplayBookmarks rebuilds
        // from the emptied store and no old buttons remain.
        BookmarkManager.ClearBookmarks();
        // ブックマーク選択情報をクリア
        PlayerPrefs.DeleteKey("SelectedBookmark");
        PlayerPrefs.Save();
        Debug.Log("Bookmarks reset in ContinueSceneManager.");

        // Reload the current scene to refresh bookmarks using SceneFader
        if (sceneFader != null)
        {
            sceneFader.LoadScene(SceneManager.GetActiveScene().name);
        }
        else
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        yield return new WaitForSeconds(1f);

        // Re-enable reset button after loading
        if (resetButton != null)
        {
            resetButton.interactable = true;
        }
    }

    // ボタンが選択されたときにSEを再生するメソッド
    public void PlaySelectSE()
    {
        // Both sound methods do nothing when no SoundEffectPlayer is assigned.
        if (soundEffectPlayer != null)
        {
            soundEffectPlayer.PlaySelectSE();
        }
    }

    // ボタンが押されたときにSEを再生するメソッド
    public void PlayDecideSE()
    {
        if (soundEffectPlayer != null)
        {
            soundEffectPlayer.PlayDecideSE();
        }
    }

    // ボタンにSelectEventを追加するメソッド
    private void AddSelectListener(Button button)
    {
        // Each call adds a new EventTrigger to the button's object, so every call on the same
        // button adds another select sound per selection.
        EventTrigger trigger = button.gameObject.AddComponent<EventTrigger>();
        var entry = new EventTrigger.Entry
        {
            eventID = EventTriggerType.Select
        };
        // The event data is ignored; any Select event, including one raised by
        // SetSelectedGameObject, plays the select sound.
        entry.callback.AddListener((data) => { PlaySelectSE(); });
        trigger.triggers.Add(entry);
    }
}
