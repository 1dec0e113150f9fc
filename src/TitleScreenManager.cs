/*
 * Runs the title menu. It creates two AudioSources, one for looping BGM and one for one-shot SE,
 * restores the volumes, and shows a cached high score that it then refreshes from a ScoreManager
 * in the additively loaded Scoretitle scene. Each frame it keeps a button selected for keyboard or
 * pad use and lets X, or Fire1 in the Title scene, click that button. It also counts Fire2, C and
 * D presses to show or hide a hidden button whose state persists. Menu actions disable their
 * button, play the button SE, wait half a second and then change scene, through SceneFader if one
 * is assigned. State that must outlive a session is kept in PlayerPrefs, and scenarioLabel is
 * static so it survives scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class TitleScreenManager : MonoBehaviour
{
    public GameObject firstButton;
    public GameObject hiddenButton;
    public AudioClip hiddenButtonSE;
    public AudioClip titleBGM;
    public AudioClip buttonSE;
    public AudioClip pushButtonSE;
    public AudioMixer audioMixer;
    public AudioMixerGroup bgmMixerGroup;
    public AudioMixerGroup seMixerGroup;
    public Text highScoreText;
    /// <summary>
    /// When this is null, scene changes fall back to a direct SceneManager.LoadScene, and Exit
    /// quits the application instead of loading the Exit scene.
    /// </summary>
    public SceneFader sceneFader;
    /// <summary>
    /// Both sources are created in Start and are null before then, which the Play*SE methods check
    /// for.
    /// </summary>
    private AudioSource bgmAudioSource;
    private AudioSource seAudioSource;
    public Slider bgmVolumeSlider;  // BGM音量スライダー
    public Slider seVolumeSlider;   // SE音量スライダー
    public Button newGameButton;
    public Button continueButton;
    public Button exitButton;
    /// <summary>
    /// NewGame sets this to "start", and Continue leaves it unchanged.
    /// </summary>
    public static string scenarioLabel;


    public GameObject bookmarkListContainer;  // ブックマークリストのコンテナを格納する変数
    public GameObject bookmarkButtonPrefab;   // ブックマークボタンのプレハブを格納する変数

    [Range(0f, 1f)]
    public float titleBGMVolume = 1f;
    [Range(0f, 1f)]
    public float buttonSEVolume = 1f;
    [Range(0f, 1f)]
    public float hiddenButtonSEVolume = 1f;  // HiddenButtonSE用のボリューム

    // ハイスコアを保存するための変数
    private int highScore = 0;

    // カウンタ変数
    private int fire2PressCount = 0;
    /// <summary>
    /// Each counter only goes up and is never cleared, so its == pressTarget test fires once per
    /// load of this component; the 11th and later presses do nothing.
    /// </summary>
    private int cKeyPressCount = 0;
    private int dKeyPressCount = 0;

    // カウント数の肯定10回
    private const int pressTarget = 10;

    /// <summary>
    /// Set by the Continue button listener and never cleared; once it is true, Update stops
    /// reselecting newGameButton when the selection is lost.
    /// </summary>
    private bool isContinueButtonClicked = false; // continueButtonが押されたかどうかを管理

    // ボタンとウィンドウをインスペクターからアサインする
    public Button openWindowButton; // ボタン
    public GameObject window; // ウィンドウ

    private void Start()
    {
                // 初めはウィンドウを非表示にしておく
        if (window != null)
        {
            window.SetActive(false);
        }

        // 必要に応じてボタンのイベントリスナーを設定
        if (openWindowButton != null)
        {
            openWindowButton.onClick.AddListener(ToggleWindow);
        }
        if (continueButton != null)
        {
            continueButton.onClick.AddListener(() => { isContinueButtonClicked = true; }); // continueButtonが押されたらフラグを立てる
        }

        if (hiddenButton != null)
        {
            // The listener is attached even though the object is deactivated just below; it takes
            // effect once the saved flag or ShowHiddenButton makes the button visible again.
            hiddenButton.GetComponent<Button>().onClick.AddListener(() => StartCoroutine(LoadBossRUSHScene()));
        }

        // EventSystemに初期ボタンを選択させる
        if (EventSystem.current != null)
        {
            EventSystem.current.SetSelectedGameObject(firstButton);
        }

        if (hiddenButton != null)
        {
            hiddenButton.SetActive(false);
        }

        // ゲーム開始時に、hiddenButtonが表示されているかをチェック
        if (PlayerPrefs.GetInt("HiddenButtonVisible", 0) == 1 && hiddenButton != null)
        {
            // The flag written by ShowHiddenButton and ResetHiddenButton keeps the hidden button's
            // state across launches.
            hiddenButton.SetActive(true);
        }

            // BGM用のAudioSourceを作成し、BGMを再生
        bgmAudioSource = gameObject.AddComponent<AudioSource>();
        bgmAudioSource.clip = titleBGM;
        bgmAudioSource.outputAudioMixerGroup = bgmMixerGroup;
        bgmAudioSource.volume = titleBGMVolume;
        bgmAudioSource.loop = true;
        bgmAudioSource.Play();

        // Because titleBGMVolume is written here, the BGMVolume read below returns titleBGMVolume
        // and not an earlier slider value.
        PlayerPrefs.SetFloat("BGMVolume", titleBGMVolume); // ゲーム開始時にボリュームをセット
        PlayerPrefs.Save();

        // SE用のAudioSourceを作成
        seAudioSource = gameObject.AddComponent<AudioSource>();
        seAudioSource.outputAudioMixerGroup = seMixerGroup;
        // This is the source volume, and PlayOneShot's volume scale multiplies it:
        // hiddenButtonSEVolume 0.5 with buttonSEVolume 0.8 plays at 0.4.
        seAudioSource.volume = buttonSEVolume;
        
        // ハイスコアの初期表示
        if (highScoreText != null)
        {
            highScore = PlayerPrefs.GetInt("HighScoreCached", 0);
            highScoreText.text = "High Score: " + highScore.ToString();
            // The cached value stays on screen until the coroutine reads ScoreManager from the
            // Scoretitle scene.
            StartCoroutine(LoadHighScoreFromScoretitle());
        }


        // PlayerPrefsからボリュームスライダーの初期値を設定
        float savedBGMVolume = PlayerPrefs.GetFloat("BGMVolume", titleBGMVolume);
        float savedSEVolume = PlayerPrefs.GetFloat("SEVolume", buttonSEVolume);

        // スライダーの値を更新
        if (bgmVolumeSlider != null)
        {
            // Set before AddListener, so this initial value is passed to the mixer by calling
            // SetBGMVolume directly.
            bgmVolumeSlider.value = savedBGMVolume;
            SetBGMVolume(savedBGMVolume);
            // SetBGMVolume maps 0–1 to decibels as 20·log10(v): 1 → 0 dB, 0.5 → about −6 dB, 0.1 →
            // −20 dB; 0 is held at the mixer's floor of −80 dB.
            bgmVolumeSlider.onValueChanged.AddListener(SetBGMVolume);
        }

        if (seVolumeSlider != null)
        {
            seVolumeSlider.value = savedSEVolume;
            // Like SetBGMVolume, SetSEVolume stores the value with PlayerPrefs.SetFloat but does
            // not call Save, so the value reaches disk on the next Save, such as the one in
            // NewGame.
            SetSEVolume(savedSEVolume);
            seVolumeSlider.onValueChanged.AddListener(SetSEVolume);
        }

        // 最初は非表示にしておく
        if (bookmarkListContainer != null)
        {
            bookmarkListContainer.SetActive(false);
        }
        
        StartCoroutine(PlayFirstVoiceAfterDelay());
    }

    // ウィンドウを表示/非表示にするメソッド
    void ToggleWindow()
    {
        // ウィンドウが設定されていることを確認
        if (window != null)
        {
            // ウィンドウが表示されていたら非表示にし、表示されていなかったら表示にする
            bool isActive = window.activeSelf; // ウィンドウが現在アクティブか知る
            window.SetActive(!isActive); // 現在のアクティブ状態を反転
        }
    }

    IEnumerator PlayFirstVoiceAfterDelay()
    {
        yield return new WaitForSeconds(2f);
    }

    // Update is called once per frame
    void Update()
    {
        // EventSystemがnullでないか確認
    if (EventSystem.current == null)
    {
        // Without an EventSystem the whole frame is skipped, including the hidden-button counters.
        Debug.LogError("EventSystemがシーンに存在していません！");
        return;
    }
        
        CheckHiddenButtonInput(); // カウンタをチェックし、条件を満たしていたら表示
        CheckHiddenButtonReset(); // Dキーの入力をチェック

        // Clicking empty space clears the selection; once the left mouse button is up, this
        // reselects newGameButton so keyboard and pad input have a target again.
        if (EventSystem.current.currentSelectedGameObject == null && !isContinueButtonClicked && !Input.GetMouseButton(0)) // マウスボタンが押されている場合はnewGameButtonを選択しない
        {
            EventSystem.current.SetSelectedGameObject(newGameButton.gameObject);
            Debug.Log("newGameButtonが選択されました");
        }

        // Xキーが押され、現在選択されているボタンが存在すれば実行
        if (EventSystem.current != null && Input.GetKeyDown(KeyCode.X))
        {
            Debug.Log("Xキーが押されました");
            HandleButtonSelection();
        }

        // アクティブなシーンがTitleであることを確認
    if (SceneManager.GetActiveScene().name == "Title")
    {

           // EventSystemがnullでない場合
        if (EventSystem.current != null)
        {
            // Fire1 submits only while the active scene is Title; X works in any scene. A left
            // click also fires Fire1 but is left to the EventSystem, which clicks the button under
            // the pointer.
            if (Input.GetButtonDown("Fire1") && !Input.GetMouseButtonDown(0))
            {
                Debug.Log("Fire1ボタンが押されました");
                HandleButtonSelection();
            }
        }
        else
        {
            Debug.LogError("EventSystemが見つかりません。シーンにEventSystemを追加してください。");
        }
    }
        
    }

    /// <summary>
    /// Clicks the selected Button through its onClick. A selection that has no Button or is not
    /// interactable only logs a warning, and an empty selection moves focus to newGameButton
    /// without clicking it.
    /// </summary>
    void HandleButtonSelection()
    {
        // EventSystem.current.currentSelectedGameObjectがnullの場合、newGameButtonを注意
        GameObject selectedGameObject = EventSystem.current.currentSelectedGameObject;

        // 選択されたButtonが存在する場合、そのボタンのClickイベントを手動で呼び出す
        if (selectedGameObject != null)
        {
            Debug.Log("選択されたオブジェクト: " + selectedGameObject.name);

            // 選択されたButtonが存在することを確認
            Button selectedButton = selectedGameObject.GetComponent<Button>();

            if (selectedButton != null && selectedButton.interactable)
            {
                selectedButton.onClick.Invoke();
                Debug.Log("ボタンがクリックされました: " + selectedButton.name);
            }
            else
            {
                Debug.LogWarning("選択されたオブジェクトにはButtonコンポーネントがない、またはボタンがインタラクト可能ではありません。");
            }
        }
        else
        {
            // selectedGameObjectがnullだった場合にnewGameButtonを選択する
            EventSystem.current.SetSelectedGameObject(newGameButton.gameObject);
            Debug.Log("newGameButtonが選択されました (ボタンが選択されていなかったため)");
        }
    }

    // カウンタをチェックし、必要に応じて隠しボタンを表示する
    void CheckHiddenButtonInput()
    {
        // Fire2ボタンの入力をチェックする
        if (Input.GetButtonDown("Fire2")) //Fire2
        {
            // Fire2 and C are counted separately, so ten presses of either one shows the button;
            // if both reach ten, ShowHiddenButton runs twice and the SE plays again.
            fire2PressCount++;

            // ゲーム開始から10回の入力でボタンを表示
            if (fire2PressCount == pressTarget)
            {
                ShowHiddenButton();
            }
        }

        // Cキーのチェック
        if (Input.GetKeyDown(KeyCode.C))
        {
            cKeyPressCount++;

            // ゲーム開始から10回の入力でボタンを表示（C）
            if (cKeyPressCount == pressTarget)
            {
                ShowHiddenButton();
            }
        }
    }

    void ShowHiddenButton()
    {
        if (hiddenButton != null)
        {
            hiddenButton.SetActive(true);
            // Saved at once so Start can restore the visible state on a later launch.
            PlayerPrefs.SetInt("HiddenButtonVisible", 1); // 表示状態を保存
            PlayerPrefs.Save(); // 保存を即時反映
            Debug.Log("隠しボタンが表示されました");
        
            if (hiddenButtonSE != null)
            {
                seAudioSource.PlayOneShot(hiddenButtonSE, hiddenButtonSEVolume);
            }
        }
    }

    // Dキーを押したらボタンを非表示に戻す
    void CheckHiddenButtonReset()
    {
        if (Input.GetKeyDown(KeyCode.D))
        {
            // D has its own counter. Hiding does not reset the Fire2 or C counts, so the button
            // can only be shown again through a counter that has not yet reached ten.
            dKeyPressCount++;

            if (dKeyPressCount == pressTarget) // 10回の入力でリセット
            {
                ResetHiddenButton();
            }
        }
    }

    void ResetHiddenButton()
    {
        if (hiddenButton != null)
        {
            hiddenButton.SetActive(false);
            PlayerPrefs.SetInt("HiddenButtonVisible", 0); // 非表示状態を保存
            PlayerPrefs.Save();

            // hiddenButtonが選択されていたら、newGameButtonに戻す
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == hiddenButton)
            {
                // Moves focus off the deactivated button so Update and the X or Fire1 submit do
                // not target a hidden object.
                EventSystem.current.SetSelectedGameObject(newGameButton.gameObject);
            }
        }
    }

    /// <summary>
    /// The scene is loaded additively, so Title stays loaded and active while ScoreManager is read.
    /// </summary>
    private IEnumerator LoadHighScoreFromScoretitle()
    {
        // Scoretitleをバックグラウンドでロード
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("Scoretitle", LoadSceneMode.Additive);

        // ロードが完了するまで待つ
        while (!asyncLoad.isDone)
        {
            // Waits one frame at a time until the load finishes and the scene's objects exist.
            yield return null;
        }

        // ScoreManagerのインスタンスを探してハイスコアを取得
        ScoreManager scoreManager = FindObjectOfType<ScoreManager>();
        // If no ScoreManager is found, the cached value stays on screen and the scene is still
        // unloaded.
        if (scoreManager != null)
        {
            highScore = scoreManager.GetHighScores()[0]; // ハイスコアのリストの最初の要素を取得
            highScoreText.text = "High Score: " + highScore.ToString(); // ハイスコアを表示
            // Caching the value lets the next visit show it before this load completes.
            PlayerPrefs.SetInt("HighScoreCached", highScore); // ハイスコアをキャッシュ
            PlayerPrefs.Save();
        }

        // ロード後にScoretitleを解除
        SceneManager.UnloadSceneAsync("Scoretitle");
    }

    /// <summary>
    /// Returns the static label set by NewGame; because it is static, it can still be read after
    /// this scene is unloaded.
    /// </summary>
    public static string GetScenarioLabel()
    {
        return scenarioLabel;
    }

    // ハイスコアリセット用のメソッド（ゲーム開始時に呼ばれる）
    void ResetHighScore()
    {
        // ハイスコアとハイスコアキャッシュをリセット
        PlayerPrefs.SetInt("HighScore", 0);
        PlayerPrefs.SetInt("HighScoreCached", 0);
        PlayerPrefs.Save();
    }

    public void NewGame()
    {
        // Zeroes the saved HighScore and HighScoreCached keys before a fresh run.
        ResetHighScore();
        scenarioLabel = "start"; // New Game ボタンを押したときに start に設定
        // 選択中のブックマークをリセット
        PlayerPrefs.SetInt("SelectedBookmark", 0);  
        PlayerPrefs.Save();

        // GameManagerのインスタンスを探してスコアをリセット
        GameManager gameManager = FindObjectOfType<GameManager>();
        if (gameManager != null)
        {
            // GameManager is looked up at call time; if none exists, nothing is reset and the
            // scene change still goes ahead.
            gameManager.ResetGameManager();
            gameManager.ResetScore();  // スコアをリセット
        }
        StartCoroutine(ButtonActionWithDelay("story", newGameButton));
    }

    public void Continue()
    {
        // GameManagerのインスタンスを探してリセット
        GameManager gameManager = FindObjectOfType<GameManager>();
        if (gameManager != null)
        {
            // Unlike NewGame, this resets the GameManager but keeps its score and the high-score
            // keys.
            gameManager.ResetGameManager();
        }

        // The ContinueScene branch loads directly, without SceneFader, even when one is assigned.
        StartCoroutine(ButtonActionWithDelay("ContinueScene", continueButton));
    }


    private IEnumerator LoadBossRUSHScene()
    {
        // Disabled until the scene changes, so a second press cannot start another load.
        hiddenButton.GetComponent<Button>().interactable = false;
        PlayButtonSE();

        yield return new WaitForSeconds(0.5f);

        if (sceneFader != null)
        {
            GameManager gameManager = FindObjectOfType<GameManager>();
            if (gameManager != null)
            {
                gameManager.ResetGameManager();
                // LastScore is removed only on this path; NewGame and Continue leave it in place.
                PlayerPrefs.DeleteKey("LastScore"); // LastScoreキーを削除
                gameManager.ResetScore();
            }
            // Yielding the value FadeOutAndLoadScene returns makes this coroutine wait for it.
            yield return sceneFader.FadeOutAndLoadScene("BossRUSH");
        }
        else
        {
            GameManager gameManager = FindObjectOfType<GameManager>();
            if (gameManager != null)
            {
                gameManager.ResetGameManager();
                PlayerPrefs.DeleteKey("LastScore"); // LastScoreキーを削除
                gameManager.ResetScore();
            }
            SceneManager.LoadScene("BossRUSH");
        }
    }

    public void Exit()
    {
        StartCoroutine(ButtonActionWithDelay("Exit", exitButton));
    }

    private IEnumerator ButtonActionWithDelay(string action, Button button)
    {
        // Disabling the button first blocks a second click, or an X or Fire1 submit, during the
        // delay and the fade, because HandleButtonSelection checks interactable.
        button.interactable = false;

        PlayButtonSE();

        yield return new WaitForSeconds(0.5f);

        // The action string picks the branch; any other string skips all three, leaving only the
        // SE, the delay and the re-enable.
        if (action == "story")
        {
            if (sceneFader != null)
            {
                yield return sceneFader.FadeOutAndLoadScene("story");
            }
            else
            {
                SceneManager.LoadScene("story");
            }
        }

        else if (action == "ContinueScene")
        {
            SceneManager.LoadScene("ContinueScene");
        }

        else if (action == "Exit")
        {
            if (sceneFader != null)
            {
                // With a fader, Exit loads a scene named Exit; Application.Quit runs only when no
                // fader is assigned.
                yield return sceneFader.FadeOutAndLoadScene("Exit");
            }
            else
            {
                Application.Quit();
            }
        }

        // This line is also reached after a direct LoadScene call, because that load completes on
        // a later frame.
        button.interactable = true;
    }

    /// <summary>
    /// Plays the same clip as PlayButtonSE; this one is public, so UI events can call it, and the
    /// menu actions use the private one.
    /// </summary>
    public void PlaySelectionSE()
    {
        if (buttonSE != null && seAudioSource != null)
        {
            seAudioSource.PlayOneShot(buttonSE);
        }
    }


    private void PlayButtonSE()
    {
        if (buttonSE != null && seAudioSource != null)
        {
            seAudioSource.PlayOneShot(buttonSE);
        }
    }

    /// <summary>
    /// Plays at the source's buttonSEVolume; the null checks make it do nothing before Start or
    /// when no clip is set.
    /// </summary>
    public void PlayPushButtonSE()
    {
        if (pushButtonSE != null && seAudioSource != null)
        {
            seAudioSource.PlayOneShot(pushButtonSE);
        }
    }

// BGM音量調整
public void SetBGMVolume(float volume)
{
    // AudioMixerのBGM音量を更新
    audioMixer.SetFloat("BGM", Mathf.Log10(Mathf.Max(volume, 0.0001f)) * 20);
    
    // PlayerPrefsにBGM音量を保存
    PlayerPrefs.SetFloat("BGMVolume", volume);
}

// SE音量調整
public void SetSEVolume(float volume)
{
    // AudioMixerのSE音量を更新
    audioMixer.SetFloat("SE", Mathf.Log10(Mathf.Max(volume, 0.0001f)) * 20);
    
    // PlayerPrefsにSE音量を保存
    PlayerPrefs.SetFloat("SEVolume", volume);
}
}
