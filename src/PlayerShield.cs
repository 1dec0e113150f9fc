/*
 * A hidden input sequence unlocks a timed shield: ten presses of Fire2 or F, then ten presses of
 * Fire3 or D, show a rising, fading text and play a sound. After that, C or Jump starts
 * ActivateShield when no shield is running. ActivateShield spawns the shield prefab as a child,
 * makes its collider a trigger, and makes physics ignore pairs between the player or shield and
 * every Enemy and EnemyBullet found. It then counts shieldDuration down on a slider. A second
 * coroutine repeats the ignoring every checkInterval while isShieldActive, so objects spawned
 * later are covered; at the end the shield is destroyed and the pairs are restored.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerShield : MonoBehaviour
{
    public GameObject shieldPrefab; // シールドのPrefab
    public float shieldDuration = 10f; // シールドの持続時間
    public AudioClip shieldActivateSE; // シールド起動時のSE
    public AudioSource audioSource; // サウンドを再生するコンポーネント
    /// <summary>
    /// Checked together with isShieldActive in Update, so a new activation needs both a cleared
    /// flag and no live shield object.
    /// </summary>
    private GameObject shieldInstance; // 現在のシールド
    /// <summary>
    /// Set at the start of ActivateShield and cleared after the countdown;
    /// CheckForNewEnemiesAndBullets loops while it is true, and OnTriggerEnter2D destroys bullets
    /// only then.
    /// </summary>
    public bool isShieldActive = false; // シールドが有効かどうか
    private Collider2D shieldCollider; // シールドのコライダー
    private Collider2D playerCollider; // プレイヤーのコライダー
    /// <summary>
    /// Holds the handle returned by StartCoroutine for the running ActivateShield.
    /// </summary>
    private Coroutine shieldCoroutine; // 実行中のシールドコルーチン

    // シールド時間表示用スライダー
    public Slider shieldDurationSlider;
    // スライダーの親オブジェクトを指定するフィールド
    public GameObject shieldDurationSliderObject;

    // 隠しコマンド判定用フィールド
    private int fire2PressCount = 0;
    /// <summary>
    /// Counted only after fire2PressCount has reached 10, so Fire3 or D presses made earlier do not
    /// count.
    /// </summary>
    private int fire3PressCount = 0;
    /// <summary>
    /// Once true, Update skips the command branch for good and handles only shield activation and
    /// slider mirroring.
    /// </summary>
    private bool isHiddenCommandComplete = false;
    // 隠しコマンド完了時のSE
    public AudioClip hiddenCommandSE;

    // 隠しコマンド成功時に表示する「SHIELD」テキストのPrefab
    public GameObject shieldTextPrefab;

    /// <summary>
    /// At 0.1 seconds, an enemy or bullet that appears during the shield is ignored within about a
    /// tenth of a second.
    /// </summary>
    private float checkInterval = 0.1f; // 新たに出現した敵を検知する間隔

    private void Start()
    {
        // AudioSource コンポーネントが存在しない場合は追加
        if (audioSource == null)
        {
            // Guarantees a source for PlayOneShot when none was assigned in the inspector.
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        // Used in every IgnoreCollision call; the shield logic relies on the player having a
        // Collider2D.
        playerCollider = GetComponent<Collider2D>();
        if (playerCollider == null)
        {
            Debug.LogError("Player does not have a Collider2D component.");
        }

        // 開始時にスライダーオブジェクトを非表示にし、値を0にする
        if (shieldDurationSliderObject != null)
        {
            // The slider stays hidden until a shield starts and is hidden again when the shield
            // ends.
            shieldDurationSliderObject.SetActive(false);
        }
        if (shieldDurationSlider != null)
        {
            shieldDurationSlider.value = 0;
        }
    }

    private void Update()
    {
        // 隠しコマンド判定（10回ずつ）：入力時のログ出力付き
        if (!isHiddenCommandComplete)
        {
            // Presses keep counting past 10; only reaching 10 matters.
            if (Input.GetButtonDown("Fire2") || Input.GetKeyDown(KeyCode.F))
            {
                fire2PressCount++;
                if (fire2PressCount >= 10)
                {
                    Debug.Log("Fire2ボタンが10回押されました (FキーまたはFire2)");
                }
            }
            if (fire2PressCount >= 10)
            {
                if (Input.GetButtonDown("Fire3") || Input.GetKeyDown(KeyCode.D))
                {
                    fire3PressCount++;
                    if (fire3PressCount >= 10)
                    {
                        Debug.Log("Fire3ボタンが10回押され、隠しコマンドが完了しました (DキーまたはFire3)");
                        // Completion is one-way; the counters are never reset.
                        isHiddenCommandComplete = true;
                        // 隠しコマンド完了時にテキストPrefabをインスタンス化してスクロールアニメーションを開始
                        if (shieldTextPrefab != null)
                        {
                            // Spawned one unit above the player without a parent, so the text does
                            // not follow the player.
                            GameObject shieldTextInstance = Instantiate(shieldTextPrefab, transform.position + Vector3.up, Quaternion.identity);
                            StartCoroutine(ScrollShieldText(shieldTextInstance));
                        }
                        // 隠しコマンド完了SEを再生
                        if (hiddenCommandSE != null && audioSource != null)
                        {
                            audioSource.PlayOneShot(hiddenCommandSE);
                        }
                    }
                }
            }
            // Returning here means shield input is not read in the same frame the command
            // completes.
            return;
        }

        // isHiddenCommandCompleteが true になった後のシールド起動判定のみ
        if (Input.GetKeyDown(KeyCode.C) || Input.GetButtonDown("Jump"))
        {
            // The C and Jump presses are ignored while a shield is running.
            if (!isShieldActive && shieldInstance == null)
            {
                shieldCoroutine = StartCoroutine(ActivateShield());
            }
        }

        // スライダーを左右反転（プレイヤーの localScale.x の符号に合わせる）
        if (shieldDurationSliderObject != null)
        {
            // Gives the slider object an x scale of the opposite sign to the player's; when the
            // slider is a child of the player, the two signs cancel, so it keeps its on-screen
            // orientation as the player turns.
            if (transform.localScale.x > 0)
            {
                shieldDurationSliderObject.transform.localScale = new Vector3(
                    -Mathf.Abs(shieldDurationSliderObject.transform.localScale.x),
                    shieldDurationSliderObject.transform.localScale.y,
                    shieldDurationSliderObject.transform.localScale.z);
            }
            else
            {
                shieldDurationSliderObject.transform.localScale = new Vector3(
                    Mathf.Abs(shieldDurationSliderObject.transform.localScale.x),
                    shieldDurationSliderObject.transform.localScale.y,
                    shieldDurationSliderObject.transform.localScale.z);
            }
        }
    }

    /// <summary>
    /// The shield is parented to the player, so it follows the player's movement for its whole
    /// duration.
    /// </summary>
    private IEnumerator ActivateShield()
    {
        isShieldActive = true; // シールドを有効化
        // シールドPrefabが設定されていて、シールドが未生成なら生成
        if (shieldPrefab != null && shieldInstance == null)
        {
            // シールドを生成
            shieldInstance = Instantiate(shieldPrefab, transform.position, Quaternion.identity, transform);
            // A trigger collider on the shield lets enemies and bullets overlap it without being
            // pushed by it.
            shieldCollider = shieldInstance.GetComponent<Collider2D>();

            if (shieldCollider != null)
            {
                // シールドのコライダーを有効化し、トリガーを設定
                shieldCollider.isTrigger = true;

                // プレイヤーと敵や弾の衝突を無効化
                IgnoreCollisionWithEnemiesAndBullets(true);

                // シールド起動SEを再生
                if (shieldActivateSE != null && audioSource != null)
                {
                    // The sound plays only when the shield actually has a collider.
                    audioSource.PlayOneShot(shieldActivateSE);
                }
            }
            else
            {
                Debug.LogError("Shield prefab does not have a Collider2D component!");
            }
        }
        else
        {
            // On either error path the coroutine still runs: isShieldActive stays true for
            // shieldDuration and the slider counts down, but no collision pairs are ignored at the
            // start.
            Debug.LogError("Shield prefab is not assigned!");
        }

        // スライダーオブジェクトを表示
        if (shieldDurationSliderObject != null)
        {
            shieldDurationSliderObject.SetActive(true);
        }

        // スライダー初期化
        if (shieldDurationSlider != null)
        {
            // Setting maxValue to the duration makes the slider's fill show the fraction of time
            // left, for example 5 of 10 seconds as half full.
            shieldDurationSlider.maxValue = shieldDuration;
            shieldDurationSlider.value = shieldDuration;
        }

        // 新たに出現した敵や弾を監視するコルーチンを開始
        StartCoroutine(CheckForNewEnemiesAndBullets());

        // スライダーを使った残り時間表示のループ
        float remainingTime = shieldDuration;
        // Counts down with scaled deltaTime, one frame per step; 10 seconds at 60 frames per
        // second is about 600 steps. Pausing with timeScale 0 freezes the countdown, and the last
        // value can dip slightly below zero.
        while (remainingTime > 0)
        {
            remainingTime -= Time.deltaTime;
            if (shieldDurationSlider != null)
            {
                shieldDurationSlider.value = remainingTime;
            }
            yield return null;
        }

        // シールドを破棄
        if (shieldInstance != null)
        {
            // DestroyImmediate removes the object in this frame, so shieldInstance already reads
            // null by the time isShieldActive is cleared below.
            DestroyImmediate(shieldInstance);
        }

        // プレイヤーと敵や弾のコリジョン無効化を解除
        IgnoreCollisionWithEnemiesAndBullets(false);

        // CheckForNewEnemiesAndBullets sees this at its next wake-up, up to checkInterval later,
        // and ends.
        isShieldActive = false;

        // スライダーオブジェクトを非表示にリセット
        if (shieldDurationSliderObject != null)
        {
            shieldDurationSliderObject.SetActive(false);
        }
        if (shieldDurationSlider != null)
        {
            shieldDurationSlider.value = 0;
        }
    }

    /// <summary>
    /// Runs alongside ActivateShield and stops on its own when isShieldActive turns false.
    /// </summary>
    private IEnumerator CheckForNewEnemiesAndBullets()
    {
        while (isShieldActive)
        {
            IgnoreCollisionWithNewEnemiesAndBullets();
            yield return new WaitForSeconds(checkInterval);
        }
    }

    // 敵や弾との衝突を無効化/解除
    private void IgnoreCollisionWithEnemiesAndBullets(bool ignore)
    {
        // FindGameObjectsWithTag returns only active objects, so inactive ones are left out until
        // the periodic check finds them.
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        GameObject[] bullets = GameObject.FindGameObjectsWithTag("EnemyBullet");

        foreach (GameObject enemy in enemies)
        {
            Collider2D enemyCollider = enemy.GetComponent<Collider2D>();
            if (enemyCollider != null)
            {
                // An ignore setting on a pair of colliders stays in force until it is switched
                // back, which is why the end of the shield calls this with false.
                Physics2D.IgnoreCollision(playerCollider, enemyCollider, ignore);
                if (shieldCollider != null)
                {
                    Physics2D.IgnoreCollision(shieldCollider, enemyCollider, ignore);
                }
            }
        }

        foreach (GameObject bullet in bullets)
        {
            Collider2D bulletCollider = bullet.GetComponent<Collider2D>();
            if (bulletCollider != null)
            {
                // The shield keeps meeting bullets: an ignored pair sends no trigger message, and
                // OnTriggerEnter2D destroys the bullets that reach the shield.
                Physics2D.IgnoreCollision(playerCollider, bulletCollider, ignore);
            }
        }
    }

    // 新たに出現した敵や弾に対してもコリジョンを無効化するメソッド
    private void IgnoreCollisionWithNewEnemiesAndBullets()
    {
        GameObject[] bullets = GameObject.FindGameObjectsWithTag("EnemyBullet");
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        // 新たに出現した弾の処理
        foreach (GameObject bullet in bullets)
        {
            Collider2D bulletCollider = bullet.GetComponent<Collider2D>();
            if (bulletCollider != null && shieldCollider != null)
            {
                // Bullets are ignored only for the player collider, matching the initial pass, so
                // they can still meet the shield.
                Physics2D.IgnoreCollision(playerCollider, bulletCollider, true);
            }
        }

        // 新たに出現した敵との衝突を無効化
        foreach (GameObject enemy in enemies)
        {
            Collider2D enemyCollider = enemy.GetComponent<Collider2D>();
            if (enemyCollider != null && shieldCollider != null)
            {
                Physics2D.IgnoreCollision(playerCollider, enemyCollider, true);
                // Repeats the ignore for enemies already handled; setting a pair to ignored again
                // has no further effect.
                Physics2D.IgnoreCollision(shieldCollider, enemyCollider, true);
            }
        }
    }

    /// <summary>
    /// Only EnemyBullet-tagged colliders are destroyed, and only while the shield flag is set.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // シールドが有効中で、敵の弾に当たった場合
        if (isShieldActive && collision.CompareTag("EnemyBullet"))
        {
            // 敵の弾を破壊
            Destroy(collision.gameObject);
        }
    }

    /// <summary>
    /// Over 3 seconds the text rises 1 unit and fades from opaque to clear; at 1.5 seconds t is
    /// 0.5, so it is half a unit up at alpha 0.5.
    /// </summary>
    private IEnumerator ScrollShieldText(GameObject shieldTextInstance)
    {
        // 初期位置、アニメーションの持続時間、経過時間の初期化
        SpriteRenderer spriteRenderer = shieldTextInstance.GetComponent<SpriteRenderer>();
        Vector3 startPos = shieldTextInstance.transform.position;
        float duration = 3f; // 3秒間スクロール
        float elapsedTime = 0f;


        // 3秒間スクロール処理
        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            // On the last frame t can pass 1, so the text can rise a little more than 1 unit;
            // Mathf.Lerp clamps t, so alpha ends at 0.
            float t = elapsedTime / duration;

            // 上にスクロール
            shieldTextInstance.transform.position = startPos + Vector3.up * t;

            // フェードアウト
            Color spriteColor = spriteRenderer.color;
            spriteColor.a = Mathf.Lerp(1f, 0f, t);  // 透明度を徐々に0に変更
            spriteRenderer.color = spriteColor;

            yield return null;
        }

        // アニメーション終了後にObjectを破棄
        Destroy(shieldTextInstance);
    }
}
