/*
 * Keeps one game controller alive across scene loads. The first instance to wake claims the static
 * instance, loads the last score from PlayerPrefs and replaces any tagged player with a freshly
 * spawned one; any later copy destroys itself. Points come in through AddScore, which turns every
 * 10000 points into extra player life and keeps the high score up to date. PlayerDied counts down
 * the ships and respawns until none are left. The game-over branch of PlayerDied and GameClear
 * both save the score, stop item spawning and start a coroutine that shows an image, waits, then
 * fades to or loads the next scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake and cleared by ResetGameManager; LifeManager and other classes reach
    /// the manager through it.
    /// </summary>
    public static GameManager instance; // シングルトンインスタンス
    /// <summary>
    /// Ships left. PlayerDied counts it down, and at zero the game-over sequence runs instead of a
    /// respawn. Awake and ResetPlayerLife set it back to maxLives.
    /// </summary>
    private int remainingLives;
    public int maxLives = 3; // 最大ライフ数
    public GameObject playerPrefab;
    public Vector3 initialPlayerPosition;
    public GameObject gameOverImagePrefab; // ゲームオーバー画像プレハブ
    public GameObject gameClearImagePrefab; // ゲームクリア画像プレハブ
    public float gameOverImageDisplayTime = 3f; // ゲームオーバー画像の表示時間
    public float gameClearImageDisplayTime = 3f; // ゲームクリア画像の表示時間
    /// <summary>
    /// This value is only written, under the JumpBookmarkIndex key, when the game is cleared.
    /// </summary>
    public int jumpBookmarkIndex; // JUMPシーン用のブックマークインデックス
    private GameObject gameOverImageInstance;
    private GameObject gameClearImageInstance;
    [HideInInspector]
    public GameObject playerInstance;

    public Text scoreText; // スコアを表示するText要素
    private int score = 0; // 現在のスコア
    /// <summary>
    /// Each full multiple of this value grants one extra life: at 25000 points, 25000 / 10000 gives
    /// 2 lives earned.
    /// </summary>
    private int scoreForExtraLife = 10000; // 残機を増やすスコア
    /// <summary>
    /// Upper bound on the ship's playerLife that AddScore will not fill past.
    /// </summary>
    private int maxPlayerLives = 10;
    private EnemyManager enemyManager;
    private ItemSpawner itemSpawner;
    /// <summary>
    /// Counts the thresholds that have already paid out a life. It is kept equal to score /
    /// scoreForExtraLife after loads and resets, so a loaded score does not grant its lives a
    /// second time.
    /// </summary>
    private int extraLivesGiven = 0;
    private bool isInputEnabled = true;

    private AudioSource audioSource;
    public SoundEffectPlayer soundEffectPlayer;

    public SceneFader sceneFader; // SceneFaderの参照
    public GameObject explosionPrefab; // エクスプロージョンプレハブ
    public bool resetScoreOnAwake = false; // スコアをリセットするかどうかのフラグ

    // スコアを返すメソッド
    public int GetScore()
    {
        return score;
    }

    // ロード関連のメソッド
    public void SetScore(int newScore)
    {
        // The payout count is recomputed from the new score so the next AddScore only rewards
        // thresholds crossed from here on; for 23000 it becomes 2.
        score = newScore;
        extraLivesGiven = score / scoreForExtraLife;
        UpdateScoreText();
    }
    /// <summary>
    /// Makes sure an AudioSource exists, then either claims the singleton or removes this
    /// duplicate.
    /// </summary>
    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        // シングルトンパターンの実装
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject); // シーン遷移時にオブジェクトを破壊しない

            remainingLives = maxLives; // 現在のライフを最大にする
            extraLivesGiven = 0; // シーン開始時にextraLivesGivenを初期化

            LoadScore(); // スコアをロード
            extraLivesGiven = score / scoreForExtraLife; // 預かったスコアに基づいて残機を増やす回数を初期化

            // A player already placed in the scene is destroyed, so the ship made by SpawnPlayer
            // is the only tagged player once the frame ends.
            GameObject existingPlayer = GameObject.FindGameObjectWithTag("Player");
            if (existingPlayer != null)
            {
                Destroy(existingPlayer);
            }
            SpawnPlayer();

            // This reset runs after LoadScore; it drops the score and the extra lives it had earned.
            if (resetScoreOnAwake)
            {
                ResetScore(); // スコアをリセット
            }
        }
        else
        {
            // A second manager, such as one placed in a scene loaded later, removes its whole
            // GameObject so the existing instance keeps its score and lives.
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Start runs once for the persistent manager, so the sound player, score text, enemy manager
    /// and item spawner found here come from the scene it first started in.
    /// </summary>
    void Start()
    {
        soundEffectPlayer = FindObjectOfType<SoundEffectPlayer>();
        if (soundEffectPlayer == null)
        {
            Debug.LogError("SoundEffectPlayer not found in the scene!");
        }

        if (scoreText == null)
        {
            // With no text assigned, the scene must hold a GameObject named ScoreText that has a
            // Text component.
            scoreText = GameObject.Find("ScoreText").GetComponent<Text>();
        }
        UpdateScoreText(); // スコア表示をリセット
        enemyManager = FindObjectOfType<EnemyManager>();
        itemSpawner = FindObjectOfType<ItemSpawner>();
        if (itemSpawner != null)
        {
            // StartSpawning stops any loop the spawner already began in its own Start, so one loop
            // runs whichever Start comes first.
            itemSpawner.StartSpawning(); // アイテム生成を開始
        }
    }
    void Update()
    {
        // プレイヤーの参照が失われた場合、タグから再取得する
        if (playerInstance == null)
        {
            // The ship is destroyed and respawned during play; looking it up again by tag keeps
            // playerInstance usable for AddScore and ShowGameClearImage.
            playerInstance = GameObject.FindGameObjectWithTag("Player");
        }

        if (isInputEnabled && Input.anyKeyDown)
        {
        }
    }

    /// <summary>
    /// Called once per lost ship. With maxLives 3, the first two deaths respawn the ship and the
    /// third starts the game-over sequence.
    /// </summary>
    public void PlayerDied()
    {
        remainingLives--; // 残機を1減らす
        if (remainingLives > 0)
        {
            SpawnPlayer(); // 新しいプレイヤーをスポーン
        }
        else
        {
            if (itemSpawner != null)
            {
                itemSpawner.StopSpawning(); // アイテム生成を停止
            }
            SaveScore(); // ゲームオーバー時にスコアを保存
            StartCoroutine(ShowGameOverImage());
            PlayGameOverBGM();
        }
    }
    void PlayGameOverBGM()
    {
        if (enemyManager != null)
        {
            enemyManager.PlayGameOverBGM();
        }
    }
    void SpawnPlayer()
    {
        playerInstance = Instantiate(playerPrefab, initialPlayerPosition, Quaternion.identity);
        // Every spawned ship starts at playerLife 3, whatever lives were earned from score before.
        playerInstance.GetComponent<PlayerController>().playerLife = 3; // プレイヤーのライフを最大値に設定

        // LifeManagerを通じて残機表示を更新
        LifeManager lifeManager = FindObjectOfType<LifeManager>();
        if (lifeManager != null)
        {
            // The life icons are rebuilt from the new ship's life, so the display matches it.
            lifeManager.InitializeLives(playerInstance.GetComponent<PlayerController>().playerLife);
        }

        // 全てのEnemyMovementのplayerTransformを更新
        UpdateEnemyPlayerTransforms();
    }
    void UpdateEnemyPlayerTransforms()
    {
        // Enemies already in the scene are pointed at the new ship; TypeE enemies keep their
        // current target.
        EnemyMovement[] enemyMovements = FindObjectsOfType<EnemyMovement>();
        foreach (EnemyMovement enemyMovement in enemyMovements)
        {
            if (enemyMovement.movementType != EnemyMovement.MovementType.TypeE) // TypeE 以外のエネミーのみ更新
            {
                enemyMovement.playerTransform = playerInstance.transform;
            }
        }

        // EnemyManager を通じて他のスポーンされるプレイヤーシップのエネミーの追跡対象も更新
        EnemyManager enemyManager = FindObjectOfType<EnemyManager>();
        if (enemyManager != null)
        {
            enemyManager.SetPlayerInstance(playerInstance);

        }
    }
    /// <summary>
    /// Saves progress first, then stops item spawns and clears enemy bullets and the scrolling
    /// background before the clear image coroutine takes over.
    /// </summary>
    public void GameClear()
    {
        Debug.Log("Game Clear");

        // ゲームクリア時の処理を追加
        SaveScore(); // ゲームクリア時にスコアを保存

        PlayerPrefs.SetInt("JumpBookmarkIndex", jumpBookmarkIndex); // ブックマークインデックスを保存
        // SaveScore writes LastScore only when ScoreManager.instance exists; this write stores it
        // in either case.
        PlayerPrefs.SetInt("LastScore", score); // 現在のスコアを保存
        PlayerPrefs.Save(); // 保存を確実に行う
        if (itemSpawner != null)
        {
            itemSpawner.StopSpawning(); // アイテム生成を停止
        }

        // 敵の弾をすべて停止
        ClearEnemyBullets();

        // 背景画像を破棄
        ImageScroller imageScroller = FindObjectOfType<ImageScroller>();
        if (imageScroller != null)
        {
            imageScroller.DestroyAllActiveImages();
            imageScroller.ResetScrollSpeed(); // ゲームクリア時にスクロール速度をリセット
            imageScroller.DisableDisplay(); // ゲームクリア時に表示を非アクティブにする
        }

        StartCoroutine(ShowGameClearImage());
    }

    void ClearEnemyBullets()
    {
        // FindGameObjectsWithTag returns only active objects, so inactive enemy bullets stay in
        // place.
        GameObject[] bullets = GameObject.FindGameObjectsWithTag("EnemyBullet");
        foreach (GameObject bullet in bullets)
        {
            Destroy(bullet);
        }
    }
    /// <summary>
    /// Unlike the game-over branch of PlayerDied, this leaves item spawning and the music as they
    /// are.
    /// </summary>
    public void GameOver()
    {
        SaveScore(); // ゲームオーバー時にスコアを保存
        StartCoroutine(ShowGameOverImage());
    }
    IEnumerator ShowGameOverImage()
    {
        // The flag is off for the whole sequence and is set back on at its very end.
        isInputEnabled = false;

        if (gameOverImagePrefab != null)
        {
            // 現在のゲームオーバー画像を破棄
            if (gameOverImageInstance != null)
            {
                // Any earlier game-over image is removed, so repeated calls never stack two.
                Destroy(gameOverImageInstance);
            }

            // ゲームオーバー画像を生成
            gameOverImageInstance = Instantiate(gameOverImagePrefab);
            gameOverImageInstance.SetActive(true);
            // ゲームオーバーBGMの再生時間を取得
            float gameOverBGMLength = 0f;
            if (enemyManager != null && enemyManager.gameOverBGM != null)
            {
                gameOverBGMLength = enemyManager.gameOverBGM.length;
            }

            // ゲームオーバー画像を表示
            yield return new WaitForSeconds(Mathf.Max(gameOverBGMLength, gameOverImageDisplayTime));

            // ゲームオーバー画像を非表示
            if (gameOverImageInstance != null)
            {
                gameOverImageInstance.SetActive(false);
                Destroy(gameOverImageInstance);
            }
        }

        // すべてのオブジェクトを破壊する前にシーンをロード
        if (sceneFader != null)
        {
            // The fader's coroutine is waited on. Because the manager persists across loads, the
            // lines after it still run, and the scroller they find is whichever one exists at that
            // moment.
            yield return sceneFader.FadeOutAndLoadScene("Scoretitle");

            // 背景画像を破棄
            ImageScroller imageScroller = FindObjectOfType<ImageScroller>();
            if (imageScroller != null)
            {
                imageScroller.DestroyAllActiveImages();
                imageScroller.ResetScrollSpeed(); // ゲームオーバー時にスクロール速度をリセット
                imageScroller.DisableDisplay(); // ゲームオーバー時に表示を非アクティブにする
            }
        }
        else
        {
            // Without a fader the scene loads at once, and the background is not cleared here.
            SceneManager.LoadScene("Scoretitle");
        }

        isInputEnabled = true;
    }
    IEnumerator ShowGameClearImage()
    {
        isInputEnabled = false;
        if (gameClearImagePrefab != null)
        {
            // ゲームクリア画像を生成
            gameClearImageInstance = Instantiate(gameClearImagePrefab);
            gameClearImageInstance.SetActive(true);

            // ゲームクリア画像を表示
            yield return new WaitForSeconds(gameClearImageDisplayTime);

            // ゲームクリア画像を非表示
            if (gameClearImageInstance != null)
            {
                gameClearImageInstance.SetActive(false);
                Destroy(gameClearImageInstance);
            }
        }

        // storyシーンへの遷移時に"JUMP"ブックマークを開く
        if (sceneFader != null)
        {
            yield return sceneFader.FadeOutAndLoadScene("story");
        }
        else
        {
            SceneManager.LoadScene("story");
        }

        // A life of 3 is stored under PlayerLife and also set on the current ship, if one is still
        // found.
        PlayerPrefs.SetInt("PlayerLife", 3);
        PlayerPrefs.Save();

        // プレイヤーのライフを3に設定
        if (playerInstance != null)
        {
            playerInstance.GetComponent<PlayerController>().playerLife = 3;
        }
        isInputEnabled = true;
    }
    // スコアを加算するメソッド
    public void AddScore(int points)
    {
        // For example, with extraLivesGiven 1 and the score going from 19500 to 20500,
        // newExtraLives is 2. One life is added unless the ship already holds maxPlayerLives, and
        // extraLivesGiven becomes 2 either way.
        score += points;
        UpdateScoreText(); // スコア表示を更新

        // スコアが一定量、各プレイヤーのライフに追加されるようにする
        int newExtraLives = score / scoreForExtraLife;
        // With no ship present, crossed thresholds are not recorded, so the life is granted by the
        // next AddScore that finds a ship.
        if (playerInstance != null)
        {
            int currentLife = playerInstance.GetComponent<PlayerController>().playerLife;
            if (newExtraLives > extraLivesGiven)
            {
                // The award is capped by the room left under maxPlayerLives: a ship at 9 that
                // crosses two thresholds gains only 1, and the surplus is dropped because
                // extraLivesGiven still advances.
                int livesToAdd = Mathf.Min(newExtraLives - extraLivesGiven, maxPlayerLives - currentLife);
                if (livesToAdd > 0)
                {
                    playerInstance.GetComponent<PlayerController>().IncreaseLife(livesToAdd);
                }
                extraLivesGiven = newExtraLives;
            }
        }

        // ハイスコア更新
        if (score > PlayerPrefs.GetInt("HighScore", 0))
        {
            PlayerPrefs.SetInt("HighScore", score);
            PlayerPrefs.Save();
        }
    }

    // プレイヤーのライフをリセットするメソッド
    public void ResetPlayerLife()
    {
        // Restores the ship count only; the current ship's own playerLife is left unchanged.
        remainingLives = maxLives;
    }
    public void SaveScore()
    {
        // LastScore is written only alongside a ScoreManager save; without one, only an error is
        // logged.
        if (ScoreManager.instance != null)
        {
            ScoreManager.instance.SaveScore(score);

            // スコアをPlayerPrefsに保存
            PlayerPrefs.SetInt("LastScore", score);
            PlayerPrefs.Save();
        }
        else
        {
            Debug.LogError("ScoreManager instance is null.");
        }
    }
    public void ResetScore()
    {
        score = 0;
        extraLivesGiven = 0;
        UpdateScoreText();
    }
    void UpdateScoreText()
    {
        if (scoreText != null)
        {
            scoreText.text = "SCORE: " + score.ToString();
        }
    }
    /// <summary>
    /// After this, the next GameManager to run Awake becomes the instance and reloads LastScore,
    /// which is the score written here.
    /// </summary>
    public void ResetGameManager()
    {
        // スコアを保存（必要であれば）
        PlayerPrefs.SetInt("LastScore", score);
        PlayerPrefs.Save();

        // GameManagerのシングルトンインスタンスをリセット
        instance = null;
        // ゲームオブジェクトを破棄
        Destroy(gameObject);
    }
    /// <summary>
    /// Writes the same LastScore key that Awake and LoadScore read back.
    /// </summary>
    public void SaveGameStats()
    {
        PlayerPrefs.SetInt("LastScore", score);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Unlike SetScore and LoadScore, this leaves extraLivesGiven and the score text unchanged.
    /// </summary>
    public void LoadGameStats()
    {
        score = PlayerPrefs.GetInt("LastScore", 0);
    }
    void LoadScore()
    {
        // A missing key gives 0, so a first run starts with no score and no lives already paid
        // out.
        score = PlayerPrefs.GetInt("LastScore", 0);
        extraLivesGiven = score / scoreForExtraLife; // 預かったスコアに基づいて残機を増やす回数を初期化
        UpdateScoreText();
    }
    public void EnemyDestroyed(Vector3 position)
    {
        if (explosionPrefab != null)
        {
            GameObject explosion = Instantiate(explosionPrefab, position, Quaternion.identity);
            StartCoroutine(RemoveExplosionAfterDelay(explosion, 2f)); // 2秒後に削除
        }
    }

    IEnumerator RemoveExplosionAfterDelay(GameObject explosion, float delay)
    {
        yield return new WaitForSeconds(delay);

        // The null check covers an explosion that was destroyed before the two seconds ran out.
        if (explosion != null)
        {
            Destroy(explosion);
        }
    }
}
