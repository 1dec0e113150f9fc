/*
 * Spawns collectible sprites one at a time as children of this object and scrolls them left until
 * they pass the camera's left edge. SpawnItems is a timed loop that, only while no item is alive,
 * creates either a plain item from the current wave's sprite or, by chance, a special item.
 * Clearing currentItem, when an item leaves the screen or items are cleared, is what permits the
 * next spawn. GameManager starts and stops the loop, SetCurrentWave swaps the sprite and clears
 * items when a wave turns scrolling or display off, and DisplayScore turns a collected item into
 * points and destroys it.
 */
using System.Collections;
using UnityEngine;

public class ItemSpawner : MonoBehaviour
{
    public float spawnInterval = 5f; // アイテムの出現間隔
    public Vector2 itemSize = new Vector2(1f, 1f); // アイテムのサイズ
    public float scrollSpeed = 2f; // アイテムとプレハブのスクロール速度
    /// <summary>
    /// The loop checks this only between intervals, so a stop takes effect after the current wait.
    /// </summary>
    private bool spawning = true; // スポーン中かどうかのフラグ
    private Coroutine spawnCoroutine; // The running SpawnItems loop, stopped before another starts

    public Wave[] waves; // ウェーブごとの設定

    [System.Serializable]
    public class Wave
    {
        public Sprite itemSprite; // 流すオブジェクトの画像
        /// <summary>
        /// Four is only the default size; spawning picks any index from whatever length the
        /// inspector gives.
        /// </summary>
        public Vector2[] spawnPositions = new Vector2[4]; // オブジェクトの出現位置 (4箇所)
        public bool isScrollingEnabled = true; // スクロールのオン・オフ
        public bool isDisplayEnabled = true; // 表示のオン・オフ
    }

    private int currentWave = 0; // 現在のウェーブ
    /// <summary>
    /// Blocks new spawns while it refers to a live item. Unity's null check treats a destroyed
    /// object as null, so an item destroyed by DisplayScore also frees the slot.
    /// </summary>
    private GameObject currentItem; // 現在のアイテム

    public int itemOrderInLayer; // アイテムのレイヤー順

    private Sprite currentItemSprite;

    public Sprite specialItemSprite; // 特殊アイテムの画像
    /// <summary>
    /// Compared against Random.value on each spawn: 0.3 makes about 3 spawns in 10 special.
    /// </summary>
    public float specialItemChance = 0.3f; // 特殊アイテムの出現確率
    public int specialItemScore = 10000; // 特殊アイテムのスコア

    void Start()
    {
        // Only wave 0 is checked. With no waves, or with wave 0 missing its sprite or its
        // positions, nothing starts.
        if (waves.Length == 0 || waves[currentWave].itemSprite == null || waves[currentWave].spawnPositions.Length == 0)
        {
            Debug.LogError("Item sprite or spawn positions not set.");
            return;
        }

        currentItemSprite = waves[currentWave].itemSprite;
        spawnCoroutine = StartCoroutine(SpawnItems());
    }

    void Update()
    {
        // 子オブジェクトが画面外に出た場合に削除
        foreach (Transform child in transform)
        {
            // The current wave's scroll flag applies to every child, including items spawned under
            // an earlier wave.
            if (waves[currentWave].isScrollingEnabled)
            {
                child.Translate(Vector2.left * scrollSpeed * Time.deltaTime); // アイテムとプレハブをスクロールさせる
            }
            // The viewport point (0,0) maps to the world x of the camera's left edge; any child
            // left of it is destroyed.
            if (child.position.x < Camera.main.ViewportToWorldPoint(Vector2.zero).x)
            {
                Destroy(child.gameObject);
                // Destroy takes effect at the end of the frame, while the spawn slot opens right
                // away.
                currentItem = null; // アイテムが画面外に出たらスポーン可能に
            }
        }
    }

    IEnumerator SpawnItems()
    {
        while (spawning)
        {
            // A turn where nothing spawns still waits a full interval, so with 5 seconds a new
            // item appears at most every 5 seconds.
            if (currentItem == null && waves[currentWave].isDisplayEnabled)
            {
                if (Random.value < specialItemChance)
                {
                    SpawnSpecialItem();
                }
                else
                {
                    SpawnItem();
                }
            }
            yield return new WaitForSeconds(spawnInterval);
        }
    }

    void SpawnSpecialItem()
    {
        // ランダムにスポーン位置を選択
        int randomSpawnIndex = Random.Range(0, waves[currentWave].spawnPositions.Length);
        Vector2 spawnPosition = waves[currentWave].spawnPositions[randomSpawnIndex];

        // スプライトを持つ新しいGameObjectを作成
        currentItem = new GameObject("SpecialItem");
        SpriteRenderer spriteRenderer = currentItem.AddComponent<SpriteRenderer>();
        spriteRenderer.sprite = specialItemSprite;

        // 親オブジェクトのスケールも考慮するための変更
        spriteRenderer.transform.localScale = new Vector3(itemSize.x, itemSize.y, 1f);

        // レイヤー順を設定
        spriteRenderer.sortingOrder = itemOrderInLayer;

        // スプライトの位置を設定
        currentItem.transform.position = spawnPosition;

        // アイテムのレイヤーをItemに設定
        currentItem.layer = LayerMask.NameToLayer("Item");

        // コライダーを追加
        BoxCollider2D boxCollider = currentItem.AddComponent<BoxCollider2D>();
        boxCollider.isTrigger = true;

        // アイテムを親オブジェクトの子にする
        currentItem.transform.parent = transform;
    }
    void SpawnItem()
    {
        if (currentWave >= waves.Length)
        {
            Debug.LogError("Invalid wave index.");
            return;
        }

        // ランダムにスポーン位置を選択
        int randomSpawnIndex = Random.Range(0, waves[currentWave].spawnPositions.Length);
        Vector2 spawnPosition = waves[currentWave].spawnPositions[randomSpawnIndex];

        // スプライトを持つ新しいGameObjectを作成
        currentItem = new GameObject("Item");
        SpriteRenderer spriteRenderer = currentItem.AddComponent<SpriteRenderer>();
        spriteRenderer.sprite = currentItemSprite;

        // 親オブジェクトのスケールも考慮するための変更
        spriteRenderer.transform.localScale = new Vector3(itemSize.x, itemSize.y, 1f);

        // レイヤー順を設定
        spriteRenderer.sortingOrder = itemOrderInLayer;

        // スプライトの位置を設定
        currentItem.transform.position = spawnPosition;

        // アイテムのレイヤーをItemに設定
        currentItem.layer = LayerMask.NameToLayer("Item");

        // コライダーを追加
        BoxCollider2D boxCollider = currentItem.AddComponent<BoxCollider2D>();
        boxCollider.isTrigger = true;

        // アイテムを親オブジェクトの子にする
        currentItem.transform.parent = transform;
    }

    // アイテムの生成を停止するメソッドを追加
    public void StopSpawning()
    {
        // This only sets the flag: the loop ends after its current wait, and items already on
        // screen keep scrolling.
        spawning = false;
    }
    // アイテムの生成を開始するメソッドを追加
    public void StartSpawning()
    {
        spawning = true;
        // A loop still waiting out its interval, after a stop or while spawning runs, is stopped,
        // so only one loop spawns.
        if (spawnCoroutine != null)
        {
            StopCoroutine(spawnCoroutine);
        }
        spawnCoroutine = StartCoroutine(SpawnItems());
    }
    // アイテムおよびプレハブをすべて破棄するメソッドを追加
    public void ClearItems()
    {
        foreach (Transform child in transform)
        {
            // The children are removed at the end of the frame; currentItem is cleared at once, so
            // the loop may spawn on its next turn.
            Destroy(child.gameObject);
        }
        currentItem = null;
    }
    // ウェーブが全て完了したときに呼び出されるメソッドを追加
    public void OnWavesCompleted()
    {
        StopSpawning(); // アイテム生成を停止
        ClearItems(); // アイテムを消去
    }
    // ウェーブを設定するメソッド
    public void SetCurrentWave(int waveIndex)
    {
        if (waveIndex < 0 || waveIndex >= waves.Length)
        {
            Debug.LogError("Invalid wave index.");
            return;
        }
        // The new sprite only affects items spawned later; an item already on screen keeps its old
        // sprite.
        currentWave = waveIndex;

        // 各ウェーブに対応する新しい画像を設定
        currentItemSprite = waves[currentWave].itemSprite;

        // スクロールが無効になった場合、すべてのアイテムを破棄
        if (!waves[currentWave].isScrollingEnabled || !waves[currentWave].isDisplayEnabled)
        {
            ClearItems();
        }
    }
    /// <summary>
    /// Returns the points for a collected item and destroys it. A SpecialItem always scores
    /// specialItemScore, and other items are scored by ScoreDisplay. With no ScoreDisplay in the
    /// scene it returns 0 and leaves the item in place.
    /// </summary>
    public int DisplayScore(Vector3 position, GameObject item)
    {
        ScoreDisplay scoreDisplay = FindObjectOfType<ScoreDisplay>();
        if (scoreDisplay != null)
        {
            int score = 0;
            if (item.name == "SpecialItem")
            {
                score = specialItemScore;
            }
            else
            {
                score = scoreDisplay.DisplayScore(position, item);
            }

            Destroy(item);

            return score;
        }
        else
        {
            Debug.LogError("ScoreDisplay component not found in the scene.");
            return 0;
        }
    }
}
