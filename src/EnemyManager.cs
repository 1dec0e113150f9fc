/*
 * Runs the stage as the series of waves configured in enemyWaves: for each wave it builds
 * scrolling rows of ground blocks, plays the wave's music and spawns enemies in timed batches at
 * fixed positions. Enemy reports each defeat through EnemyDefeated. Once the count reaches the
 * wave's quota the index advances, and HandleWaveCompletion either starts the next wave, with
 * block fades and a music crossfade, or, after the last wave, waits for the scene to hold no
 * enemies and declares the game clear. Start adds the four AudioSources every music method uses.
 * SetPlayerInstance must be called before spawning begins, or spawning triggers game over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;
using System;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
[System.Serializable]
    public class BlockSettings
    {
        public GameObject blockPrefab;
        public int initialBlockCount = 5;
        public Vector3 startPosition = new Vector3(0, 0, 0);
        /// <summary>
        /// Units per second along x; a negative value moves the row left, the direction in which
        /// ScrollGroundBlocks recycles blocks.
        /// </summary>
        public float scrollSpeed = -2f;
    }

    [System.Serializable]
    public class EnemyWave
    {
        public GameObject enemyPrefab;  // この波で出現する敵のプレハブ
        public GameObject additionalEnemyPrefab; // 特殊な敵のプレハブ（追加の敵）
        public List<BlockSettings> blockSettingsList; // 各ブロックごとの設定をリストで保持
        /// <summary>
        /// Defeat quota that ends the wave; SpawnEnemies raises it by one per spawned enemy when
        /// additionalEnemyPrefab is set, so those extra enemies count too.
        /// </summary>
        public int enemiesPerWave;      // この波で出現する敵の数
        public float additionalEnemySpawnDelay = 5f;  // 追加の敵の出現遅延

        public AudioClip bgm;             // この波専用のBGM
        public AudioMixerGroup mixerGroup; // 個別のAudioMixerGroupを指定可能
        /// <summary>
        /// Upper bound per batch; the number actually spawned per batch is also capped by
        /// spawnPositions.Length.
        /// </summary>
        public int enemiesPerBatch = 4;
        public float bgmVolume = 1.0f;
        /// <summary>
        /// Seconds between batches; no wait follows the final batch.
        /// </summary>
        public float batchInterval = 3f;// 生成の間隔
    }

    public EnemyWave[] enemyWaves; // 各ウェーブの設定
    /// <summary>
    /// One array per entry of the current wave's blockSettingsList, in the same order, so row g
    /// scrolls with blockSettingsList[g]; each array is kept in left-to-right order.
    /// </summary>
    private List<GameObject[]> groundBlocksList = new List<GameObject[]>(); // 複数のブロック群を保持

    public Vector2[] spawnPositions; // 敵の出現位置

    // 既存のフィールドに加えて、開始画像のPrefab、表示時間、BGMを追加
    public float startImageDisplayTime = 3f;  // 開始画像を表示する時間
    public GameObject startImagePrefab;  // 開始画像のプレハブ
    public AudioClip startImageBGM;      // 開始画像を表示中に流すBGM
    public AudioMixerGroup masterMixerGroup;

    public float startImageBGMVolume = 1.0f;
    private GameObject startImageInstance;  // 開始画像のインスタンス
    /// <summary>
    /// enemiesDefeated and enemiesSpawned are reset by StartNewWave; the first is raised by
    /// EnemyDefeated and the second by SpawnEnemies.
    /// </summary>
    private int enemiesDefeated = 0;
    private int currentWave = 0;
    private int enemiesSpawned = 0;
    
    private Transform playerTransform;  // プレイヤーのTransformを参照
    /// <summary>
    /// currentAudioSource and nextAudioSource swap roles after every crossfade, so either component
    /// may hold the wave music at a given time.
    /// </summary>
    private AudioSource currentAudioSource;  // 現在のBGM用のオーディオソース
    private AudioSource nextAudioSource;  // 次のステージBGM用のオーディオソース
    /// <summary>
    /// Set once by TriggerGameOver; SpawnEnemies checks it before each spawn.
    /// </summary>
    private bool isGameOver = false;  // ゲームオーバーフラグ

    public AudioClip gameOverBGM;            // ゲームオーバー時のBGM
    public float gameOverBGMVolume = 1.0f;
    private AudioSource gameOverAudioSource;  // ゲームオーバー用のオーディオソース

   public AudioClip gameClearBGM;          // ゲームクリア時のBGM
   public float gameClearBGMVolume = 1.0f;      
   private AudioSource gameClearAudioSource; // ゲームクリア用のオーディオソース

   private ItemSpawner itemSpawner; // ItemSpawnerを取得するための参照

    /// <summary>
    /// Static, so listeners need no reference to this instance; raised by StartNewWave with the
    /// zero-based index of the wave that is starting.
    /// </summary>
    public static event Action<int> OnWaveChanged;

    public int GetCurrentWaveIndex()
    {
        return currentWave;
    }

    void Start()
    {
        // AudioSourceを動的に追加し、それぞれを設定
        currentAudioSource = gameObject.AddComponent<AudioSource>();
        nextAudioSource = gameObject.AddComponent<AudioSource>();
        gameOverAudioSource = gameObject.AddComponent<AudioSource>();
        gameClearAudioSource = gameObject.AddComponent<AudioSource>();

        // 各AudioSourceにAudioMixerGroupを設定
        currentAudioSource.outputAudioMixerGroup = masterMixerGroup;
        nextAudioSource.outputAudioMixerGroup = masterMixerGroup;
        gameOverAudioSource.outputAudioMixerGroup = masterMixerGroup;
        gameClearAudioSource.outputAudioMixerGroup = masterMixerGroup;

        // 現在のステージ開始時に即座にBGMを再生するためisInitialWaveをtrueに
        itemSpawner = FindObjectOfType<ItemSpawner>();  // ItemSpawnerを取得
        // ItemSpawner is looked up first because StartNewWave passes it the wave index.
        StartNewWave(true);
    }

    // 現在のステージに応じてBGMを再生
    void PlayWaveBGM(int waveIndex)
    {
        // Stops all four sources before playing, so this also cuts off game-over or clear music
        // and any crossfade in progress.
        if (waveIndex < 0 || waveIndex >= enemyWaves.Length)
        {
            Debug.LogWarning("Wave index is out of range.");
            return;
        }

        // 再生するウェーブ情報を取得
        var wave = enemyWaves[waveIndex];

        // BGMが設定されていない場合の処理
        if (wave.bgm == null)
        {
            Debug.LogWarning("BGM clip is not set for the wave.");
            return;
        }
        
        // まず他のすべてのAudioSourceを停止
        StopAllAudioSources();

        // 現在のオーディオソースにクリップを設定して再生
        currentAudioSource.clip = wave.bgm;
        currentAudioSource.volume = wave.bgmVolume;
        currentAudioSource.loop = true;  // ループを有効に

        // ミキサーグループの設定
        if (wave.mixerGroup != null)
        {
            // A per-wave mixer group stays on currentAudioSource until some later call assigns a
            // group again.
            currentAudioSource.outputAudioMixerGroup = wave.mixerGroup;
        }
        else
        {
            currentAudioSource.outputAudioMixerGroup = masterMixerGroup; // 設定がない場合はマスターに割り当て
        }

        // BGM再生
        currentAudioSource.Play();
    }
    // 全てのオーディオソースを停止するメソッド
    void StopAllAudioSources()
    {
        currentAudioSource.Stop();
        nextAudioSource.Stop();
        gameOverAudioSource.Stop(); 
        gameClearAudioSource.Stop();
    }

    // ゲームオーバー時にBGMを再生するメソッド
    public void PlayGameOverBGM()
    {
        // ゲームオーバーのBGM再生前に他のBGMを停止
        if (!gameOverAudioSource.isPlaying)  // すでに再生中でない場合のみ
        {
            // 再生中のBGMを強制的に停止
            gameOverAudioSource.Stop();
            // The isPlaying guard keeps repeated game-over calls from restarting the clip from its
            // start.
            currentAudioSource.Stop();
            nextAudioSource.Stop();

            // ゲームオーバーBGMを再生
            if (gameOverBGM != null)
            {
                gameOverAudioSource.clip = gameOverBGM;
                gameOverAudioSource.volume = gameOverBGMVolume;
                gameOverAudioSource.loop = false;  // ループをオフにして1回再生
                gameOverAudioSource.outputAudioMixerGroup = masterMixerGroup;
                gameOverAudioSource.Play();
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        ScrollGroundBlocks();

        // 最新のウェーブの敵が倒されたかチェック
        if (currentWave < enemyWaves.Length && enemiesDefeated >= enemyWaves[currentWave].enemiesPerWave)
        {
            // すべての敵が倒されたことを確認する
            if (AreAllEnemiesDefeated())
            {
                // Both this check and EnemyDefeated advance the wave; this one also waits until no
                // object tagged Enemy remains.
                currentWave++;  // 次のウェーブに進む
                HandleWaveCompletion();
            }
        }
    }
    // すべての敵が倒されたかを確認するメソッド
    private bool AreAllEnemiesDefeated()
    {
        // シーン内にEnemyタグがついているオブジェクトがないかをチェック
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        // Scans the whole scene on each call, so extra enemies spawned with the Enemy tag also
        // hold back completion.
        return enemies.Length == 0; // 敵が0体の場合はすべて倒されたと判定
    }

    // プレイヤーのTransformを設定するメソッド
    public void SetPlayerInstance(GameObject player)
    {
        playerTransform = player.transform;
    }

    // 地面ブロックを初期化するメソッド
    void InitializeGroundBlocks(bool fadeIn = true)
    {
        // Only forgets the arrays; both callers run RemoveOldBlocks first, which destroys the
        // objects.
        groundBlocksList.Clear(); // 前のリストをクリア
        
        // すべてのウェーブが終了してGameClearを実行
        if (currentWave >= enemyWaves.Length)
        {
            // Reached when the wave index has moved past the last wave, so no rows are built.
            GameManager.instance.GameClear();
            return; // GameClear後は何も生成しない
        }
        for (int blockIndex = 0; blockIndex < enemyWaves[currentWave].blockSettingsList.Count; blockIndex++)
        {
            var blockSettings = enemyWaves[currentWave].blockSettingsList[blockIndex];
            GameObject blockPrefab = blockSettings.blockPrefab;
            
            // ブロックプレハブが設定されているか確認
            if (blockPrefab == null)
            {
                // Rows built before the missing prefab stay in the list and scroll; later rows are
                // not created.
                Debug.LogError("ブロックプレハブが設定されていません！");
                return; // プレハブが設定されていない場合は処理を終了
            }
            
           // 各ブロックの幅をそれぞれのSpriteRendererから取得
           float blockWidth = blockPrefab.GetComponent<SpriteRenderer>().bounds.size.x;
           Vector3 spawnPosition = blockSettings.startPosition; // 各ブロックの開始位置
           GameObject[] newBlocks = new GameObject[blockSettings.initialBlockCount];
           for (int i = 0; i < blockSettings.initialBlockCount; i++)
            {
                // Blocks sit side by side from startPosition, one width apart, parented to this
                // manager. Example: width 2, start x -4 and count 5 give x = -4, -2, 0, 2, 4.
                newBlocks[i] = Instantiate(blockPrefab, spawnPosition + new Vector3(i * blockWidth, 0, 0), Quaternion.identity, transform);
                if (fadeIn)
                {
                    // Invisible blocks are raised to full opacity by FadeInBlocks.
                    SetBlockAlpha(newBlocks[i], 0); // 初期状態は完全に透明
                }
            }

            groundBlocksList.Add(newBlocks); // 新しいブロック群をリストに追加
        }
        if (fadeIn)
        {
        StartCoroutine(FadeInBlocks());
        }
    }


    // 地面ブロックを管理する複数のブロック群の動きを制御するメソッド
    void ScrollGroundBlocks()
    {
        if (currentWave >= enemyWaves.Length || groundBlocksList.Count == 0)
        {
            return; // 範囲外なら何もしない
        }
        var blockSettingsList = enemyWaves[currentWave].blockSettingsList;

        // ブロック群ごとに処理を行う
        for (int groupIndex = 0; groupIndex < groundBlocksList.Count; groupIndex++)
        {
            // ブロック群のインデックスが blockSettingsList の要素数を超える場合はスキップ
            if (groupIndex >= blockSettingsList.Count)
            {
                // Rows without a matching settings entry stay still.
                continue;  // 次のブロック群へ
            }
 
            GameObject[] groundBlocks = groundBlocksList[groupIndex];
            var blockSettings = blockSettingsList[groupIndex]; // 各ブロック群ごとのスクロール速度などを取得

            // 各ブロックを移動
            foreach (var block in groundBlocks)
            {
                // With scrollSpeed -2, a block moves 2 units left per second, independent of frame
                // rate.
                block.transform.Translate(blockSettings.scrollSpeed * Time.deltaTime, 0, 0);
            }

            if (groundBlocks.Length == 0)
            {
                continue;
            }
            // ブロック群の最初のブロックが画面外に出たら再配置
             if (groundBlocks[0].transform.position.x < blockSettings.startPosition.x - groundBlocks[0].GetComponent<SpriteRenderer>().bounds.size.x)
            {
                // A block is recycled once the leftmost one is a full width left of the row's
                // start x. Example: width 2 and start x 0 move it once x falls below -2; it goes
                // one width right of the rightmost block, so the row stays gapless.
                MoveFirstBlockToEnd(groundBlocks, blockSettings);
            }
        }
    }
    // 最初のブロックを最後に移動するメソッド
    void MoveFirstBlockToEnd(GameObject[] groundBlocks, BlockSettings blockSettings)
    {
        if (groundBlocks.Length == 0)
        {
            return; // ブロックが存在しない場合は処理をスキップ
        }

        GameObject firstBlock = groundBlocks[0];
        float blockWidth = firstBlock.GetComponent<SpriteRenderer>().bounds.size.x;

        // 最後のブロックの位置を基に、次のブロックを配置
        float newX = groundBlocks[groundBlocks.Length - 1].transform.position.x + blockWidth;
        firstBlock.transform.position = new Vector3(newX, firstBlock.transform.position.y, firstBlock.transform.position.z);

        // ブロック配列を再構成
        for (int i = 0; i < groundBlocks.Length - 1; i++)
        {
            // Shifting in place changes the array held in groundBlocksList itself, so index 0 is
            // again the leftmost block on the next frame.
            groundBlocks[i] = groundBlocks[i + 1];
        }
        groundBlocks[groundBlocks.Length - 1] = firstBlock; // 最初のブロックを配列の末尾に移動
    }

    // ゲーム開始時に次のウェーブを開始するメソッド
    void StartNewWave(bool isInitialWave = false)
    {
        // すべてのウェーブが終了していたら処理を終了
        if (currentWave >= enemyWaves.Length)
        {
            // Reached only when StartNewWave runs with no waves left, such as an empty enemyWaves
            // at Start.
            Debug.Log("All waves completed!");

             // BGMを停止
            currentAudioSource.Stop();
            nextAudioSource.Stop();

            // ゲームクリア処理をGameManagerに依頼
            GameManager.instance.GameClear();

            // ゲームクリア時にアイテムを生成
            if (itemSpawner != null)
            {
                itemSpawner.OnWavesCompleted();
            }
            return;
        }

        enemiesDefeated = 0;  // 倒した敵の数をリセット
        enemiesSpawned = 0;   // 波の敵出現数をリセット
        
        // With no bgm set, the previous wave's music keeps playing unchanged.
        if (enemyWaves[currentWave].bgm != null)
        {
            if (!isInitialWave)
            {
                nextAudioSource.clip = enemyWaves[currentWave].bgm;
                // The new clip starts silent on nextAudioSource; CrossFadeBGM raises it to the
                // wave volume over 5 seconds while lowering the current source to zero.
                nextAudioSource.volume = 0;
                nextAudioSource.loop = true;
                nextAudioSource.Play();
                StartCoroutine(CrossFadeBGM(5.0f,enemyWaves[currentWave].bgmVolume)); // フェードインを実行
            }
            else
            {
                // 最初のウェーブならBGMをすぐに再生
                currentAudioSource.clip = enemyWaves[currentWave].bgm;
                // When a start image is configured, startImageBGM replaces this music, and
                // PlayWaveBGM restarts it after the image.
                currentAudioSource.volume = enemyWaves[currentWave].bgmVolume;
                currentAudioSource.loop = true;
                currentAudioSource.Play();
            }

        }

        // ウェーブの情報をItemSpawnerに渡す
        if (itemSpawner != null)
        {
            itemSpawner.SetCurrentWave(currentWave);
        }
        
        // ウェーブが変わったことを通知
        OnWaveChanged?.Invoke(currentWave);

        // 最初の波なら地面ブロックをすぐに初期化
        if (isInitialWave)
        {
            // Initial rows appear at full opacity and enemies come after the start image; later
            // waves go through TransitionToNextWave.
            RemoveOldBlocks();
            InitializeGroundBlocks(false);
            StartCoroutine(ShowStartImageAndSpawnEnemies());
        }
        else
        {
            // 地面ブロックのフェードアウト＆フェードインを開始
            StartCoroutine(TransitionToNextWave());
        }
    }
    // BGMをクロスフェードさせるコルーチン
    IEnumerator CrossFadeBGM(float duration, float targetVolume)
    {
        // Example: duration 5, current volume 1 and targetVolume 0.8; at 2.5 seconds progress is
        // 0.5, so the old source plays at 0.5 and the new one at 0.4.
        float timer = 0;
        float initialCurrentVolume = currentAudioSource.volume;
        float initialNextVolume = nextAudioSource.volume;

        while (timer < duration)
        {
            float progress = timer / duration;
            currentAudioSource.volume = Mathf.Lerp(initialCurrentVolume, 0, progress);  // 現在のボリュームを減少
            nextAudioSource.volume = Mathf.Lerp(initialNextVolume, targetVolume, progress);  // 次のボリュームを増加

            timer += Time.deltaTime;
            yield return null;
        }

        // The outgoing source stops, and the two swap roles: the playing one is current, and the
        // next wave change fades it out while the stopped one brings in the new clip.
        currentAudioSource.Stop();  // フェードアウト後、現在のBGMを停止
        // Set outright because the last loop pass ran with progress just below 1.
        nextAudioSource.volume = targetVolume;  // 最終ボリュームに設定
        AudioSource fadedOut = currentAudioSource;
        currentAudioSource = nextAudioSource;
        nextAudioSource = fadedOut;
    }

    // 開始画像を表示し、その後一定時間経過したら敵を出現させるメソッド
    IEnumerator ShowStartImageAndSpawnEnemies()
    {
        // 開始画像のPrefabが設定されている場合のみ処理を行う
        if (startImagePrefab != null)
        {
        
            // 開始画像表示中に指定のBGMを流す
            if (startImageBGM != null)
            {
                // The start clip takes over currentAudioSource and plays once, without looping.
                currentAudioSource.clip = startImageBGM;
                currentAudioSource.volume = startImageBGMVolume;
                currentAudioSource.loop = false;
                currentAudioSource.Play();
            }

            // 開始画像を表示
            startImageInstance = Instantiate(startImagePrefab);
            // Spawning starts startImageDisplayTime plus 3 seconds from here: the image time, a 1
            // second pause, then 2 seconds after the wave music begins. Without a prefab only the
            // 3 seconds remain.
            startImageInstance.SetActive(true);  // 開始画像を表示

            // startImageDisplayTimeで指定された秒数だけ待機
            yield return new WaitForSeconds(startImageDisplayTime);
    
            // 開始画像を非表示にしてインスタンスを破棄、BGMを停止
            currentAudioSource.Stop();
            startImageInstance.SetActive(false);
            Destroy(startImageInstance);
            
        }
        // 黒画面中に少しの間動きを止める
        yield return new WaitForSeconds(1.0f);
    
        // ステージのBGMを再生
        PlayWaveBGM(currentWave);

        // ステージが始まって画面が映し出された時点でちょっと止める
        yield return new WaitForSeconds(2f);
    
        // 開始画像を表示し終えた後、敵を出現させる処理を開始
        StartCoroutine(SpawnEnemies());
    }

    // フェードアウトしてから新しいブロックに切り替えるコルーチン
    IEnumerator TransitionToNextWave()
    {
        // フェードアウト
        yield return StartCoroutine(FadeOutBlocks());

        // フェードアウト後に古いブロックを削除し、新しいブロックを生成
        RemoveOldBlocks();
        // The new rows are built at alpha 0, so they stay invisible until faded in.
        InitializeGroundBlocks(true); // 新しいブロックを初期化して生成
        
        // ブロック生成後にフェードイン
        yield return StartCoroutine(FadeInBlocks());

        // 次のウェーブの準備ができたら新しい敵を出現
        yield return new WaitForSeconds(2.0f);  // 画面が切り替わった後少し止まってから開始
    
        // もう0.5秒待機して次のウェーブの敵を出現させる
        yield return new WaitForSeconds(0.5f);
    
        // Spawning starts about 4.5 seconds after the wave change (1 second fade out, 1 second
        // fade in, 2.5 seconds of pause), while the 5 second music crossfade runs alongside.
        yield return StartCoroutine(SpawnEnemies());
    }

    // フェードアウト処理（地面ブロック用）
    IEnumerator FadeOutBlocks()
    {
        float fadeDuration = 1f; // フェードアウトにかかる時間
        float timer = 0f;

        while (timer < fadeDuration)
        {
            float alpha = 1f - (timer / fadeDuration);
            SetBlocksAlpha(alpha);
            timer += Time.deltaTime;
            yield return null;
        }

        // Setting the end value after the loop guarantees exactly 0, since the last frame can stop
        // short of the full second.
        SetBlocksAlpha(0f);
    }

    // フェードイン処理（地面ブロック用）
    IEnumerator FadeInBlocks()
    {
        float fadeDuration = 1f; // フェードインにかかる時間
        float timer = 0f;

        while (timer < fadeDuration)
        {
            float alpha = timer / fadeDuration;
            SetBlocksAlpha(alpha);
            timer += Time.deltaTime;
            yield return null;
        }

        // As with the fade out, the last loop frame can leave alpha just below 1, so it is set
        // exactly here.
        SetBlocksAlpha(1f);
    }

    // すべての地面ブロックの透明度を設定
    void SetBlocksAlpha(float alpha)
    {
        foreach (var blockGroup in groundBlocksList)
        {
            foreach (var block in blockGroup)
            {
                SetBlockAlpha(block, alpha);
            }
        }
    }

    // 個々のブロックの透明度を設定
    void SetBlockAlpha(GameObject block, float alpha)
    {
        // Only alpha changes, so the sprite keeps its RGB tint; blocks without a SpriteRenderer
        // are skipped.
        SpriteRenderer spriteRenderer = block.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            Color color = spriteRenderer.color;
            color.a = alpha;
            spriteRenderer.color = color;
        }
    }

    // 旧ブロックを削除
    void RemoveOldBlocks()
    {
        foreach (var blockGroup in groundBlocksList)
        {
            foreach (var block in blockGroup)
            {
                // Destroy takes effect at the end of the frame, while the list is cleared at once
                // so scrolling and fades no longer reach these blocks.
                Destroy(block);
            }
        }

        groundBlocksList.Clear();
    }
    // ゲームオーバーを処理するメソッド
    void TriggerGameOver()
    {
        // The guard makes game over happen once, even if several spawns find no player.
        if (!isGameOver)
        {
            isGameOver = true;
            GameManager.instance.GameOver();  // ゲームオーバー処理

            // BGMを停止
            currentAudioSource.Stop();
            nextAudioSource.Stop();

            // ゲームオーバー時にBGMを再生
            PlayGameOverBGM();
         }
    }

    // 敵をバッチ単位で出現させ、一定間隔で次のバッチを生成する
    IEnumerator SpawnEnemies()
    {
        // プレイヤーのTransformがnullの場合、ゲームオーバー
        if (playerTransform == null)
        {
            // Without a player reference, no enemies spawn and the game ends.
            TriggerGameOver();
            yield break;  // プレイヤーがいない場合は処理を終了
        }

        // ウェーブに応じた敵の数と出現方法を取得
        int totalEnemiesToSpawn = enemyWaves[currentWave].enemiesPerWave;
        int enemiesPerBatch = enemyWaves[currentWave].enemiesPerBatch; // 一度に出現させる敵の数
        float batchInterval = enemyWaves[currentWave].batchInterval; // 次のバッチまでの間隔

        // ゲームがクリアした場合にも処理を停止
        while (enemiesSpawned < totalEnemiesToSpawn)
        {
            // すべてのウェーブが終了していたらゲームクリア
            if (currentWave >= enemyWaves.Length)
            {
                GameManager.instance.GameClear();
                yield break;  // すべてのウェーブが終了したら処理を終了
            }

            for (int i = 0; i < enemiesPerBatch && enemiesSpawned < totalEnemiesToSpawn; i++)
            {
                if (isGameOver)
                {
                    yield break;  // ゲームオーバーなら敵を生成しない
                }

                // Only batch slots with a matching spawn position produce an enemy, and slot i
                // always uses spawnPositions[i]. Example: 10 enemies, batches of 4 and 3 positions
                // give batches of 3, 3, 3 and 1, with three waits between them.
                if (spawnPositions.Length > 0 && i < spawnPositions.Length)
                {
                    // 定義された位置から順次敵を生成
                    Vector2 spawnPosition = spawnPositions[i];
                    GameObject enemy = Instantiate(enemyWaves[currentWave].enemyPrefab, spawnPosition, Quaternion.identity);
                    EnemyMovement enemyMovement = enemy.GetComponent<EnemyMovement>();
                    // TypeE movers are left without the player reference.
                    if (enemyMovement != null && enemyMovement.movementType != EnemyMovement.MovementType.TypeE)
                    {
                        if (playerTransform != null)
                        {
                            enemyMovement.playerTransform = playerTransform;
                        }
                        else
                        {
                            TriggerGameOver();  // ゲームオーバー処理
                            yield break;
                        }
                    }

                    // Typeaの敵が出現した場合、追加の敵もスポーン予定にする
                    if (enemyWaves[currentWave].additionalEnemyPrefab != null)
                    {
                        // 追加の敵が出現する予定であることを記録
                        Vector2 additionalSpawnPosition = new Vector2(spawnPosition.x + 1f, spawnPosition.y);
                        // Each main enemy schedules one extra enemy one unit to its right after
                        // additionalEnemySpawnDelay, and the quota rises by one. Example: a quota
                        // of 4 with the prefab set ends at 8.
                        StartCoroutine(SpawnAdditionalEnemyWithDelay(enemyWaves[currentWave].additionalEnemyPrefab, additionalSpawnPosition, enemyWaves[currentWave].additionalEnemySpawnDelay));

                        // 追加の敵も勝利条件にカウントするため、敵の数を調整
                        enemyWaves[currentWave].enemiesPerWave += 1;  // 追加の敵が出ることを考慮
                    }
                    // Enemyレイヤーを取得
                    int enemyLayer = LayerMask.NameToLayer("Enemy");
                    // Groundレイヤーを取得
                    int groundLayer = LayerMask.NameToLayer("Ground");
                    // EnemyとGroundの衝突を無効化
                    Physics2D.IgnoreLayerCollision(enemyLayer, groundLayer, true);


                    enemiesSpawned++;
                }
            }

            if (enemiesSpawned < totalEnemiesToSpawn)
            {
                yield return new WaitForSeconds(batchInterval);  // 次の敵の生成まで一定間隔待つ
            }
        }
    }

// 現在のウェーブの敵プレハブを取得するメソッド
    public GameObject GetCurrentEnemyPrefab()
    {
        if (currentWave < enemyWaves.Length)
        {
            return enemyWaves[currentWave].enemyPrefab;  // 現在のウェーブの敵プレハブを返す
        }
        else
        {
            return null;  // 範囲外なら null を返す
        }
    }

       // 現在のウェーブのブロック設定を取得するメソッド
    public BlockSettings GetCurrentBlockSettings()
    {
        // Only the first row's settings are returned; null when past the last wave or when the
        // wave has no rows.
        if (currentWave < enemyWaves.Length && enemyWaves[currentWave].blockSettingsList.Count > 0)
        {
            return enemyWaves[currentWave].blockSettingsList[0];  // 最初のブロック設定を返す
        }
        else
        {
            return null;
        }
    }

    // 波の完了後に常に次の波がない場合、クリアを即時確定する安全処理を追加
    void HandleWaveCompletion()
    {
        // 最新のウェーブが見つかるか確認
        if (currentWave < enemyWaves.Length)
        {
            // 次の波がある場合の処理を継続
            StartNewWave();
        }
        else
        {
            // 最後のウェーブで、次の波がない場合、即座にゲームクリアを確定
            if (AreAllEnemiesDefeated())
            {
                // When the final enemy's own defeat call leads here, that object is still in the
                // scene until its Destroy takes effect, so if it is tagged Enemy the waiting
                // branch below is taken.
                GameManager.instance.GameClear();
                currentAudioSource.Stop();
                nextAudioSource.Stop();
                PlayGameClearBGM();

                if (itemSpawner != null)
                {
                    itemSpawner.OnWavesCompleted(); // 最後のウェーブ完了で1度だけ実行
                }
            }
            else
            {
                // 最後のウェーブで全敵が倒されていない場合は確認して次に進む
                StartCoroutine(WaitForEnemiesToClear());
            }
        }
        
    }

    // 敵がすべて倒されるまで待つコルーチン
    IEnumerator WaitForEnemiesToClear()
    {
        // Polls every half second until no object tagged Enemy is left.
        while (!AreAllEnemiesDefeated())
        {
            yield return new WaitForSeconds(0.5f); // すべての敵が倒されるまで待機
        }
        
        GameManager.instance.GameClear();

        // ゲームクリア音楽を再生
        currentAudioSource.Stop();
        nextAudioSource.Stop();
        PlayGameClearBGM();

        if (itemSpawner != null)
        {
            itemSpawner.OnWavesCompleted(); // 最後のウェーブ完了で1度だけ実行
        }
    }

    // ゲームクリア時にBGMを再生するメソッド
    public void PlayGameClearBGM()
    {
        // ゲームクリアBGM再生前に他のBGMを停止
        currentAudioSource.Stop();
        nextAudioSource.Stop();

        if (gameClearBGM != null)
        {
            gameClearAudioSource.clip = gameClearBGM;
            gameClearAudioSource.volume = gameClearBGMVolume;
            gameClearAudioSource.loop = false;  // ループをオフにして1回再生
            gameClearAudioSource.outputAudioMixerGroup = masterMixerGroup;
            gameClearAudioSource.Play();
        }
    }
        

    // 敵が倒されたときに呼ばれるメソッド
    public void EnemyDefeated()
    {
        enemiesDefeated++;  // 倒した敵の数を増やす

        // 現在のウェーブの敵がすべて倒されたら次のウェーブに移行
        if (currentWave < enemyWaves.Length && enemiesDefeated >= enemyWaves[currentWave].enemiesPerWave)
        {
            // Called from Enemy before it is destroyed; the wave advances on the count alone, and
            // StartNewWave, reached through HandleWaveCompletion, resets the count.
            currentWave++;  // 次のウェーブに進む
            HandleWaveCompletion();  // ウェーブ完了時に処理
        }
    }

    // 画面の水平端のランダムな位置を取得する
    Vector2 GetRandomHorizontalScreenEdgePosition()
    {
        Camera cam = Camera.main;
        // Half-extents of an orthographic view around the world origin. Example: size 5 and aspect
        // 16/9 give x = ±8.89 and y between -5 and 5.
        float screenWidth = cam.orthographicSize * cam.aspect;  // カメラ画角に応じた幅を計算
        float screenHeight = cam.orthographicSize;

        Vector2[] edgePositions = new Vector2[]
        {
            new Vector2(-screenWidth, UnityEngine.Random.Range(-screenHeight, screenHeight)), // 左端
            new Vector2(screenWidth, UnityEngine.Random.Range(-screenHeight, screenHeight)),  // 右端
        };

        // The integer overload excludes its upper bound, so index 0 or 1 is picked, left or right
        // edge.
        return edgePositions[UnityEngine.Random.Range(0, edgePositions.Length)];  // ランダムに選ぶ
    }

    // 敵が画面外に出たときに呼ばれるメソッド
    public void EnemyOutOfScreen(GameObject enemy)
    {
        Vector2 respawnPosition = GetRandomHorizontalScreenEdgePosition();
        enemy.transform.position = respawnPosition;  // 画面端に再配置
    }

    // 追加の敵を遅延してスポーンさせるコルーチン
    IEnumerator SpawnAdditionalEnemyWithDelay(GameObject enemyPrefab, Vector2 spawnPosition, float delay)
    {
        yield return new WaitForSeconds(delay);  // 遅延した時間だけ待つ

        GameObject enemy = Instantiate(enemyPrefab, spawnPosition, Quaternion.identity);
        EnemyMovement enemyMovement = enemy.GetComponent<EnemyMovement>();

        if (enemyMovement != null)
        {
            // Assigned whatever the movement type, and even when no player is set.
            enemyMovement.playerTransform = playerTransform;  // プレイヤーとの連携
        }

    }

    // 画面内のランダムな位置に敵を生成するメソッド
    public void SpawnRandomEnemy()
    {
        if (currentWave >= enemyWaves.Length) return;  // 範囲外なら何もしない

        // Viewport corners (0,0), (1,0) and (0,1) mapped to world space bound a random point
        // inside the visible area.
        Vector2 spawnPosition = new Vector2(
            UnityEngine.Random.Range(Camera.main.ViewportToWorldPoint(new Vector3(0, 0)).x, Camera.main.ViewportToWorldPoint(new Vector3(1, 0)).x),
            UnityEngine.Random.Range(Camera.main.ViewportToWorldPoint(new Vector3(0, 0)).y, Camera.main.ViewportToWorldPoint(new Vector3(0, 1)).y)
        );

        // 現在のウェーブに応じて敵プレハブを取得
        GameObject enemyPrefab = enemyWaves[currentWave].enemyPrefab;

        GameObject enemy = Instantiate(enemyPrefab, spawnPosition, Quaternion.identity);
        EnemyMovement enemyMovement = enemy.GetComponent<EnemyMovement>();
        if (enemyMovement != null && playerTransform != null)
        {
            enemyMovement.playerTransform = playerTransform;
        }
    }
}
