/*
 * Moves a 2D enemy through its Rigidbody2D in one of several patterns picked by movementType.
 * Start caches components, finds the object tagged "Player" and starts two endless polls: one sets
 * the facing every checkInterval seconds, the other tries a vertical jump every second. Start also
 * starts the TypeC, TypeI and TypeK sequences. Update does the ground check, walks toward the
 * player and starts jumps unless the enemy is shooting. FixedUpdate then dispatches the per-type
 * step, and several types switch collisions between whole layers (Enemy against Ground, Player or
 * Bullet), which affects every object on those layers.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class EnemyMovement : MonoBehaviour
{
    /// <summary>
    /// Horizontal speed in units per second, and in the sine-based types also the angular rate that
    /// multiplies Time.time; TypeC dashes at 15 times it and TypeG at 10 times it.
    /// </summary>
    public float speed = 5f;            // 移動速度
    public float jumpForce = 10f;       // ジャンプの力
    /// <summary>
    /// A jump is considered only when the vertical gap to the player is strictly greater than this.
    /// </summary>
    public float jumpDistanceThreshold = 1f; // ジャンプするために必要なYの差
    /// <summary>
    /// A jump is considered only when the horizontal gap is strictly less than this.
    /// </summary>
    public float nearPlayerThreshold = 5f;   // プレイヤーとの距離がこの値以下なら接近状態とみなす
    /// <summary>
    /// Period in seconds of the CheckPlayerPosition loop and of the re-arm timer in FixedUpdate.
    /// </summary>
    public float checkInterval = 5f;         // プレイヤーの位置確認頻度（秒）
    public float groundCheckRadius = 0.2f;   // 地面判定の半径

    /// <summary>
    /// Cleared for 3 seconds after each landing by JumpCooldown.
    /// </summary>
    private bool canJump = true;             // ジャンプ可能かどうか
    private Rigidbody2D rb;                  // Enemyの物理エンジン
    private SpriteRenderer spriteRenderer;   // Enemyのスプライトレンダラー
    /// <summary>
    /// Rewritten by the OverlapCircle test in each Update; JumpVertically forces it to false so it
    /// can wait for the next real landing.
    /// </summary>
    private bool isGrounded;                 // 地面にいるかどうかの判定
    /// <summary>
    /// Must be assigned: Update reads its position each frame for the ground test.
    /// </summary>
    public Transform groundCheck;            // 地面判定用のオブジェクト
    public LayerMask groundLayer;            // 地面のレイヤー
    /// <summary>
    /// Replaced in Start by this object's own Collider2D; JumpVertically makes it a trigger for a
    /// short time.
    /// </summary>
    public Collider2D enemyCollider;         // Enemyのコライダー
    /// <summary>
    /// Replaced in Start by the tag lookup and null when no Player-tagged object exists; most moves
    /// check it before use.
    /// </summary>
    public Transform playerTransform;        // プレイヤーのTransform

    /// <summary>
    /// When absent, Update never waits for shooting, and TypeI, TypeK and TypeO skip their
    /// bullet-pattern sequences.
    /// </summary>
    private EnemyShooting enemyShooting = null;
    private EnemyManager enemyManager;      // Enemyマネージャーの参照

    public enum MovementType
    {
        TypeA, // ジャンプしてプレイヤーに近づく
        TypeB, // 上下に動きながらプレイヤーに進む
        TypeC, // プレイヤーに最短経路で突撃して帰る
        TypeD, // プレイヤーの高さにあわせて横に動く
        TypeE, // 立ち止まって発射する(突撃してくる)
        TypeF, // ランダムに動く(固定位置)
        TypeG, // 待機してプレイヤーに高速突撃(2本線、シューティングあり、突然出現)
        TypeH, // 突撃(怯んで向きが変わる)
        TypeI, // ファンネルで攻撃する(発射してゆっくり戻ってくる)
        TypeJ, // ゆっくり正面の地上に近づいて速くなる(上から降ってくる)
        TypeK, // 魔法陣に合わせて発射する(上部で待機)
        TypeO  // ファンネル発射から突撃(上部で待機)
    }

    public MovementType movementType;        // Enemyの動き方を選択

    private bool isJumping = false;          // ジャンプ中かどうか
    /// <summary>
    /// Seconds the collider stays a trigger after an upward impulse; lowerJumpIgnoreTime is the
    /// same for a downward one.
    /// </summary>
    public float upperJumpIgnoreTime = 0.3f;
    public float lowerJumpIgnoreTime = 0.5f;
    /// <summary>
    /// Applied to the Enemy/Ground layer pair once in Start and again at the end of every Update.
    /// </summary>
    public bool ignoreBlockCollision = true;

    private SeparationBehavior separationBehavior;
    private SoundEffectPlayer soundEffectPlayer;

    /// <summary>
    /// TypeK is placed here in Start and again in FixedUpdate if its run has not begun.
    /// </summary>
    public Vector3 TypeKspawnPosition;

    private bool isTypeKMovementRunning = false;
    private bool isTypeOMovementRunning = false;
    public Sprite lowHpSprite;  // 低HP時のスプライト
    private bool isLowHpSpriteChanged = false;
    private bool isTypeCCoroutineRunning = false;

    private Animator animator;
    public RuntimeAnimatorController defaultAnimatorController;  // 通常のアニメーション
    public RuntimeAnimatorController typeCAnimatorController;     // TypeCのアニメーション

    public float verticalMovementRange = 1f; // 上下の動き幅
    /// <summary>
    /// Drawn from 0 to 2π in Start only for TypeB; the other sine-based types read it as 0.
    /// </summary>
    private float initialPhase;
    /// <summary>
    /// Either 1 or -1, set by CheckPlayerPosition and used as the sign of the horizontal speed in
    /// TypeB and TypeD.
    /// </summary>
    private float horizontalDirection = 1f; // 初期方向
    // クラスフィールドとして定義
    private float nextCheckTime;


    /// <summary>
    /// TypeI is placed here in Start before it fades in.
    /// </summary>
    public Vector3 TypeIspawnPosition;

    private bool isTypeIMovementRunning = false;

    public bool IsMoving { get; private set; } // プロパティ：現在動いているかどうか
    public bool IsStopped { get; private set; }

    /// <summary>
    /// The first TypeF step sets this and the start time, which begins the 5 second hold.
    /// </summary>
    private bool typeFMovementStarted = false;
    private float typeFMovementStartTime = 0f;

    public Sprite originalSprite;        // 元のスプライト
    public Sprite acceleratedSprite;     // 加速時のスプライト
    /// <summary>
    /// True while TypeGAcceleratedMovement runs; it stops MoveTowardsPlayer from overwriting the
    /// dash velocity.
    /// </summary>
    private bool isTypeGAccelerated = false; // 現在加速中かどうか
    /// <summary>
    /// Starts at 0, so the first TypeG step begins a charge at once.
    /// </summary>
    private float nextActionTime;        // 次の加速動作の予定時刻

    /// <summary>
    /// Points to the same instance as currentMagicCircle after each spawn.
    /// </summary>
    public GameObject currentMagicCircleInstance;
    public GameObject magicCirclePrefab; // 魔法陣Prefab
    /// <summary>
    /// Set before the first yield of HandleMagicCircleSpawn, so the TypeK hover loop, which checks
    /// it every frame, runs one spawn cycle at a time.
    /// </summary>
    private bool isSpawningMagicCircle; // コルーチン重複防止

    public GameObject messagePrefab; // メッセージのPrefab
    /// <summary>
    /// Each of the three message flags makes its message appear at most once per enemy.
    /// </summary>
    private bool hasMessageDisplayed = false; // メッセージが表示済みかどうかを管理
    public GameObject halfLifeMessagePrefab; // 半分HP時のメッセージ
    private bool hasHalfLifeMessageDisplayed = false; // ハーフHPのメッセージ表示済みフラグ

    public GameObject lowLifeMessagePrefab;
    private bool hasLowLifeMessageDisplayed = false; // 10%HPのメッセージ表示済みフラグ

    private GameObject activeMessageObject = null;

    /// <summary>
    /// Only the newest circle is tracked; SpawnMagicCircle destroys it before making the next one.
    /// </summary>
    private GameObject currentMagicCircle; // 現在の魔法陣インスタンス

    /// <summary>
    /// TypeO is moved here at the start of its coroutine, which FixedUpdate starts on its first
    /// step.
    /// </summary>
    public Vector3 TypeOspawnPosition;


    /// <summary>
    /// StartCoroutine runs each routine up to its first yield right away. So CheckAndJump makes its
    /// first check while isGrounded still has its default false value and does not jump on that
    /// check, and the TypeC, TypeI and TypeK flags are already set when the first FixedUpdate runs.
    /// </summary>
    void Start()
{
    rb = GetComponent<Rigidbody2D>();
    spriteRenderer = GetComponent<SpriteRenderer>();
    enemyCollider = GetComponent<Collider2D>();
    // The null-conditional keeps playerTransform null rather than throwing when no object carries
    // the tag.
    playerTransform = GameObject.FindGameObjectWithTag("Player")?.transform;
    enemyManager = FindObjectOfType<EnemyManager>();
    separationBehavior = GetComponent<SeparationBehavior>();
    enemyShooting = GetComponent<EnemyShooting>();
    animator = GetComponent<Animator>();
    soundEffectPlayer = GetComponent<SoundEffectPlayer>();

    StartCoroutine(CheckPlayerPosition());
    StartCoroutine(CheckAndJump());

    // 地面判定を初期化
        isGrounded = true;
        isJumping = false;

        // 無視設定を初回に適用
        UpdateLayerCollision();

        // TypeCの場合だけ一定周期で動作
        if (movementType == MovementType.TypeC)
    {
        // ExecuteTypeCMovement sets isTypeCCoroutineRunning before its first wait, so FixedUpdate
        // starts no second TypeC cycle.
        StartCoroutine(ExecuteTypeCMovement());
    }

    // TypeBの場合のみフェーズをランダムで設定
    if (movementType == MovementType.TypeB)
    {
        // A random phase makes TypeB enemies spawned at the same moment bob out of step.
        initialPhase = Random.Range(0f, Mathf.PI * 2);
    }

    // インスタンス化後、次回の予約時刻をセットしておく
    nextCheckTime = Time.time + checkInterval;

    spriteRenderer = GetComponent<SpriteRenderer>();

    // TypeI raises its running flag here, so the FixedUpdate branch that would place it and start
    // its move a second time is skipped.
    if (movementType == MovementType.TypeI)
    {
        // スポーン位置に強制移動
        transform.position = TypeIspawnPosition;

        if (!isTypeIMovementRunning)
        {
            isTypeIMovementRunning = true; // 最初だけtrue
            StartCoroutine(FadeInAndMove());
        }
    }

    if (movementType == MovementType.TypeK)
    {
        // スポーン位置に強制移動
        transform.position = TypeKspawnPosition;

        if (!isTypeKMovementRunning)
        {
            isTypeKMovementRunning = true;
            StartCoroutine(FadeInAndMoveK());
        }
    }
}



    /// <summary>
    /// The local IsOutOfScreen declared here hides the class method of the same name, so Update
    /// uses this version, which reads Camera.main with no null check.
    /// </summary>
    void Update()
    {

        // Viewport coordinates run from 0 to 1 across the camera view, so any value outside that
        // range on either axis counts as off screen.
        bool IsOutOfScreen()
    {
        Vector3 screenPos = Camera.main.WorldToViewportPoint(transform.position);
        return screenPos.x < 0 || screenPos.x > 1 || screenPos.y < 0 || screenPos.y > 1;
    }
        // EnemyがSceneViewから外れているか確認
    if (IsOutOfScreen())
{
    // EnemyManagerに通知
    EnemyManager enemyManager = FindObjectOfType<EnemyManager>();
    // While the enemy stays off screen, the manager is looked up and told again on every frame.
    if (enemyManager != null)
    {
        enemyManager.EnemyOutOfScreen(gameObject); // 現在のGameObjectを通知
    }
    // 停止状態の場合は移動処理をスキップ
    if (IsStopped)
    {
        // The early return here happens only while the enemy is both off screen and stopped; it
        // then also skips the ground test, the walk and the collision update for that frame.
        rb.velocity = Vector2.zero; // 停止状態を維持
        return;
    }
}
        

// The enemy counts as grounded when any collider on groundLayer overlaps a circle of
// groundCheckRadius around groundCheck.
isGrounded = Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, groundLayer);

// ジャンプ中やシューティング中でなければプレイヤーに近づく移動を継続
if (enemyShooting == null || !enemyShooting.IsShooting)
{
    // TypeE is left out here because it steers only through ExecuteTypeEMovement.
    if (isGrounded && !isJumping && movementType != MovementType.TypeE)
    {
        MoveTowardsPlayer();

        if (IsPlayerNearAndDifferentY() && canJump)
        {
            // The jump goes up (+1) when the player is higher, and otherwise down (-1), even when
            // the heights are equal.
            StartCoroutine(JumpVertically(playerTransform.position.y > transform.position.y ? 1f : -1f));
        }
    }
}

        // コリジョン設定を適用
        UpdateLayerCollision();
    }

    /// <summary>
    /// Returns false when there is no main camera, so a missing camera never counts as leaving the
    /// screen.
    /// </summary>
    bool IsOutOfScreen()
    {
        Camera mainCamera = Camera.main;

        if (mainCamera == null)
        {
            Debug.LogWarning("Main Camera not found.");
            return false; // カメラがない場合は画面外扱いしない
        }

        Vector3 screenPos = mainCamera.WorldToViewportPoint(transform.position);
        return screenPos.x < 0 || screenPos.x > 1 || screenPos.y < 0 || screenPos.y > 1;
    }

    /// <summary>
    /// TypeE is excluded, and so is TypeG during a dash, so the dash velocity is not replaced by
    /// the walk.
    /// </summary>
    void MoveTowardsPlayer()
{
    if (playerTransform != null && movementType != MovementType.TypeE && !isTypeGAccelerated)
    {
        Vector2 direction = (playerTransform.position - transform.position).normalized;
        // Only the sign of the direction is used, so the speed is the same at any distance;
        // Mathf.Sign returns 1 for 0, so a player straight above sends the enemy right. The
        // vertical velocity is kept so gravity keeps acting.
        rb.velocity = new Vector2(Mathf.Sign(direction.x) * speed, rb.velocity.y);

        // flipX is set true when the player is to the right.
        spriteRenderer.flipX = direction.x > 0;
    }
}

    private void OnCollisionEnter2D(Collision2D collision)
{
    if (collision.collider.CompareTag("Player"))
    {
    }
        else if (collision.collider.CompareTag("Ground"))
        {
        }
    }

    /// <summary>
    /// isJumping is set before the first yield, so Update, CheckAndJump and the TypeA and TypeJ
    /// steps see it at once and start no second jump.
    /// </summary>
    IEnumerator JumpVertically(float jumpDirection)
{
    // ジャンプを開始
    isJumping = true; // ジャンプ中
    // The enemy stands still for a 0.5 second wind-up.
    rb.velocity = Vector2.zero; // 現在の速度をリセット

    yield return new WaitForSeconds(0.5f); // ジャンプ前の準備時間
    // As a trigger the collider passes through platforms, so it can rise through one above or drop
    // through the one below.
    enemyCollider.isTrigger = true;

    // An impulse changes velocity by force divided by mass: with jumpForce 10 and a mass of 1 the
    // enemy gets 10 units per second up, or down when jumpDirection is -1.
    rb.AddForce(new Vector2(0, jumpForce * jumpDirection), ForceMode2D.Impulse);

    // ジャンプ方向に応じた無視時間を設定
    yield return new WaitForSeconds(jumpDirection > 0 ? upperJumpIgnoreTime : lowerJumpIgnoreTime);
    enemyCollider.isTrigger = false;
    // Clearing the flag makes the loop below wait until Update's OverlapCircle next finds ground.
    isGrounded = false; // 再び地面にいない状態に設定

    // 地面に着地するまで待つ
    while (!isGrounded)
        {
            // ジャンプション終了後もX方向の移動を防ぐ
            rb.velocity = new Vector2(0, rb.velocity.y); // 水平方向の速度をゼロに
            yield return null;
        }

        // 地面に着地したらジャンプ状態を終了
        isJumping = false; // ジャンプ終了
        // The 3 second cooldown counts from the landing, not from the start of the jump.
        StartCoroutine(JumpCooldown()); // クールダウン開始
    }

    /// <summary>
    /// Example with nearPlayerThreshold 5 and jumpDistanceThreshold 1: a player 3 to the side and 2
    /// above returns true; 6 to the side, or only 0.8 above, returns false.
    /// </summary>
    bool IsPlayerNearAndDifferentY()
    {
        if (playerTransform == null)
            return false; // プレイヤートランスフォームが未設定の場合は判定しない

        float playerDistanceX = Mathf.Abs(playerTransform.position.x - transform.position.x); // X軸での距離
        float playerDistanceY = Mathf.Abs(playerTransform.position.y - transform.position.y); // Y軸での距離

        // nearPlayerThreshold 以内かつ jumpDistanceThreshold 以上離れている場合にtrueを返す
        return playerDistanceX < nearPlayerThreshold && playerDistanceY > jumpDistanceThreshold;
    }

    // 敵の停止
    public void StopMovement()
    {
        // Disabling the component stops Update and FixedUpdate, but Unity keeps running coroutines
        // already started on it, such as the polls and any TypeC, TypeG or TypeK sequence.
        rb.velocity = Vector2.zero; // 移動を停止
        enabled = false; // このスクリプトを無効化
    }

    // 敵の移動を再開
    public void ResumeMovement()
    {
        // No velocity is restored here; the next FixedUpdate or Update sets it again.
        enabled = true; // このスクリプトを再び有効化
    }

    IEnumerator JumpCooldown()
    {
        canJump = false; // ジャンプを禁止
        yield return new WaitForSeconds(3f); // クールダウン（3秒間）
        canJump = true; // ジャンプを許可
    }

    /// <summary>
    /// Layers are looked up by name, and the local groundLayer is that layer index, not the
    /// groundLayer mask field. The setting is global to the physics engine, not to this enemy.
    /// </summary>
    void UpdateLayerCollision()
        {
            int enemyLayer = LayerMask.NameToLayer("Enemy");
            int groundLayer = LayerMask.NameToLayer("Ground");
            Physics2D.IgnoreLayerCollision(enemyLayer, groundLayer, ignoreBlockCollision);
        }

    /// <summary>
    /// Same walk as MoveTowardsPlayer, but held while a jump is under way instead of during a TypeG
    /// dash.
    /// </summary>
    void ExecuteTypeAMovement()
{
    if (playerTransform != null && !isJumping)
    {
        Vector2 direction = (playerTransform.position - transform.position).normalized;
        rb.velocity = new Vector2(Mathf.Sign(direction.x) * speed, rb.velocity.y);

        spriteRenderer.flipX = direction.x > 0;
    }
}

    void ExecuteTypeBMovement()
{
    // With speed 5 and verticalMovementRange 1 the bob peaks at 1.3 units per second and repeats
    // every 2π/5, about 1.26 seconds.
    float verticalVelocity = Mathf.Sin(Time.time * speed + initialPhase) * verticalMovementRange * 1.3f;

        // 障害物を無視する設定
        rb.velocity = new Vector2(horizontalDirection * speed, verticalVelocity);

            // 画面外制限: sceneViewに収める
    Vector3 screenPosition = Camera.main.WorldToViewportPoint(transform.position);
    // The position is clamped straight on the transform. WorldToViewportPoint keeps the camera
    // distance in z, so converting back keeps the enemy's depth.
    screenPosition.x = Mathf.Clamp(screenPosition.x, 0.1f, 0.9f);
    screenPosition.y = Mathf.Clamp(screenPosition.y, 0.1f, 0.9f);
    transform.position = Camera.main.ViewportToWorldPoint(screenPosition);

        // TypeB passes through ground but still collides with the player; both settings are
        // reapplied on every physics step.
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Ground"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Player"), false);
}

    /// <summary>
    /// One cycle waits, charges horizontally to where the player was, comes back, then ends. It
    /// only loops back to wait again when there is no player.
    /// </summary>
    IEnumerator ExecuteTypeCMovement()
{
    isTypeCCoroutineRunning = true; // コルーチンが実行中であることを記録

    while (true)
    {
        // The random pause before each charge lies between 1 and 5 seconds.
        float waitTime = Random.Range(1f, 5f);
        yield return new WaitForSeconds(waitTime);

        if (playerTransform != null)
        {
            // TypeCのアニメーションに切り替え
            animator.runtimeAnimatorController = typeCAnimatorController;

            // The return point is the current position with its X held inside 0.1–0.9 of the view
            // width.
            Vector2 originalPosition = transform.position;
            // The loops below keep the enemy within 0.1-0.9 of the view across, so the way back
            // ends there at most.
            Vector3 originalScreenPosition = Camera.main.WorldToViewportPoint(originalPosition);
            originalScreenPosition.x = Mathf.Clamp(originalScreenPosition.x, 0.1f, 0.9f);
            originalPosition = Camera.main.ViewportToWorldPoint(originalScreenPosition);
            // The target keeps the enemy's own height, so the charge is horizontal and aims at the
            // player's X at this moment only.
            Vector2 playerPosition = new Vector2(playerTransform.position.x, transform.position.y);
            // If the player's X equals the start, this is a zero vector, the charge loop ends at
            // once, and the enemy goes straight into the return.
            Vector2 direction = (playerPosition - originalPosition).normalized;

            // プレイヤーまで近づく動き（速度を加速）
            rb.velocity = new Vector2(Mathf.Sign(direction.x) * speed * 15f, rb.velocity.y);

            // A frame may carry it past the target, and it may fall meanwhile, so the charge ends
            // once it is within 0.1 of the target's X or beyond it.
            while ((playerPosition.x - transform.position.x) * direction.x > 0.1f)
            {
                yield return null;

                // 画面外制限: sceneViewに収める
                Vector3 screenPosition = Camera.main.WorldToViewportPoint(transform.position);
                screenPosition.x = Mathf.Clamp(screenPosition.x, 0.1f, 0.9f);
                screenPosition.y = Mathf.Clamp(screenPosition.y, 0.1f, 0.9f);
                transform.position = Camera.main.ViewportToWorldPoint(screenPosition);

                // 速度が0に近い場合はアニメーションを元に戻す
                if (Mathf.Abs(rb.velocity.x) <= 0.5f)
                {
                    // Once horizontal speed drops to 0.5 or below, for example after a hit or a
                    // stop to shoot, the charge is over: the normal controller, then the return.
                    animator.runtimeAnimatorController = defaultAnimatorController;
                    break;
                }
            }

            // 帰還
            rb.velocity = new Vector2(Mathf.Sign(-direction.x) * speed * 15f, rb.velocity.y);
            // Example with direction.x = 1, a start X of 2 and a charge ending at 8: this loop
            // runs until X is at most 2.1.
            while ((transform.position.x - originalPosition.x) * direction.x > 0.1f)
            {
                yield return null;

                // 画面外制限: sceneViewに収める
                Vector3 screenPosition = Camera.main.WorldToViewportPoint(transform.position);
                screenPosition.x = Mathf.Clamp(screenPosition.x, 0.1f, 0.9f);
                screenPosition.y = Mathf.Clamp(screenPosition.y, 0.1f, 0.9f);
                transform.position = Camera.main.ViewportToWorldPoint(screenPosition);

                // 速度が0に近い場合はアニメーションを元に戻す
                if (Mathf.Abs(rb.velocity.x) <= 0.5f)
                {
                    animator.runtimeAnimatorController = defaultAnimatorController;
                    break;
                }
            }

            // 停止して通常状態に戻す
            rb.velocity = Vector2.zero;
            // The default controller is restored here as well, for cycles that never slowed enough
            // to restore it inside the loops.
            animator.runtimeAnimatorController = defaultAnimatorController;

            isTypeCCoroutineRunning = false; // コルーチンの実行終了を記録
            // The run ends with its flag, and FixedUpdate starts the next cycle.
            yield break;
        }
    }
}

    /// <summary>
    /// Like TypeB but without the random phase, the 1.3 factor or the screen clamp, and only while
    /// a player exists.
    /// </summary>
    void ExecuteTypeDMovement()
{
    if (playerTransform != null)
    {
        // With speed 0 the sine stays at 0, so no bob is added.
        float verticalVelocity = Mathf.Sin(Time.time * speed) * verticalMovementRange;

        // 移動処理
        rb.velocity = new Vector2(horizontalDirection * speed, verticalVelocity);
    }
}

    /// <summary>
    /// TypeE always moves left at speed, keeps gravity's vertical velocity and ignores where the
    /// player is.
    /// </summary>
    void ExecuteTypeEMovement()
{
    // The vertical component keeps its current value, so gravity still acts on TypeE.
    Vector2 direction = new Vector2(-speed, rb.velocity.y);
    rb.velocity = direction;

    spriteRenderer.flipX = false;

    // HPが指定以下になったらスプライトを変更
    Enemy enemyComponent = GetComponent<Enemy>();
    // Example: with typeEMAXHitPoint 100 the sprite changes once hitPoints is 30 or less. If no
    // low-HP sprite is set, the flag stays false and this check runs on every step.
    if (enemyComponent != null && !isLowHpSpriteChanged && enemyComponent.hitPoints <= enemyComponent.typeEMAXHitPoint * 0.3f)
    {
        ChangeToLowHpSprite();
    }
}

void ChangeToLowHpSprite()
{
    if (lowHpSprite != null)
    {
        spriteRenderer.sprite = lowHpSprite; // スプライトを低HP時のスプライトに変更
        isLowHpSpriteChanged = true;
    }
}

    /// <summary>
    /// The first call places the enemy at the right edge of the view, mid-height; after 5 seconds
    /// it circles with a random wobble inside a margin.
    /// </summary>
    void ExecuteTypeFMovement()
{
    if (!typeFMovementStarted)
    {
        // 初回位置設定
        Vector3 spawnPosition = new Vector3(0.9f, 0.5f, Camera.main.nearClipPlane);
        // The viewport point uses the near clip distance as its depth; only the resulting X and Y
        // are kept, and the enemy's own Z is retained.
        Vector3 worldSpawnPosition = Camera.main.ViewportToWorldPoint(spawnPosition);
        transform.position = new Vector3(worldSpawnPosition.x, worldSpawnPosition.y, transform.position.z);

        typeFMovementStartTime = Time.time;
        typeFMovementStarted = true;
    }

    // プレイヤーがいない場合の処理
    if (playerTransform == null)
    {
        rb.velocity = Vector2.zero; // プレイヤーがいない場合、動作を停止
        return;
    }

    // 5秒経過するまでは動かない
    if (Time.time - typeFMovementStartTime < 5f)
    {
        return;
    }

    // 上下移動と軌道上の直進をそれぞれ生成
    float sinValue = Mathf.Sin(Time.time * speed + initialPhase);
    // Both amplitudes are drawn again on every physics step, so the path jitters instead of
    // following a smooth curve.
    float randomAmplitude = Random.Range(0.3f, 1.5f); // 力んで上にいきやすく

    float verticalMovement = sinValue * randomAmplitude * verticalMovementRange;

    float randomTime = Random.Range(0.5f, 1.5f);
    float circularSpeed = Time.time * speed * 0.5f;
    float circularX = Mathf.Cos(circularSpeed) * randomTime;
    float circularY = verticalMovement + Mathf.Sin(circularSpeed) * randomTime;

    // The circular part turns at half of speed's rate, and the bob from verticalMovement is added
    // to its Y.
    rb.velocity = new Vector2(circularX, circularY);

    // Sprite のサイズを取得
    float screenWidth = Screen.width;
    float screenHeight = Screen.height;

    // Half the sprite's world size is divided by the screen size in pixels. For a 1 unit sprite on
    // a 1920 by 1080 screen that adds under 0.001, so X stays within about 0.2–0.8 and Y within
    // 0.25–0.75 of the view.
    float spriteWidth = spriteRenderer.bounds.size.x / 2;
    float spriteHeight = spriteRenderer.bounds.size.y / 2;

    // 下部をさらに制限
    Vector3 screenPosition = Camera.main.WorldToViewportPoint(transform.position);
    screenPosition.x = Mathf.Clamp(screenPosition.x, (spriteWidth / screenWidth) + 0.2f, 1f - (spriteWidth / screenWidth) - 0.2f);
    screenPosition.y = Mathf.Clamp(screenPosition.y, (spriteHeight / screenHeight) + 0.25f, 1f - (spriteHeight / screenHeight) - 0.25f);

    transform.position = Camera.main.ViewportToWorldPoint(screenPosition);

    // Like TypeB, TypeF passes through ground but collides with the player.
    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Ground"), true);
    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Player"), false);
}

    /// <summary>
    /// Between charges the enemy walks toward the player, and a new charge starts whenever the
    /// timer is due and none is running.
    /// </summary>
    void ExecuteTypeGMovement()
{
    // プレイヤーに近づく処理 (高速移動の前に必要なら)
    if (!isTypeGAccelerated && Time.time >= nextActionTime)
    {
        StartCoroutine(TypeGAcceleratedMovement());
        // The 3–5 second interval counts from the charge's start. Since the charge takes about 2.2
        // seconds, the next one begins 0.8–2.8 seconds after it ends.
        nextActionTime = Time.time + GetRandomInterval();
    }
    else
    {
        if (!isTypeGAccelerated)
        {
            // 高速移動中でなければ通常の移動
            MoveTowardsPlayer();
        }
    }
}


IEnumerator TypeGAcceleratedMovement()
{
    isTypeGAccelerated = true;

    // 停止して準備待機
    rb.velocity = Vector2.zero;
    // The enemy stands still for 1 second before the dash.
    yield return new WaitForSeconds(1f);

    if (playerTransform == null)
    {
        isTypeGAccelerated = false;
        yield break;
    }

    // プレイヤーの方向を再計算
    Vector2 direction = (playerTransform.position - transform.position).normalized;
    spriteRenderer.flipX = direction.x > 0; // 敵の向き調整

    // アニメーションコントローラーを無効化
    Animator animator = GetComponent<Animator>();
    // The Animator is turned off during the dash so it cannot replace the dash sprite, and it is
    // turned back on afterwards only if it was on before.
    bool wasAnimatorEnabled = animator != null && animator.enabled;

    if (wasAnimatorEnabled)
    {
        animator.enabled = false;
    }

    // スプライトを加速時のものに変更
    if (acceleratedSprite != null)
    {
        spriteRenderer.sprite = acceleratedSprite;
    }
    else
    {
        Debug.LogWarning("Accelerated Sprite is not assigned!");
    }

    // サウンドを再生
    if (soundEffectPlayer != null)
    {
        soundEffectPlayer.PlayShootSound();
    }

    // プレイヤー方向に加速移動
    rb.velocity = new Vector2(Mathf.Sign(direction.x) * speed * 10f, rb.velocity.y);

    // 高速移動直後に一時停止
    yield return new WaitForSeconds(0.2f);
    rb.velocity = Vector2.zero;
    // With speed 5 the dash runs at 50 units per second for 0.2 seconds, about 10 units, and is
    // followed by a 1 second pause.
    yield return new WaitForSeconds(1f);

    // 再び移動を再開
    rb.velocity = new Vector2(Mathf.Sign(direction.x) * speed, rb.velocity.y);

    // アニメーションコントローラーを再び有効化
    if (wasAnimatorEnabled)
    {
        animator.enabled = true;
    }

    // スプライトを元のものに戻す
    if (originalSprite != null)
    {
        spriteRenderer.sprite = originalSprite;
    }
    else
    {
        Debug.LogWarning("Original Sprite is not assigned!");
    }

    // Clearing the flag lets MoveTowardsPlayer and the next timed charge resume.
    isTypeGAccelerated = false;
}

/// <summary>
/// The interval is drawn from 3 to 5 seconds.
/// </summary>
float GetRandomInterval()
{
    return Random.Range(3f, 5f); // 突然行動に変える
}

/// <summary>
/// TypeH flies straight at the player in both axes and is re-aimed on every physics step.
/// </summary>
void ExecuteTypeHMovement()
{

    // プレイヤーの方向に向けて移動処理
    if (playerTransform != null)
    {
        Vector2 direction = (playerTransform.position - transform.position).normalized;
        // The normalized direction makes the speed the same at any distance, and gravity's
        // vertical velocity is replaced.
        rb.velocity = direction * speed; // velocity を直接設定

        // Enemy と Ground のコリジョンを無効化
        int enemyLayer = LayerMask.NameToLayer("Enemy");
        int groundLayer = LayerMask.NameToLayer("Ground");
        Physics2D.IgnoreLayerCollision(enemyLayer, groundLayer, true);
    }
}

/// <summary>
/// Alpha rises by the frame time each frame, so the fade lasts about 1 second whatever the frame
/// rate.
/// </summary>
IEnumerator FadeInAndMove()
{
    // 初期透明化
    Color color = spriteRenderer.color;
    color.a = 0f;
    spriteRenderer.color = color;

    // 徐々にフェードイン（0秒から1秒かけて不透明に）
    while (color.a < 1f)
    {
        color.a += Time.deltaTime;
        spriteRenderer.color = color;
        yield return null;
    }

    // フェードイン完了後、移動開始
    StartCoroutine(ExecuteTypeIMovement());
}

/// <summary>
/// Only a TypeI whose shooter uses the Fire pattern moves; otherwise the routine ends at once and
/// the enemy keeps whatever velocity it had.
/// </summary>
IEnumerator ExecuteTypeIMovement()
{
    if (movementType == MovementType.TypeI && enemyShooting != null && enemyShooting.bulletPattern == EnemyShooting.BulletPattern.Fire)
    {
        // コリジョンを無視する設定を追加
        int enemyLayer = LayerMask.NameToLayer("Enemy");
        int bulletLayer = LayerMask.NameToLayer("Bullet");
        Physics2D.IgnoreLayerCollision(enemyLayer, bulletLayer, true);

        // 少しずつX軸方向に移動
        rb.velocity = new Vector2(-0.5f, 0.0f);
        // It drifts left at 0.5 units per second for 8 seconds, about 4 units, while ignoring
        // bullets.
        yield return new WaitForSeconds(8f); // 8秒後に停止開始
        
        // 停止
        rb.velocity = Vector2.zero;
        // speed is set to 0, so later moves that use it have no horizontal speed.
        speed = 0;

        // コリジョン設定を戻す場合
        Physics2D.IgnoreLayerCollision(enemyLayer, bulletLayer, false);

        // From here on, FixedUpdate holds the velocity at zero on every step.
        IsStopped = true; // 停止フラグを設定

    }
}

/// <summary>
/// TypeJ walks toward the player while grounded moves are allowed, and on each such step starts a 7
/// second timer.
/// </summary>
void ExecuteTypeJMovement()
{

    if (playerTransform != null && !isJumping)
    {
        Vector2 direction = (playerTransform.position - transform.position).normalized;
        rb.velocity = new Vector2(Mathf.Sign(direction.x) * speed, rb.velocity.y);

        spriteRenderer.flipX = direction.x > 0;
        // The timers pile up, one per step; the first to finish, 7 seconds after the first step,
        // sets speed to 0 and stops the walk.
        StartCoroutine(TypeJMovementRoutine());
    }
}

// TypeJ のコルーチンで移動MAX制限を追加
IEnumerator TypeJMovementRoutine()
{
    yield return new WaitForSeconds(7f);
    speed = 0;
}


/// <summary>
/// Same 1 second fade as TypeI. It then waits on ExecuteTypeKMovement, which hovers without end
/// when it runs, so this routine does not finish in that case.
/// </summary>
IEnumerator FadeInAndMoveK()
{
    // 初期透明化
    Color color = spriteRenderer.color;
    color.a = 0f;
    spriteRenderer.color = color;

    // フェードイン処理
    while (color.a < 1f)
    {
        color.a += Time.deltaTime;
        spriteRenderer.color = color;
        yield return null;
    }

    // フェードイン完了後、移動開始

    yield return StartCoroutine(ExecuteTypeKMovement());
}

/// <summary>
/// Only a TypeK whose shooter uses the Super pattern runs this sequence: it drifts for 8 seconds,
/// shows a message at 3 seconds, then hovers in place while cycling magic circles.
/// </summary>
IEnumerator ExecuteTypeKMovement()
{
    if (movementType == MovementType.TypeK && enemyShooting != null && enemyShooting.bulletPattern == EnemyShooting.BulletPattern.Super)
    {
        // コリジョンを無視する設定を追加
        int enemyLayer = LayerMask.NameToLayer("Enemy");
        int bulletLayer = LayerMask.NameToLayer("Bullet");
        Physics2D.IgnoreLayerCollision(enemyLayer, bulletLayer, true);

        

        // 横方向と上下への同時移動
        float horizontalVelocity = Mathf.Cos(Time.time * speed + initialPhase) * verticalMovementRange * 1.3f; // 横方向の移動量
        // The velocity is set once: its size is always 1.3 times verticalMovementRange, because
        // cos² + sin² = 1, and its angle depends on the time it is set. The drift is therefore a
        // straight line.
        float verticalVelocity = Mathf.Sin(Time.time * speed + initialPhase) * verticalMovementRange * 1.3f;  // 上下の移動量
        rb.velocity = new Vector2(horizontalVelocity, verticalVelocity);

        // 3秒後にメッセージを表示
        yield return new WaitForSeconds(3f);
        ShowMessageBelowEnemy();

        // 5秒後に停止
        yield return new WaitForSeconds(5f);

        // The drift velocity is not cleared here; the hover loop below overrides the position on
        // every frame.
        speed = 0;

        // コリジョン設定を戻す場合
        Physics2D.IgnoreLayerCollision(enemyLayer, bulletLayer, false);

        // 固定位置を記録
        Vector3 originalPosition = transform.position;

        // ゆらゆら移動（ポーズをとっているように）
        while (true)
        {
            // サイン波を利用して上下にゆらゆら移動
            float floatingOffset = Mathf.Sin(Time.time * 3f) * 0.3f + 0.5f; // 上下振幅を0.3で調整
            // The offset swings between 0.2 and 0.8 above the point where the drift ended, with a
            // period of 2π/3, about 2.1 seconds.
            transform.position = new Vector3(originalPosition.x, originalPosition.y + floatingOffset, originalPosition.z);
            

            // Each frame a new spawn cycle starts if none is running, so circles keep coming for
            // as long as the hover lasts.
            if (!isSpawningMagicCircle)
            {
                StartCoroutine(HandleMagicCircleSpawn());
            }

            yield return null;
        }
    }
}

/// <summary>
/// The message appears 4 units left of and 1.5 units below the enemy, lasts 3 seconds and never
/// parents to the enemy.
/// </summary>
void ShowMessageBelowEnemy()
{
     // プレハブが設定されていて、かつまだメッセージが表示されていない場合
    if (messagePrefab != null && !hasMessageDisplayed && activeMessageObject == null)
{
    // ワールド座標を計算
    Vector3 worldPosition = transform.position + new Vector3(-4f, -1.5f, 0f);

    // メッセージを現在のワールド座標に生成
    activeMessageObject = Instantiate(messagePrefab, worldPosition, Quaternion.identity);
    activeMessageObject.transform.parent = null; // 親を解除

    // メッセージを3秒後に削除
    Destroy(activeMessageObject, 3f);
    // The reference is cleared right after the destroy is scheduled; hasMessageDisplayed is what
    // keeps the message to a single showing.
    activeMessageObject = null;

    // 表示済みフラグを設定
    hasMessageDisplayed = true;
}
}

/// <summary>
/// Shows the half-HP message once, at the same offset and for the same 3 seconds as
/// ShowMessageBelowEnemy.
/// </summary>
public void DisplayHalfLifeMessage()
{
    // ハーフライフ用プレハブが設定されており、かつまだ表示されていない場合
    if (halfLifeMessagePrefab != null && !hasHalfLifeMessageDisplayed)
    {
        Vector3 worldPosition = transform.position + new Vector3(-4f, -1.5f, 0f);
        GameObject halfLifeMessageObject = Instantiate(halfLifeMessagePrefab, worldPosition, Quaternion.identity);
        Destroy(halfLifeMessageObject, 3f);
        hasHalfLifeMessageDisplayed = true;  // 一度表示したらフラグを立てる
    }
}

/// <summary>
/// Shows the low-HP message once, at the same offset and lifetime as the half-HP one.
/// </summary>
public void DisplayLowLifeMessage()
{
    // ローライフ用プレハブが設定されており、まだ表示されていない場合
    if (lowLifeMessagePrefab != null && !hasLowLifeMessageDisplayed)
    {
        // Enemyの現在位置からメッセージの表示位置を調整
        Vector3 worldPosition = transform.position + new Vector3(-4f, -1.5f, 0f);

        // メッセージを現在のワールド座標に生成
        GameObject lowLifeMessageObject = Instantiate(lowLifeMessagePrefab, worldPosition, Quaternion.identity);
        Destroy(lowLifeMessageObject, 3f);  // メッセージを3秒後に削除

        // 表示済みフラグを設定
        hasLowLifeMessageDisplayed = true;
    }
}

/// <summary>
/// One cycle is a wait of 3 to 6 seconds followed by a circle fade of about 5 seconds, so a new
/// circle starts every 8–11 seconds.
/// </summary>
IEnumerator HandleMagicCircleSpawn()
{
    isSpawningMagicCircle = true;

    // ランダムな待機時間を設定（3〜6秒）
    float waitTime = Random.Range(3f, 6f);
    yield return new WaitForSeconds(waitTime);

    // 魔法陣を生成
    GameObject magicCircle = SpawnMagicCircle();

    // 魔法陣のフェードイン、待機、フェードアウトを実行
    if (magicCircle != null)
    {
        yield return StartCoroutine(FadeInAndOut(magicCircle));
    }

    // With no prefab the spawn returns null and the flag clears after the wait alone, so the
    // warning repeats every 3–6 seconds.
    isSpawningMagicCircle = false;
}

/// <summary>
/// Returns the new circle, or null when no prefab is assigned.
/// </summary>
GameObject SpawnMagicCircle()
{
    if (magicCirclePrefab != null)
    {
        // 既存の魔法陣を破棄
        if (currentMagicCircle != null)
        {
            // A circle the fade routine has already destroyed compares equal to null under Unity's
            // rules, so Destroy is not called again for it.
            Destroy(currentMagicCircle);
        }

        // 現在の敵のワールド座標に魔法陣を生成
        Vector3 worldPosition = transform.position + new Vector3(1f, 0, 0);
        // The circle appears 1 unit right of the enemy, turned 85 degrees about the Y axis.
        currentMagicCircle = Instantiate(
            magicCirclePrefab,
            worldPosition,
            Quaternion.Euler(0, 85f, 0)
        );
        currentMagicCircle.SetActive(true);
        currentMagicCircleInstance = currentMagicCircle; // インスタンスを保存

        // 回転スクリプトを追加
        RotateMagicCircle rotationScript = currentMagicCircle.AddComponent<RotateMagicCircle>();
        // The added RotateMagicCircle component has its rotationSpeedZ field set to 100.
        rotationScript.rotationSpeedZ = 100f; // 回転速度を設定

        return currentMagicCircle; // 生成した魔法陣を返す
    }
    else
    {
        Debug.LogWarning("Magic Circle Prefab is not assigned!");
        return null;
    }
}

/// <summary>
/// Fades in over duration, holds for displayTime, fades out and then destroys the circle. Without a
/// SpriteRenderer nothing happens, and the circle stays until the next spawn destroys it.
/// </summary>
IEnumerator FadeInAndOut(GameObject magicCircle)
{
    // 魔法陣のスプライトを取得
    SpriteRenderer sr = magicCircle.GetComponent<SpriteRenderer>();
    if (sr != null)
    {
        float duration = 1f; // フェードイン・アウトの時間
        float displayTime = 3f; // 表示時間
        float alpha = 0f;

        // フェードイン
        while (alpha < 1f)
        {
            // Dividing by duration makes the fade last duration seconds; with 1 it takes about one
            // second.
            alpha += Time.deltaTime / duration;
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, alpha);
            yield return null;
        }

        // Only TypeK shoots, and only once per circle, right after the circle is fully visible.
        if (movementType == MovementType.TypeK)
        {
        // ファンネル配置
        if (enemyShooting != null)
        {
            enemyShooting.Shoot();
        }
        else
        {
            Debug.LogWarning("EnemyShooting component is missing!");
        }
        }

        // 表示時間
        yield return new WaitForSeconds(displayTime);

        // フェードアウト
        while (alpha > 0f)
        {
            alpha -= Time.deltaTime / duration;
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, alpha);
            yield return null;
        }

        // 魔法陣を破棄
        Destroy(magicCircle);
    }
}

/// <summary>
/// Places the enemy at TypeOspawnPosition, fades it in over about 1 second, then runs the same 8
/// second left drift and stop as TypeI, for the Explosive pattern only.
/// </summary>
IEnumerator ExecuteTypeOMovement()
{
    // スポーン位置を設定
    transform.position = TypeOspawnPosition;

    // 初期透明化
    Color color = spriteRenderer.color;
    color.a = 0f;
    spriteRenderer.color = color;

    // フェードイン処理
    while (color.a < 1f)
    {
        color.a += Time.deltaTime;
        spriteRenderer.color = color;
        yield return null;
    }

    if (movementType == MovementType.TypeO && enemyShooting != null && enemyShooting.bulletPattern == EnemyShooting.BulletPattern.Explosive)
    {
        // コリジョンを無視する設定を追加
        int enemyLayer = LayerMask.NameToLayer("Enemy");
        int bulletLayer = LayerMask.NameToLayer("Bullet");
        Physics2D.IgnoreLayerCollision(enemyLayer, bulletLayer, true);

        rb.velocity = new Vector2(-0.5f, 0.0f);
        yield return new WaitForSeconds(8f);
        rb.velocity = Vector2.zero;
        speed = 0;

        // コリジョン設定を戻す場合
        Physics2D.IgnoreLayerCollision(enemyLayer, bulletLayer, false);

        // The stop makes FixedUpdate keep velocity at zero from now on.
        IsStopped = true;
    }
}

/// <summary>
/// A player at exactly the same X counts as being to the right.
/// </summary>
IEnumerator CheckPlayerPosition()
{
    while (true)
    {
        if (playerTransform != null)
        {
            // Direction is -1 when the player is left of the enemy, otherwise 1.
            float playerDirection = playerTransform.position.x < transform.position.x ? -1f : 1f;

            if (playerDirection != horizontalDirection)
            {
                horizontalDirection = playerDirection;
                spriteRenderer.flipX = horizontalDirection > 0;
            }
        }

        // The loop never ends; it keeps waiting checkInterval seconds between checks.
        yield return new WaitForSeconds(checkInterval);
    }
}

IEnumerator CheckAndJump()
{
    while (true)
    {
        // Polls once per second. A jump starts on the same check as in Update: the player within
        // nearPlayerThreshold on X and more than jumpDistanceThreshold away on Y.
        if (playerTransform != null && isGrounded && !isJumping && canJump)
        {
            // The direction rule matches Update: up only when the player is higher.
            float jumpDirection = playerTransform.position.y > transform.position.y ? 1f : -1f;

            if (IsPlayerNearAndDifferentY())
            {
                StartCoroutine(JumpVertically(jumpDirection));
            }
        }

        yield return new WaitForSeconds(1f);
    }
}

    /// <summary>
    /// The order of checks matters: the stop comes first. TypeE, TypeF and TypeJ, and the first
    /// step of TypeI, TypeK and TypeO, return before the shared dispatch, so the timer and the
    /// separation step run only for the remaining steps.
    /// </summary>
    void FixedUpdate()
{
    if (IsStopped) // Stopped タイプならスキップ
    {
        rb.velocity = Vector2.zero; // 速度を0に設定
        return;
    }

    if (movementType == MovementType.TypeE)
    {
        ExecuteTypeEMovement();  // TypeE を優先して動作
        return; // 他の動きを防ぐために、ここで処理を終了
    }
    
    if (movementType == MovementType.TypeF)
    {
        ExecuteTypeFMovement();  // TypeF の動き
        return; // 他の動きを防ぐために、ここで処理を終了
    }

    // TypeI normally already has its flag from Start; this branch only covers the case where it
    // was not set.
    if (movementType == MovementType.TypeI && !isTypeIMovementRunning)
    {
        transform.position = TypeIspawnPosition; // Set position
        StartCoroutine(ExecuteTypeIMovement());
        isTypeIMovementRunning = true; // Mark as running
        return;
    }

    // TypeJ returns early on every step, so the separation step never runs for it.
    if (movementType == MovementType.TypeJ)
    {
        ExecuteTypeJMovement();  // TypeJ の動き
        return; // 他の動きを防ぐために、ここで処理を終了
    }

    // Start sets the TypeK running flag when it begins the fade-in and run, so this branch starts
    // no second one.
    if (movementType == MovementType.TypeK && !isTypeKMovementRunning)
    {
        transform.position = TypeKspawnPosition;  // スポーン位置に設定
        StartCoroutine(ExecuteTypeKMovement());
        isTypeKMovementRunning = true;  // 実行中にマーク
        return;
    }

     // On later steps TypeO reaches the dispatch chain below, which has no TypeO branch, so all
     // its motion comes from this coroutine.
     if (movementType == MovementType.TypeO && !isTypeOMovementRunning)
    {  
        StartCoroutine(ExecuteTypeOMovement());
        isTypeOMovementRunning = true;
        return;
    }

        

    // チェック間隔で CheckPlayerPosition を動かす
    if (Time.time >= nextCheckTime)
    {
        // A、B、D の場合のみ実行
        if (movementType == MovementType.TypeA ||
            movementType == MovementType.TypeB ||
            movementType == MovementType.TypeD)
        {
            // CheckPlayerPosition never ends, so each start here adds another loop beside the one
            // from Start, and they all write horizontalDirection and flipX.
            StartCoroutine(CheckPlayerPosition());
        }
        // 次回のチェック時刻を更新
        nextCheckTime = Time.time + checkInterval;
    }

    // 移動種別に応じて動きを切り替え
    if (movementType == MovementType.TypeA)
    {
        ExecuteTypeAMovement();
    }
    else if (movementType == MovementType.TypeB)
    {
        ExecuteTypeBMovement();
    }
    else if (movementType == MovementType.TypeC && !isTypeCCoroutineRunning)
    {
        // The flag is false again after each cycle, so a new TypeC cycle starts on the next
        // physics step.
        StartCoroutine(ExecuteTypeCMovement());
    }
    else if (movementType == MovementType.TypeD)
    {
        ExecuteTypeDMovement();
    }
    else if (movementType == MovementType.TypeF)
    {
        ExecuteTypeFMovement();
    }
    else if (movementType == MovementType.TypeG)
    {
        ExecuteTypeGMovement();
    }
    else if (movementType == MovementType.TypeH)
    {
        ExecuteTypeHMovement();
    }
    else if (movementType == MovementType.TypeI)
    {
        ExecuteTypeIMovement();
    }
    else if (movementType == MovementType.TypeK)
    {
        ExecuteTypeKMovement();
    }

    // 分離動作があれば実行
    if (separationBehavior != null)
    {
        // The separation step runs after the per-type velocity has been set, on every physics step
        // that gets this far.
        separationBehavior.Update();
    }
}
}
