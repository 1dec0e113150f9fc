/*
 * Moves a 2D player each frame by writing horizontal input into Rigidbody2D velocity, keeping it
 * inside the camera view, checking for ground with an overlap circle, and firing bullets on X or
 * Fire1 at a limited rate. Up-jumps and drop-through jumps share the canJump flag and a cooldown
 * coroutine, and both change gravityScale for a while before restoring the value saved in Start.
 * Touching an Enemy or EnemyBullet knocks the player back and runs TakeDamage. TakeDamage lowers
 * playerLife, pushes the new value to LifeManager and the static onLifeChange event, starts a
 * short invincibility window and starts death handling at zero. Item-layer triggers add score
 * through ItemSpawner and GameManager.
 */
using System.Collections;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float speed = 5f;
    public float jumpForce = 5f;
    public float jumpDistance = 1f;
    public float jumpGravityScale = 0.5f;
    public float downJumpGravityScale = 1f;
    /// <summary>
    /// Saved once in Start; Jump and JumpDown set other scales, and ResetGravityScale and the end
    /// of JumpDown put this value back.
    /// </summary>
    private float defaultGravityScale;

    public LayerMask groundLayer; // レイヤーで地面を指定
    public Transform groundCheck; // プレイヤーが地面にいるかを確認する位置
    public float groundCheckRadius = 0.2f; // 地面検出の半径

    private Rigidbody2D rb;
    private bool isGrounded;
    /// <summary>
    /// Stops a second drop-through from starting while JumpDown's 0.07 second window is still
    /// running.
    /// </summary>
    private bool isJumpingDown = false;

    public float jumpCooldown = 1f; // ジャンプのクールダウン時間
    /// <summary>
    /// Shared by the up-jumps in MovePlayer and CheckJumpInput and by the drop-through;
    /// JumpCooldown clears it for jumpCooldown seconds after any of them.
    /// </summary>
    private bool canJump = true; // ジャンプ可能フラグ

    // Down Jump用の力
    public float downJumpForce = 5f; // 下ジャンプの力（インスペクターで調整可能）

    // Bulletの発射設定用変数
    public GameObject bulletPrefab; // 弾のプレハブを設定
    public Transform bulletSpawnPoint; // 弾を発射する位置（プレイヤーの前方向）
    public float bulletSpeed = 10f; // 弾の速さ
    public float bulletLifetime = 2f; // 弾の寿命（秒）

    public float bulletInterval = 1f; // 弾を発射する間隔（秒）
    /// <summary>
    /// Compared with Time.time in FireBullet, so X and Fire1 presses share one rate limit.
    /// </summary>
    private float lastBulletTime; // 前回弾を発射した時間

    public int playerLife = 3; // プレイヤーのライフ初期値

    private SpriteRenderer spriteRenderer;
    private Color originalColor;
    private LifeManager lifeManager; // LifeManager のインスタンス

    private SoundEffectPlayer soundEffectPlayer;

    public delegate void OnLifeChange(int currentLife); // ライフ変更時のデリゲート
    /// <summary>
    /// The event is static, so handlers subscribe on the class and receive life changes from any
    /// PlayerController instance.
    /// </summary>
    public static event OnLifeChange onLifeChange; // ライフ変更イベント

    private KnockbackHandler knockbackHandler;

    private bool isInvincible; // Set while FlashAndInvincible runs; hits are ignored meanwhile

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        originalColor = spriteRenderer.color;
        // Read before any jump changes it, so it holds the baseline that later restorations return
        // to.
        defaultGravityScale = rb.gravityScale; // 初期値として保存

        knockbackHandler = GetComponent<KnockbackHandler>();

        // LifeManager のインスタンスを取得して初期化
        lifeManager = FindObjectOfType<LifeManager>();
        if (lifeManager != null)
        {
            lifeManager.InitializeLives(playerLife);
        }

        soundEffectPlayer = FindObjectOfType<SoundEffectPlayer>();
        if (soundEffectPlayer == null)
        {
            Debug.LogError("SoundEffectPlayer component is missing in the scene.");
        }

        // With interval 1, Time.time 0 minus -1 gives 1, which meets the >= bulletInterval test,
        // so the first shot can fire immediately.
        lastBulletTime = -bulletInterval; // 即座に発射可能にするため初期化
    }

    void Update()
    {
        // MovePlayer runs before CheckGrounded, so its jump checks use the isGrounded value from
        // the previous frame.
        MovePlayer(); // プレイヤーの移動
        LimitPlayerPosition(); // プレイヤーの位置制限
        CheckGrounded(); // 地面チェック
        CheckJumpInput(); // ジャンプ入力のチェック

        // Xキーで弾を発射
        if (Input.GetKeyDown(KeyCode.X))
        {
            // Fire1 is also checked inside MovePlayer; if both inputs arrive in one frame, the
            // second FireBullet call finds zero elapsed time and fires nothing while
            // bulletInterval is above zero.
            FireBullet();
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (!isInvincible && (collision.gameObject.CompareTag("Enemy") || collision.gameObject.CompareTag("EnemyBullet")))
        {
            // Points from the other object toward the player, so the player is pushed away from
            // the hit and the enemy gets the opposite vector.
            Vector2 knockbackDirection = (transform.position - collision.transform.position).normalized;

            knockbackHandler.ApplyKnockback(knockbackDirection);

            if (collision.gameObject.CompareTag("Enemy"))
            {
                var enemyKnockback = collision.gameObject.GetComponent<KnockbackHandler>();
                enemyKnockback?.ApplyKnockback(-knockbackDirection);
                var enemy = collision.gameObject.GetComponent<Enemy>();
                enemy?.FlashRed();
            }

            // 衝突したのが EnemyBullet ならそれを破棄
            if (collision.gameObject.CompareTag("EnemyBullet"))
            {
                Destroy(collision.gameObject);
            }

            // ダメージ処理とフラッシュ開始
            StartCoroutine(TakeDamage(true)); // コリジョンサウンドを再生
            // TakeDamage also starts FlashRed and FlashAndInvincible, so a hit runs overlapping
            // colour coroutines that each finish on originalColor.
            StartCoroutine(FlashRed());
        }
    }

    // プレイヤーの移動処理
    void MovePlayer()
    {
        // 水平および垂直入力を取得
        float moveInput = Input.GetAxis("Horizontal");
        // Horizontal input drives movement; vertical input drives jumps: positive jumps up,
        // negative drops down.
        float verticalInput = Input.GetAxis("Vertical");

        // 移動速度を設定（水平のみ）
        rb.velocity = new Vector2(moveInput * speed, rb.velocity.y);

        // 移動方向に応じてスケールを調整
        if (moveInput > 0) // 右方向に移動
        {
            // Moving right makes localScale.x negative and moving left makes it positive;
            // FireBullet and PlayerShield both read this sign to find the facing.
            transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }
        else if (moveInput < 0) // 左方向に移動
        {
            transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }

        // ジャンプ処理
        if (verticalInput > 0 && isGrounded && canJump)
        {
            // The upward speed is jumpForce times jumpDistance; with the defaults, 5 times 1 gives
            // 5 units per second.
            Jump(jumpForce * jumpDistance); // ジャンプ力と距離を調整
            StartCoroutine(JumpCooldown());
        }
        if (verticalInput < 0 && isGrounded && !isJumpingDown && canJump)
        {
            StartCoroutine(JumpDown()); // 下ジャンプをコルーチンで開始
            StartCoroutine(JumpCooldown());
        }

        // Fire1入力で弾を発射
        if (Input.GetButtonDown("Fire1"))
        {
            FireBullet();
        }
    }

    // プレイヤーの位置を制限
    void LimitPlayerPosition()
    {
        // Viewport coordinates run from 0 to 1 across the camera, so the clamps keep the player
        // between 10% and 90% of the width and between 20% and 95% of the height. The viewport z
        // is the depth from the camera, so converting back keeps the same depth.
        Vector3 viewportPosition = Camera.main.WorldToViewportPoint(transform.position);
        viewportPosition.x = Mathf.Clamp(viewportPosition.x, 0.1f, 0.9f);
        viewportPosition.y = Mathf.Clamp(viewportPosition.y, 0.2f, 0.95f);
        transform.position = Camera.main.ViewportToWorldPoint(viewportPosition);
    }

    // X入力やFire1入力に基づいて弾を発射
    void FireBullet()
    {
        // 弾の発射間隔が経過している場合のみ発射
        if (Time.time - lastBulletTime >= bulletInterval)
        {
            // Spawns half a unit below the spawn point.
            Vector3 spawnPosition = bulletSpawnPoint.position + new Vector3(0, -0.5f, 0); // 高さを調整
            GameObject bullet = Instantiate(bulletPrefab, spawnPosition, Quaternion.identity);

            // 弾の物理設定を調整
            Rigidbody2D bulletRb = bullet.GetComponent<Rigidbody2D>();
            bulletRb.isKinematic = false; // 動的に設定
            bulletRb.gravityScale = 0;   // 重力を無効化
            bulletRb.collisionDetectionMode = CollisionDetectionMode2D.Continuous;

            Collider2D bulletCollider = bullet.GetComponent<Collider2D>();
            bulletCollider.isTrigger = true; // プレイヤーや他のオブジェクトに反応させる

            // 弾の進行方向を設定
            if (bulletRb != null)
            {
                // A negative scale means the player faces right (see MovePlayer), giving direction
                // +1; a positive scale sends the bullet left.
                float direction = transform.localScale.x < 0 ? 1 : -1;
                bulletRb.velocity = new Vector2(bulletSpeed * direction, 0);
            }

            // 発射音を再生
            if (soundEffectPlayer != null)
            {
                // Sound, timed destruction and the time stamp all happen only inside the interval
                // check, so a refused shot leaves lastBulletTime unchanged.
                soundEffectPlayer.PlayShootSound();
            }

            // 指定した寿命で弾を破棄
            Destroy(bullet, bulletLifetime);

            // 最後に弾を発射した時間を更新
            lastBulletTime = Time.time;
        }
    }

    // 地面チェック（OverlapCircleはコンポーネントを持つオブジェクトのみ当たり判定）
    void CheckGrounded()
    {
        // OverlapCircle returns the first Collider2D found on groundLayer within the radius, or
        // null; the implicit conversion to bool makes any hit count as grounded.
        isGrounded =
            Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, groundLayer);
    }
    // ジャンプ入力のチェック
    void CheckJumpInput()
    {
        if (Input.GetKeyDown(KeyCode.UpArrow) && isGrounded && canJump)
        {
            Jump(jumpForce * jumpDistance);
            StartCoroutine(JumpCooldown());
        }
    }

    // ジャンプのクールダウン
    private IEnumerator JumpCooldown()
    {
        // While this is false, up-jumps and drop-throughs are refused; every accepted jump starts
        // its own cooldown.
        canJump = false; // ジャンプ不可に設定
        yield return new WaitForSeconds(jumpCooldown); // クールダウン時間待機
        canJump = true; // ジャンプ可能に設定
    }

    // ジャンプ処理
    void Jump(float force)
    {
        // Setting the vertical velocity directly, instead of adding force, makes the jump height
        // independent of any earlier fall speed.
        rb.velocity = new Vector2(rb.velocity.x, force);
        rb.gravityScale = jumpGravityScale; // 通常ジャンプ時の重力尺度
        // Each jump starts its own restore coroutine, so an earlier one can restore the default
        // scale while a later jump is still in the air.
        StartCoroutine(ResetGravityScale()); // ジャンプ後に元の値に戻す
    }

    private IEnumerator ResetGravityScale()
    {
        // A fixed 0.7 seconds, measured in scaled time.
        yield return new WaitForSeconds(0.7f); // ジャンプ時間が終了するまで待つ
        rb.gravityScale = defaultGravityScale; // 初期値に戻す
    }

    // 下ジャンプ処理（コルーチンで実行）
    IEnumerator JumpDown()
    {
        // プレイヤーのColliderを一時的にトリガー化
        Collider2D collider = GetComponent<Collider2D>();
        if (collider != null)
        {
            // A trigger collider produces no contacts, so the player falls through whatever is
            // underneath for the drop window.
            collider.isTrigger = true;
        }

        // プレイヤーと壁の当たり判定を無効
        int playerLayer = gameObject.layer;
        int groundLayerNumber = LayerMask.NameToLayer("Ground");
        // IgnoreLayerCollision is a global setting for the whole layer pair, so every object on
        // the player's layer passes through Ground until it is switched back.
        Physics2D.IgnoreLayerCollision(playerLayer, groundLayerNumber, true);

        // 下ジャンプモード
        isJumpingDown = true;
        rb.gravityScale = downJumpGravityScale;
        // Starts the drop with a downward speed of downJumpForce, with the defaults 5 units per
        // second.
        rb.velocity = new Vector2(rb.velocity.x, -downJumpForce);

        // 一定時間下ジャンプを維持
        yield return new WaitForSeconds(0.07f);

        // 壁との当たり判定を再び有効
        Physics2D.IgnoreLayerCollision(playerLayer, groundLayerNumber, false);

        // プレイヤーのColliderを元に戻す
        if (collider != null)
        {
            collider.isTrigger = false;
        }

        // 通常モードに戻す
        rb.gravityScale = defaultGravityScale;
        // Cleared last, so a new drop cannot begin before collisions, trigger state and gravity
        // are all restored.
        isJumpingDown = false;
    }

    // プレイヤーの被ダメージ処理（ライフを減らす）
    public IEnumerator TakeDamage(bool playCollisionSound = true)
    {
        // Hits are ignored while invincible and once lives reach zero, so death handling runs only
        // once.
        if (playerLife <= 0 || isInvincible) yield break;

        // Each accepted hit removes exactly one life; from 3, three hits reach 0.
        playerLife--; // ライフを減らす

        // LifeManager を使ってライフ表示を更新
        if (lifeManager != null)
        {
            // The display and the event both receive the already decremented value.
            lifeManager.UpdateLives(playerLife);
        }

        // イベント通知
        if (onLifeChange != null)
        {
            onLifeChange(playerLife);
        }

        StartCoroutine(FlashRed()); // 赤くするコルーチンを開始
        // FlashAndInvincible sets isInvincible on its first step, so further hits are refused for
        // about 0.6 seconds.
        StartCoroutine(FlashAndInvincible()); // 点滅と無敵コルーチンを開始

        // Collision時のみ、コリジョンサウンドを再生
        if (playCollisionSound && soundEffectPlayer != null)
        {
            // Callers pass false to take damage silently; the collision path passes true.
            soundEffectPlayer.PlayCollisionSound();
        }

        if (playerLife <= 0)
        {
            // The guard at the top stops later calls once life is 0, so this is reached once per
            // player.
            HandlePlayerDeath(); // プレイヤーの死亡処理を呼び出し
        }
    }

    /// <summary>
    /// Ignoring hits gives about 0.6 seconds of invulnerability (3 cycles of 0.1 red and 0.1
    /// normal); the collider stays on, so the player keeps standing on the ground.
    /// </summary>
    private IEnumerator FlashAndInvincible()
    {
        // 無敵処理
        isInvincible = true;

        // 点滅処理
        for (int i = 0; i < 3; i++)
        {
            spriteRenderer.color = Color.red; // 赤
            yield return new WaitForSeconds(0.1f);
            spriteRenderer.color = originalColor; // 元の色
            yield return new WaitForSeconds(0.1f);
        }

        // 無敵終了
        isInvincible = false;
    }

    /// <summary>
    /// With a sound player, the collider is switched off and GameManager is told only after
    /// destructionSound's length has passed; without one, it is told and the object destroyed at
    /// once.
    /// </summary>
    public void HandlePlayerDeath()
    {
        if (soundEffectPlayer != null)
        {
            soundEffectPlayer.PlayDestructionSound(); // 破壊サウンドを再生
            // With no collider, no further collisions or item triggers reach this object while the
            // sound plays.
            DisableCollisions(); // 衝突判定を無効化

            // 破壊サウンドの長さだけ待機
            StartCoroutine(DestroyAfterSound(soundEffectPlayer.destructionSound.length));
        }
        else
        {
            // 即時破壊
            GameManager.instance.PlayerDied();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so a pause with timeScale 0 also holds the death
    /// notification.
    /// </summary>
    private IEnumerator DestroyAfterSound(float delay)
    {
        yield return new WaitForSeconds(delay); // 破壊サウンド終了まで待機
        GameManager.instance.PlayerDied(); // プレイヤー死亡を通知
        Destroy(gameObject); // プレイヤーを破壊
    }

    private void DisableCollisions()
    {
        // Looks up the collider on each call; a missing collider is simply skipped.
        Collider2D collider = GetComponent<Collider2D>();
        if (collider != null)
        {
            collider.enabled = false;
        }
    }

    /// <summary>
    /// Shows red for 0.1 seconds, then restores the colour saved in Start rather than whatever
    /// colour was on screen before.
    /// </summary>
    private IEnumerator FlashRed()
    {
        spriteRenderer.color = Color.red;
        yield return new WaitForSeconds(0.1f); // わずかな光り時間
        spriteRenderer.color = originalColor; // 元の色に戻す
    }


    /// <summary>
    /// The Item layer is resolved by name on every trigger; collection depends on that layer name
    /// existing.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        // Itemレイヤーに当たった場合の処理
        if (other.gameObject.layer == LayerMask.NameToLayer("Item"))
        {
            Debug.Log("Item collected!");

            // ItemSpawnerインスタンスを取得する
            ItemSpawner itemSpawner = FindObjectOfType<ItemSpawner>();
            // ItemSpawner returns the score it shows for this item, and that value is passed to
            // GameManager.
            if (itemSpawner != null)
            {
                // アイテムの位置とアイテムGameObjectを渡してスコア表示を行い、スコアを取得する
                int displayedScore = itemSpawner.DisplayScore(other.transform.position, other.gameObject);

                // 表示されたスコアを加算
                GameManager.instance.AddScore(displayedScore);
            }
            else
            {
                Debug.LogError("ItemSpawner component not found in the scene.");
            }

            // アイテム取得音を鳴らす
            if (soundEffectPlayer != null)
            {
                soundEffectPlayer.PlayItemGetSound();
            }
        }
    }

    /// <summary>
    /// Raises playerLife by amount with no upper limit in this method, then informs LifeManager and
    /// the event the same way TakeDamage does.
    /// </summary>
    public void IncreaseLife(int amount)
    {
        playerLife += amount;

        // LifeManager を使ってライフ表示を更新
        if (lifeManager != null)
        {
            lifeManager.UpdateLives(playerLife);
        }

        // イベント通知
        if (onLifeChange != null)
        {
            onLifeChange(playerLife);
        }
    }
}
