/*
 * Tracks one enemy's hit points and reacts to each hit with a red flash, a short movement stop
 * through EnemyMovement, knockback through KnockbackHandler, a sound and 10 points of score.
 * Falling to half the starting hit points shows a message and starts a delayed coroutine that
 * spawns extra enemies at the magic circle EnemyMovement creates; falling to a fifth shows a
 * second message. At zero the collider is turned off and EnemyManager is told of the defeat. The
 * object is then destroyed, after the destruction sound when one is set. Start must run before
 * TakeDamage, since it caches the components and the starting hit points the thresholds use.
 */
using System.Collections;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public int hitPoints = 2; // 敵の耐久力
    public float kickbackForce = 5f; // プレイヤーのキックバックの強さ
    public float kickbackDuration = 0.2f; // キックバックの持続時間
    public int typeEMAXHitPoint = 10; // タイプEの最大HP

    private SpriteRenderer spriteRenderer;
    private Color originalColor;

    Rigidbody2D rb; // Rigidbody2Dのインスタンス
    private EnemyManager enemyManager; // EnemyManager のインスタンス
    private KnockbackHandler knockbackHandler;
    private SoundEffectPlayer soundEffectPlayer;
    private EnemyMovement enemyMovement; // EnemyMovementのインスタンス
    private int initialHitPoints; // 初期HPを保存する変数
    private bool hasDisplayedHalfLifeMessage = false; // 半分以下のメッセージを表示したかどうかを追跡するフラグ
    private bool hasDisplayedLowLifeMessage = false; // 20%以下のメッセージを表示したかどうかを追跡するフラグ

    public GameObject additionalEnemyPrefab; // Typeaのインスペクターにセット
    private bool hasSpawnedAdditionalEnemies = false; // 追加敵をスポーンしたかどうかを追跡するフラグ

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        originalColor = spriteRenderer.color;
        knockbackHandler = GetComponent<KnockbackHandler>();
        enemyManager = FindObjectOfType<EnemyManager>();
        soundEffectPlayer = GetComponent<SoundEffectPlayer>(); // SoundEffectPlayer コンポーネントを取得
        enemyMovement = GetComponent<EnemyMovement>(); // EnemyMovementコンポーネントを取得
        initialHitPoints = hitPoints; // 初期HPを保存（変更不可）

        // サウンドの検出確認
        if (soundEffectPlayer == null)
        {
            Debug.LogError("SoundEffectPlayer component is missing on " + gameObject.name);
        }
    }

    public void TakeDamage(Vector2 hitDirection)
    {
        // Each call removes exactly one point. With 10 starting points the half threshold fires at
        // 5 and the low one at 2. With 2, the first hit leaves 1 (1 <= 1.0), and the second leaves
        // 0, which passes the low check and the death check in the same call.
        hitPoints--;
        StartCoroutine(FlashRedRoutine());  // 赤く光る演出

        // 被弾時の硬直処理（敵のみに適用）
        if (enemyMovement != null)
        {
            StartCoroutine(TemporaryStopMovement());
        }

        // プレイヤーのノックバック方向に応じて敵にキックバックを適用
        knockbackHandler.ApplyKnockback(-hitDirection);

        // 衝突サウンドの再生
        if (soundEffectPlayer != null)
        {
            soundEffectPlayer.PlayCollisionSound();
        }

        // ダメージを受けたらスコアに10点追加
        GameManager.instance.AddScore(10);

        
        // initialHitPointsを基に半分以下のしきい値を計算
        if (hitPoints <= initialHitPoints * 0.5 && !hasDisplayedHalfLifeMessage && !hasSpawnedAdditionalEnemies)
        {
            if (enemyMovement != null)
            {
                enemyMovement.DisplayHalfLifeMessage();
            }
            hasDisplayedHalfLifeMessage = true;
            // Both flags are set before the coroutine starts, so later hits below half never start
            // a second spawn run.
            hasSpawnedAdditionalEnemies = true; // フラグをセット

            // 追加の敵をスポーンする処理を開始
            StartCoroutine(SpawnAdditionalEnemies());
        }

        if (hitPoints <= initialHitPoints * 0.2 && !hasDisplayedLowLifeMessage)
        {
            if (enemyMovement != null)
            {
                enemyMovement.DisplayLowLifeMessage(); // 低HPメッセージを表示
                // This flag is set only inside the null check, so without EnemyMovement the check
                // simply repeats on later hits.
                hasDisplayedLowLifeMessage = true;
            }
        }

        if (hitPoints <= 0)
        {
            if (GameManager.instance != null)
            {
                GameManager.instance.EnemyDestroyed(transform.position);
            }

            // コライダーを無効化
            var collider = GetComponent<Collider2D>();
            // With the collider off, the dying enemy gets no further collisions while it waits out
            // its destruction sound.
            if (collider != null)
                collider.enabled = false;

            // Both branches report the defeat and add 50 points at once; only the Destroy call
            // waits, for the clip length in seconds.
            if (soundEffectPlayer != null && soundEffectPlayer.destructionSound != null)
            {
                // 破壊音を再生
                soundEffectPlayer.PlayDestructionSound();

                // 破壊音の長さに基づいて破壊を遅延
                StartCoroutine(DestroyAfterSound(soundEffectPlayer.destructionSound.length));
            }
            else
            {
                // 破壊音がなければすぐに破壊
                if (enemyManager != null)
                {
                    enemyManager.EnemyDefeated();
                }
                GameManager.instance.AddScore(50);
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Waits 5 seconds, then polls each second until EnemyMovement holds a magic circle, and reads
    /// its position once. It then spawns two rounds of six prefab copies there, 20 seconds apart,
    /// twelve in all, each destroyed 30 seconds after it appears.
    /// </summary>
    private IEnumerator SpawnAdditionalEnemies()
    {
        // 初回のスポーン前に5秒待機
        yield return new WaitForSeconds(5f);

        // MagicCircleが生成されるまで待機
        while (enemyMovement.currentMagicCircleInstance == null)
        {
            yield return new WaitForSeconds(1f);  // 生成されるまで1秒ごとにチェック
        }

        // MagicCircleの位置を取得
        Vector2 magicCirclePosition = enemyMovement.currentMagicCircleInstance.transform.position;

        // 追加の敵を20秒ごとに6体スポーンする（2回）
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                if (additionalEnemyPrefab != null)
                {
                    GameObject newEnemy = Instantiate(additionalEnemyPrefab, magicCirclePosition, Quaternion.identity);
                    Destroy(newEnemy, 30f);  // 30秒後に追加敵を削除
                }
                else
                {
                    Debug.LogWarning("Additional Enemy Prefab is not assigned.");
                }
            }
            yield return new WaitForSeconds(20f);  // 20秒ごとに6体スポーン
        }
    }

    /// <summary>
    /// Each hit starts its own copy, so with hits closer together than kickbackDuration movement
    /// resumes kickbackDuration after the earliest of them.
    /// </summary>
    private IEnumerator TemporaryStopMovement()
    {
        if (enemyMovement != null)
        {
            enemyMovement.StopMovement();
            yield return new WaitForSeconds(kickbackDuration);
            enemyMovement.ResumeMovement();
        }
    }

    private IEnumerator ResumeMovementAfterKnockback()
    {
        yield return new WaitForSeconds(kickbackDuration);
        if (enemyMovement != null)
        {
            enemyMovement.ResumeMovement();
        }
    }

    /// <summary>
    /// The defeat and score are reported before the wait, while the object is still in the scene.
    /// </summary>
    private IEnumerator DestroyAfterSound(float delay)
    {
        if (enemyManager != null)
        {
            enemyManager.EnemyDefeated();
        }
        GameManager.instance.AddScore(50);

        // SE終了後に破壊
        yield return new WaitForSeconds(delay);
        Destroy(gameObject);
    }


    public void FlashRed()
    {
        StartCoroutine(FlashRedRoutine());
    }

    /// <summary>
    /// Restores the color captured in Start, not the color at the moment of the hit.
    /// </summary>
    IEnumerator FlashRedRoutine()
    {
        spriteRenderer.color = Color.red;
        yield return new WaitForSeconds(0.1f); // 赤色を表示する時間
        spriteRenderer.color = originalColor;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Contact pushes the two apart along the line between their centres and flashes the enemy,
        // but costs no hit points here; the player object must carry a KnockbackHandler.
        if (collision.gameObject.CompareTag("Player"))
        {
            Vector2 direction = (transform.position - collision.transform.position).normalized;
            knockbackHandler.ApplyKnockback(direction);
            collision.gameObject.GetComponent<KnockbackHandler>().ApplyKnockback(-direction);
            FlashRed();
        }
    }
}
