/*
 * Drives an enemy's attacks on the player. Start caches components and begins FindPlayer, which
 * polls for the object tagged "Player" and then hands over to the ShootAtPlayer loop. Each cycle
 * pauses the enemy's movement, can show a warning sprite, and either runs FirePattern inline or
 * calls Shoot. Shoot picks a bullet pattern and starts a coroutine that steers or spawns bullets.
 * If the player disappears, the loop ends and FindPlayer starts again, so only one of the two
 * loops is active at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Every coroutine here runs on this component, so disabling or destroying the enemy stops them,
/// including the ones still steering bullets.
/// </summary>
public class EnemyShooting : MonoBehaviour
{
    /// <summary>
    /// Every pattern instantiates this prefab. Shoot and Shoot(Vector2) log an error and return
    /// when it is unassigned.
    /// </summary>
    public GameObject enemyBulletPrefab;
    /// <summary>
    /// Chooses the branch in Shoot. Fire is also checked directly by ShootAtPlayer.
    /// </summary>
    public BulletPattern bulletPattern;
    public float bulletSpeed = 10f;
    /// <summary>
    /// Seconds between attack cycles. Each non-Fire cycle also spends 2 s around the shot, so with
    /// the default of 3 a cycle lasts about 5 s.
    /// </summary>
    public float shootInterval = 3f;
    public float waveFrequency = 2f;
    public float waveMagnitude = 0.5f;
    /// <summary>
    /// Bullet count for both SpreadPattern and SuperPattern.
    /// </summary>
    public int spreadBulletCount = 5;
    public int bounceCount = 3;

    /// <summary>
    /// Seconds the warning sprite holds at full opacity, between its fade-in and fade-out.
    /// </summary>
    public float warningDuration = 1f;
    public Vector3 warningSpriteOffset = new Vector3(0, -0.5f, 0);
    public Vector3 warningSpriteRotation = new Vector3(90, 0, 0);
    public float rotationSpeed = 100f;
    /// <summary>
    /// Length of each of the two fades in ApplyEffects, and part of the warning object's lifetime.
    /// </summary>
    public float fadeDuration = 0.5f;

    private Transform playerTransform;
    private EnemyMovement enemyMovement;
    private SoundEffectPlayer soundEffectPlayer;
    /// <summary>
    /// Handles for the two loops. FindPlayer sets its own handle to null when it hands over, and
    /// ShootAtPlayer checks that handle before restarting the search.
    /// </summary>
    private Coroutine findPlayerCoroutine;
    private Coroutine shootAtPlayerCoroutine;
    public Sprite warningSprite;
    public AudioClip warningSound;
    public AudioMixerGroup soundEffectsGroup;

    private AudioSource audioSource;
    private Animator animator;
    public AudioClip fireSound;
    /// <summary>
    /// SetTrigger is skipped when either trigger name is null or empty.
    /// </summary>
    public string fireAnimationTrigger = "Fire";
    public string idleAnimationTrigger = "Idle";
    /// <summary>
    /// True while a shot is in progress. For Fire it covers the whole volley; for the other
    /// patterns it runs from just before Shoot until 1 s after it.
    /// </summary>
    public bool IsShooting { get; private set; }

    public enum BulletPattern { Straight, Wave, Random, Spiral, Laser, Homing, Grid, Spread, Fire, Explosive, Lock, Super }
    /// <summary>
    /// Shared by SpreadPattern and SuperPattern. Each of them clears it when it starts, so a newer
    /// Spread or Super call replaces the bullets that an older call will later redirect.
    /// </summary>
    private List<Rigidbody2D> bullets = new List<Rigidbody2D>();

    /// <summary>
    /// Added to the enemy's position to get the spawn point for Fire and Explosive bullets.
    /// </summary>
    public Vector3 FireShootPositionOffset = new Vector3(0f, 0f, 0f);


    /// <summary>
    /// Rebind reinitialises the Animator to its default state. Update(0f) evaluates it at once, so
    /// the pose applies on this frame.
    /// </summary>
    private void ResetAnimator()
    {
        if (animator != null)
        {
            animator.Rebind();
            animator.Update(0f);
        }
    }

    /// <summary>
    /// All components are fetched before the first possible shot. FindPlayer waits 1 s before
    /// searching, and ShootAtPlayer then waits shootInterval.
    /// </summary>
    void Start()
    {
        enemyMovement = GetComponent<EnemyMovement>();
        soundEffectPlayer = GetComponent<SoundEffectPlayer>();

        findPlayerCoroutine = StartCoroutine(FindPlayer());

        audioSource = GetComponent<AudioSource>();
        // Adds an AudioSource when none is present, so later code has a source for the warning and
        // fire sounds.
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        audioSource.outputAudioMixerGroup = soundEffectsGroup;

        animator = GetComponent<Animator>();
        // Called before the null check below, because ResetAnimator already skips a missing
        // Animator.
        ResetAnimator();

        if (animator == null)
        {
            Debug.LogError("Animator component is missing!");
        }
    }

    /// <summary>
    /// Stops both loops when the enemy is destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (findPlayerCoroutine != null)
        {
            StopCoroutine(findPlayerCoroutine);
        }
        if (shootAtPlayerCoroutine != null)
        {
            StopCoroutine(shootAtPlayerCoroutine);
        }
    }

    /// <summary>
    /// Polls once after 1 s and then every 2 s until an object tagged "Player" exists. It starts
    /// ShootAtPlayer only once per successful search.
    /// </summary>
    private IEnumerator FindPlayer()
    {
        yield return new WaitForSeconds(1f);

        while (true)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
            {
                playerTransform = player.transform;
                shootAtPlayerCoroutine = StartCoroutine(ShootAtPlayer());
                // Cleared so that ShootAtPlayer can tell the search is no longer running and
                // restart it when the player is lost.
                findPlayerCoroutine = null;
                yield break;
            }

            Debug.LogWarning("Player not found. Trying again...");
            yield return new WaitForSeconds(2f);
        }
    }

    /// <summary>
    /// One iteration is one attack cycle. The loop exits only when the cached player Transform
    /// becomes null, for example after the player object is destroyed.
    /// </summary>
    private IEnumerator ShootAtPlayer()
    {
        while (true)
        {
            yield return new WaitForSeconds(shootInterval);

            if (playerTransform == null)
            {
                break;
            }

            // TypeH enemies are never stopped or resumed here, so they keep moving while they
            // shoot.
            if (enemyMovement != null && enemyMovement.movementType != EnemyMovement.MovementType.TypeH)
            {
                // 如果敵人是 F 類型，顯示警告
                if (enemyMovement.movementType == EnemyMovement.MovementType.TypeF)
                {
                    ShowWarningSprite();
                }

                enemyMovement.StopMovement(); // 停止移動
            }

            // 播放射擊動畫
            if (bulletPattern == BulletPattern.Fire)
            {
                IsShooting = true;
                // Yields on FirePattern itself, so the cycle waits for the whole volley: 0.7 + 10
                // × 0.2 + 1 = 3.7 s for a TypeI enemy.
                yield return FirePattern(); // 由 FirePattern 控制動畫

                IsShooting = false;
            }
            else
            {
                // 其他子彈的發射邏輯
                yield return new WaitForSeconds(1f);
                IsShooting = true; // 設置為發射狀態
                Shoot();
                yield return new WaitForSeconds(1f);
                IsShooting = false; // 發射結束
            }


            // Resumes movement after either branch, matching the StopMovement call above for every
            // type except TypeH.
            if (enemyMovement != null)
            {
                if (enemyMovement.movementType != EnemyMovement.MovementType.TypeH)
                {
                    enemyMovement.ResumeMovement();
                }
            }
        }

        // 結束當前協程
        if (shootAtPlayerCoroutine != null)
        {
            StopCoroutine(shootAtPlayerCoroutine);
            shootAtPlayerCoroutine = null; // 確保可重新啟動
        }

        // 啟動新的 FindPlayer 協程
        if (findPlayerCoroutine == null)
        {
            // The search restarts with its 1 s initial delay. The null check keeps a second
            // FindPlayer from running alongside a live one.
            findPlayerCoroutine = StartCoroutine(FindPlayer());
        }
    }

    /// <summary>
    /// Does nothing when warningSprite is unassigned. The warning object is parented to nothing, so
    /// it stays where the enemy was when the warning appeared.
    /// </summary>
    private void ShowWarningSprite()
    {
        if (warningSprite != null)
        {
            GameObject warningObject = new GameObject("WarningSprite");
            SpriteRenderer spriteRenderer = warningObject.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = warningSprite;
            // Order 10 draws the warning above renderers on lower orders in the same sorting
            // layer.
            spriteRenderer.sortingOrder = 10;

            warningObject.transform.position = transform.position + warningSpriteOffset;
            warningObject.transform.rotation = Quaternion.Euler(warningSpriteRotation);

            // Started on this enemy rather than on the warning object. ApplyEffects therefore
            // checks for a destroyed renderer on every frame.
            StartCoroutine(ApplyEffects(spriteRenderer));

            var rotateSprite = warningObject.AddComponent<RotateSprite>();
            rotateSprite.rotationSpeed = rotationSpeed;

            PlayWarningSound();
            // Lifetime covers what ApplyEffects runs: fade-in, hold and fade-out (0.5 + 1 + 0.5 =
            // 2 s with defaults).
            Destroy(warningObject, warningDuration + 2f * fadeDuration);
        }
    }

    /// <summary>
    /// Fade-in, hold, fade-out. Alpha goes 0 → 1 → 0 and scale goes 0.5 → 1 → 0.5. With
    /// fadeDuration 0.5, 0.25 s into the fade-in gives progress 0.5, alpha 0.5 and scale 0.75. When
    /// fadeDuration is 0 or less, both loops are skipped and only the hold runs.
    /// </summary>
    private IEnumerator ApplyEffects(SpriteRenderer renderer)
    {
        float elapsedTime = 0f;
        float startScale = 0.5f;
        float endScale = 1f;

        // Stops early if the warning object was destroyed, for example when its Destroy timer ends
        // first.
        while (elapsedTime < fadeDuration)
        {
            if (renderer == null)
                yield break;

            elapsedTime += Time.deltaTime;
            float progress = Mathf.Clamp01(elapsedTime / fadeDuration);

            renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, progress);

            float scale = Mathf.Lerp(startScale, endScale, progress);
            renderer.transform.localScale = new Vector3(scale, scale, 1);

            yield return null;
        }

        yield return new WaitForSeconds(warningDuration);

        elapsedTime = 0f;
        while (elapsedTime < fadeDuration)
        {
            if (renderer == null)
                yield break;

            elapsedTime += Time.deltaTime;
            float progress = Mathf.Clamp01(1 - elapsedTime / fadeDuration);

            renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, progress);

            // Here 1 - progress equals elapsed/fadeDuration, so scale moves from endScale back to
            // startScale while alpha falls.
            float scale = Mathf.Lerp(endScale, startScale, 1 - progress);
            renderer.transform.localScale = new Vector3(scale, scale, 1);

            yield return null;
        }
    }

    private void PlayWarningSound()
    {
        if (audioSource != null && warningSound != null)
        {
            // PlayOneShot overlaps with any other clip already playing on this source.
            audioSource.PlayOneShot(warningSound);
        }
    }

    /// <summary>
    /// Gives one bullet a straight velocity along the given direction, normalised to bulletSpeed.
    /// For example, (3, 4) with speed 10 becomes (6, 8).
    /// </summary>
    public void Shoot(Vector2 direction)
    {
        Vector2 fireDirection = (playerTransform.position + Vector3.up * 5f - transform.position).normalized;

        if (enemyBulletPrefab == null)
        {
            Debug.LogError("Enemy Bullet prefab is not assigned.");
            return;
        }

        GameObject bullet = Instantiate(enemyBulletPrefab, transform.position, Quaternion.identity);
        Rigidbody2D rb = bullet.GetComponent<Rigidbody2D>();

        // A prefab without a Rigidbody2D still spawns a bullet, but it gets no velocity.
        if (rb != null)
        {
            rb.velocity = direction.normalized * bulletSpeed;
        }

        if (soundEffectPlayer != null)
        {
            soundEffectPlayer.PlayShootSound();
        }
    }

    /// <summary>
    /// The bullet is created before the pattern is chosen. Patterns that spawn their own bullets
    /// (Laser, Grid, Spread, Fire, Explosive, Super) destroy this first one.
    /// </summary>
    public void Shoot()
    {
        if (enemyBulletPrefab == null)
        {
            Debug.LogError("Enemy Bullet prefab is not assigned.");
            return;
        }

        if (playerTransform == null)
        {
            Debug.LogWarning("Player not found. Bullet not fired.");
            return;
        }

        Vector2 direction = (playerTransform.position - transform.position).normalized;

        EnemyMovement enemyMovement = GetComponent<EnemyMovement>();
        if (enemyMovement == null)
        {
            Debug.LogError("EnemyMovement component is not found.");
            return;
        }

        GameObject bullet = Instantiate(enemyBulletPrefab, transform.position, Quaternion.identity);
        Rigidbody2D rb = bullet.GetComponent<Rigidbody2D>();
        SpriteRenderer spriteRenderer = bullet.GetComponent<SpriteRenderer>();

        // Without a Rigidbody2D no pattern runs: the bullet stays where it spawned and no sound
        // plays.
        if (rb != null)
        {
            switch (bulletPattern)
            {
                case BulletPattern.Straight:
                    rb.velocity = direction * bulletSpeed;
                    break;

                case BulletPattern.Wave:
                    StartCoroutine(WavePattern(rb, direction));
                    break;

                case BulletPattern.Random:
                    rb.velocity = Random.insideUnitCircle.normalized * bulletSpeed;
                    break;

                case BulletPattern.Spiral:
                    StartCoroutine(SpiralPattern(rb, direction));
                    break;

                case BulletPattern.Laser:
                    Destroy(bullet);
                    StartCoroutine(LaserPattern(direction));
                    break;

                case BulletPattern.Homing:
                    StartCoroutine(HomingPattern(rb));
                    break;

                case BulletPattern.Grid:
                    Destroy(bullet);
                    StartCoroutine(GridPattern());
                    break;

                case BulletPattern.Spread:
                    Destroy(bullet);
                     StartCoroutine(SpreadPattern(direction));
                    break;
                // ShootAtPlayer never reaches this case, because it runs FirePattern directly for
                // the Fire pattern.
                case BulletPattern.Fire:
                    Destroy(bullet);
                    StartCoroutine(FirePattern());
                    break;
                case BulletPattern.Explosive:
                    Destroy(bullet);
                    StartCoroutine(ExplosivePattern());
                    break;
                case BulletPattern.Lock:
                    StartCoroutine(LockPattern(rb));
                    break;
                case BulletPattern.Super:
                    Destroy(bullet);
                    StartCoroutine(SuperPattern(direction));
                    break;

            }

            if (soundEffectPlayer != null)
            {
                soundEffectPlayer.PlayShootSound();
            }

            // Mirrors this bullet's sprite when the player is to the right of the enemy. The
            // Destroy calls above take effect at the end of the frame, so the flag is still set on
            // a discarded bullet.
            if (spriteRenderer != null && playerTransform.position.x > transform.position.x)
            {
                spriteRenderer.flipX = true;
            }
        }
    }

    /// <summary>
    /// Runs each frame until the bullet is destroyed. The sine offset is added to x only and the
    /// result is renormalised, so speed stays bulletSpeed. For example, direction (0, -1) with
    /// offset 0.5 gives about (0.447, -0.894).
    /// </summary>
    private IEnumerator WavePattern(Rigidbody2D bulletRb, Vector2 direction)
    {
        float time = 0f;

        while (bulletRb != null)
        {
            float waveOffset = Mathf.Sin(time * waveFrequency) * waveMagnitude;

            Vector2 waveDirection = new Vector2(direction.x + waveOffset, direction.y).normalized;

            bulletRb.velocity = waveDirection * bulletSpeed;

            time += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// The heading starts at angle 0 (world right) and turns 3 degrees per frame, either clockwise
    /// or counter-clockwise with equal chance. At 60 frames per second that is 180 degrees per
    /// second, so one full circle takes 2 s.
    /// </summary>
    private IEnumerator SpiralPattern(Rigidbody2D bulletRb, Vector2 direction)
    {
        float angle = 0f;
        bool rightTurn = Random.value > 0.5f;

        while (bulletRb != null)
        {
            angle += rightTurn ? 3f : -3f;
            float radian = angle * Mathf.Deg2Rad;

            Vector2 spiralDirection = new Vector2(Mathf.Cos(radian), Mathf.Sin(radian)).normalized;
            bulletRb.velocity = spiralDirection * bulletSpeed;

            yield return null;
        }
    }

    /// <summary>
    /// Fires a stream of bullets at double speed, one every 0.1 s for about 1 s, each living 0.5 s.
    /// The aim is fixed at the direction passed in.
    /// </summary>
    private IEnumerator LaserPattern(Vector2 direction)
    {
        float shootingDuration = 1f;
        float intervalBetweenShots = 0.1f;
        float totalTime = 0f;
        float intervalAfterShooting = 30f;

        while (totalTime < shootingDuration)
        {
            GameObject bullet = Instantiate(enemyBulletPrefab, transform.position, Quaternion.identity);
            Rigidbody2D rb = bullet.GetComponent<Rigidbody2D>();

            if (rb != null)
            {
                rb.velocity = direction * bulletSpeed * 2f;

                // Keeps this enemy's own collider from hitting the stream, since every bullet
                // spawns at the enemy's position.
                Physics2D.IgnoreCollision(bullet.GetComponent<Collider2D>(), GetComponent<Collider2D>());

                // A near-zero velocity, for example when bulletSpeed is 0, removes the bullet at
                // once instead of leaving it in place for 0.5 s.
                if (rb.velocity.magnitude <= 0.3f)
                {
                    Destroy(bullet);
                }
                else
                {
                    Destroy(bullet, 0.5f);
                }
            }

            totalTime += intervalBetweenShots;
            yield return new WaitForSeconds(intervalBetweenShots);
        }

        yield return new WaitForSeconds(intervalAfterShooting);
    }

    /// <summary>
    /// After 0.1 s the bullet is re-aimed at the player every frame at one third of bulletSpeed
    /// (3.33 with the default of 10). When the player is lost, the bullet keeps its last velocity.
    /// </summary>
    private IEnumerator HomingPattern(Rigidbody2D bulletRb)
    {
        yield return new WaitForSeconds(0.1f);

        while (bulletRb != null && playerTransform != null)
        {
            Vector2 direction = ((Vector2)playerTransform.position - bulletRb.position).normalized;
            bulletRb.velocity = direction * (bulletSpeed / 3);
            yield return null;
        }
    }

    /// <summary>
    /// Fires a ring of 8 bullets 45 degrees apart, starting at world right, at one third of
    /// bulletSpeed. After 2 s it destroys the ones that remain.
    /// </summary>
    private IEnumerator GridPattern()
    {
        int bulletCount = 8;
        float angleStep = 360f / bulletCount;
        float angle = 0f;

        List<GameObject> bullets = new List<GameObject>();

        Collider2D bossCollider = GetComponent<Collider2D>();

        for (int i = 0; i < bulletCount; i++)
        {
            float radian = angle * Mathf.Deg2Rad;
            Vector2 direction = new Vector2(Mathf.Cos(radian), Mathf.Sin(radian)).normalized;

            GameObject bullet = Instantiate(enemyBulletPrefab, transform.position, Quaternion.identity);
            Rigidbody2D rb = bullet.GetComponent<Rigidbody2D>();
            Collider2D bulletCollider = bullet.GetComponent<Collider2D>();

            // A bullet missing either component is not tracked, so it is not destroyed by this
            // pattern after 2 s.
            if (rb != null && bulletCollider != null)
            {
                rb.velocity = direction * bulletSpeed / 3;
                bullets.Add(bullet);

                Physics2D.IgnoreCollision(bulletCollider, bossCollider);
            }

            angle += angleStep;
        }

        yield return new WaitForSeconds(2f);

        foreach (GameObject bullet in bullets)
        {
            if (bullet != null)
            {
                Destroy(bullet);
            }
        }
    }

    /// <summary>
    /// Spawns spreadBulletCount bullets in a row at random x across one view width around the
    /// player. After 2 s each one falls straight down after its own delay. For orthographicSize 5
    /// and a 16:9 aspect, width is about 17.78, so x is within player.x ± 8.89.
    /// </summary>
    private IEnumerator SpreadPattern(Vector2 direction)
    {
        Camera mainCamera = Camera.main;
        float screenHeight = 2f * mainCamera.orthographicSize;
        float screenWidth = screenHeight * mainCamera.aspect;

        bullets.Clear();

        Vector3 playerPosition = playerTransform.position;

        for (int i = 0; i < spreadBulletCount; i++)
        {
            // The spawn y is half the view height in world space, not an offset from the camera.
            // Size 5 gives y = 5.
            Vector3 spawnPosition = new Vector3(
                Random.Range(playerPosition.x - screenWidth / 2, playerPosition.x + screenWidth / 2),
                screenHeight / 2,
                0f
            );

            GameObject bullet = Instantiate(enemyBulletPrefab, spawnPosition, Quaternion.identity);
            bullet.SetActive(true);

            Rigidbody2D rb = bullet.GetComponent<Rigidbody2D>();

            if (rb != null)
            {
                rb.velocity = Vector2.zero;
                // Non-kinematic and simulated, so the physics step moves the bullets. Until
                // DelayedFall sets a velocity, only gravity, through the body's gravityScale, can
                // move them.
                rb.isKinematic = false;
                rb.simulated = true;

                bullets.Add(rb);
            }
            else
            {
                Debug.LogWarning("Rigidbody2D not found on bullet prefab.");
            }
        }

        // Iterates the shared field list as it stands after the wait, which may hold bullets from
        // a later Spread or Super call.
        yield return new WaitForSeconds(2f);

        foreach (Rigidbody2D bulletRb in bullets)
        {
            if (bulletRb != null)
            {
                float delay = Random.Range(0f, 1f);
                float fallSpeed = Random.Range(5f, 10f);

                StartCoroutine(DelayedFall(bulletRb, delay, fallSpeed));
            }
        }
    }

    /// <summary>
    /// Replaces the velocity once with a steady downward speed. Physics, such as gravity, may
    /// change it afterwards.
    /// </summary>
    private IEnumerator DelayedFall(Rigidbody2D rb, float delay, float fallSpeed)
    {
        yield return new WaitForSeconds(delay);

        // A bullet destroyed during the wait is left alone.
        if (rb != null)
        {
            rb.velocity = Vector2.down * fallSpeed;
        }
    }

    /// <summary>
    /// Uses the AudioSource prepared in Start, so the clip overlaps any sound already playing.
    /// </summary>
    public void PlayFireSound()
    {
        if (fireSound != null)
        {
            audioSource.PlayOneShot(fireSound);
        }
    }

    /// <summary>
    /// One volley per call, so the caller's yield returns. Only TypeI enemies fire: the volley
    /// waits for movement to end, plays the animation, and 0.7 s later shoots 10 double-size
    /// bullets 0.2 s apart, followed by a 1 s rest.
    /// </summary>
    private IEnumerator FirePattern()
    {
        // Sets speed to zero on every call, whatever the movement type, and nothing in this class
        // sets it back.
        enemyMovement.speed = 0;
        while (true)
        {
            if (enemyMovement != null && enemyMovement.movementType == EnemyMovement.MovementType.TypeI)
            {
                while (enemyMovement.IsMoving) // 檢查是否正在移動
                {
                    yield return null; // 等待目前的移動結束
                }

                if (playerTransform != null)
                {
                    // Aim and spawn point are captured before the 0.7 s wind-up. All 10 bullets
                    // fly toward where the player was when the animation started.
                    Vector2 direction = ((Vector2)playerTransform.position - (Vector2)transform.position).normalized;
                    Vector3 fireShootPosition = transform.position + FireShootPositionOffset;

                    if (animator != null && !string.IsNullOrEmpty(fireAnimationTrigger))
                    {
                        animator.SetTrigger(fireAnimationTrigger);
                    }

                    yield return new WaitForSeconds(0.7f);

                    // 播放音效
                    if (audioSource != null && fireSound != null)
                    {
                        audioSource.PlayOneShot(fireSound);
                    }

                    // 發射子彈
                    for (int i = 0; i < 10; i++) // 每次射出 10 發子彈
                    {
                        GameObject bullet = Instantiate(enemyBulletPrefab, fireShootPosition, Quaternion.identity);
                        Rigidbody2D rb = bullet.GetComponent<Rigidbody2D>();

                        if (rb != null)
                        {
                            rb.velocity = direction * bulletSpeed;
                            // Doubles the bullet's size. The particle system, if present, gets a
                            // random start size between the two constants.
                            bullet.transform.localScale = new Vector3(2f, 2f, 1f);
                            ParticleSystem particleSystem = bullet.GetComponent<ParticleSystem>();
                            if (particleSystem != null)
                            {
                                var mainModule = particleSystem.main;
                                mainModule.startSize = new ParticleSystem.MinMaxCurve(0.5f, 0.1f);  // 隨機大小
                                particleSystem.Play();
                            }
                        }

                        yield return new WaitForSeconds(0.2f); // 每發子彈之間的延遲
                    }

                    if (animator != null && !string.IsNullOrEmpty(idleAnimationTrigger))
                    {
   
                        animator.SetTrigger(idleAnimationTrigger);
                    }
                    else
                    {
                        Debug.LogError("Animator or idleAnimationTrigger is null");
                    }
                }

                yield return new WaitForSeconds(1f);
            }

            else
            {
                yield return new WaitForSeconds(0.1f);
            }

            // The next volley comes with the next shooting cycle.
            yield break;
        }

    }

    /// <summary>
    /// Only TypeO enemies fire. Each burst aims up-left at 50-80 degrees from world left, never at
    /// the player. The endTime window is 0.2 s and there is a 0.2 s wait after the first bullet, so
    /// a burst usually holds one bullet, followed by a 10 s rest. One burst per call.
    /// </summary>
    private IEnumerator ExplosivePattern()
    {
        while (true)
        {
            // Only TypeO enemies fire. Other types wait 0.1 s and the call ends.
            if (enemyMovement != null && enemyMovement.movementType == EnemyMovement.MovementType.TypeO)
            {
                while (enemyMovement.IsMoving) // 等待目前的移動結束
                {
                    yield return null;
                }

                if (playerTransform != null)
                {
                    // 開火位置的偏移量
                    Vector3 fireShootPosition = transform.position + FireShootPositionOffset;

                    // 開火前等待 0.7 秒
                    yield return new WaitForSeconds(0.7f);

                    // 播放音效
                    if (audioSource != null && fireSound != null)
                    {
                        audioSource.PlayOneShot(fireSound);
                    }

                    // 定義射擊持續時間
                    float shootingDuration = 0.2f;  // 射擊持續 0.2 秒
                    float endTime = Time.time + shootingDuration;
                    int bulletCount = 0;

                    // 不斷射擊直到時間結束
                    while (Time.time < endTime && bulletCount < 3)  // 最多射擊3發子彈
                    {
                        // 射擊子彈
                        GameObject bullet = Instantiate(enemyBulletPrefab, fireShootPosition, Quaternion.identity);
                        Rigidbody2D rb = bullet.GetComponent<Rigidbody2D>();

                        if (rb != null)
                        {
                            // 子彈斜向射擊
                            float angle = Random.Range(50f, 80f);
                            // Rotating world left by +50 to +80 degrees about z points the bullet
                            // down and to the left. For example, 60 degrees gives about (-0.5,
                            // -0.866).
                            Vector2 fireDirection = Quaternion.Euler(0, 0, angle) * Vector2.left;
                            rb.velocity = fireDirection * bulletSpeed;
                        }

                        bulletCount++;
                        yield return new WaitForSeconds(0.2f);  // 每顆子彈之間的間隔為 0.2 秒
                    }
                }

                // 發射後休息 10 秒
                yield return new WaitForSeconds(10f);
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
            }

            // Shoot starts this every shooting cycle, so each call ends after its burst.
            yield break;
        }
    }

    /// <summary>
    /// Sets the bullet's velocity once, toward a point 3 units above the player, at bulletSpeed. It
    /// is not re-aimed afterwards, and it gets no velocity when the player is gone.
    /// </summary>
    private IEnumerator LockPattern(Rigidbody2D bulletRb)
    {
        if (playerTransform != null)
        {
            Vector2 direction = ((Vector2)(playerTransform.position + Vector3.up * 3f) - (Vector2)transform.position).normalized;
            bulletRb.velocity = direction * bulletSpeed;
        }

        yield break;
    }

    /// <summary>
    /// Spawns spreadBulletCount bullets around the enemy's magic circle, or at the enemy when there
    /// is none. After 1.3 s each surviving bullet is sent toward the player's position at that
    /// moment, or toward the world origin if the player is gone.
    /// </summary>
    private IEnumerator SuperPattern(Vector2 direction)
    {
        Camera mainCamera = Camera.main;
        float screenHeight = 2f * mainCamera.orthographicSize;
        float screenWidth = screenHeight * mainCamera.aspect;

        // 子彈射擊的角度範圍
        float angleRange = 360f;
        // The bullets share the full turn evenly, 360 / spreadBulletCount degrees apart.
        float angleStep = angleRange / spreadBulletCount;

        bullets.Clear();

        // 確保敵人已經生成了魔法陣，並獲取魔法陣的位置
        Vector3 magicCirclePosition = Vector3.zero;
        if (enemyMovement.currentMagicCircleInstance != null)
        {
            // 使用魔法陣的位置作為射擊位置
            magicCirclePosition = enemyMovement.currentMagicCircleInstance.transform.position;
        }
        else
        {
            Debug.LogWarning("Magic Circle is not active or missing!");
            magicCirclePosition = transform.position;  // 如果沒有找到魔法陣，使用敵人自身的位置
        }

        for (int i = 0; i < spreadBulletCount; i++)
        {
            // 計算射擊方向（扇形射擊）
            float angle = -angleRange + angleStep * i;
            // The base vector (-1, 1) is not normalised, so the opening speed is about 1.41 ×
            // bulletSpeed, up and to the left for the first bullet.
            Vector2 shootDirection = (Quaternion.Euler(0, 0, angle) * (Vector2.up + Vector2.left));

            // 在魔法陣的位置創建子彈
            GameObject bullet = Instantiate(enemyBulletPrefab, magicCirclePosition, Quaternion.identity);
            bullet.SetActive(true); // 啟用子彈

            // 獲取子彈的剛體元件
            Rigidbody2D rb = bullet.GetComponent<Rigidbody2D>();

            if (rb != null)
            {
                rb.velocity = shootDirection * bulletSpeed;
                rb.isKinematic = false;  // 確保剛體不是運動學剛體
                rb.simulated = true;     // 確保剛體模擬啟用

                // 將子彈加入列表
                bullets.Add(rb);
            }
            else
            {
                Debug.LogWarning("Rigidbody2D not found on bullet prefab.");
            }
        }    // 等待 1.3 秒後讓子彈向玩家移動（鎖定玩家）
        yield return new WaitForSeconds(1.3f);

        // 鎖定玩家目前的位置
        Vector2 playerPosition = playerTransform != null ? (Vector2)playerTransform.position : Vector2.zero;

        foreach (Rigidbody2D bulletRb in bullets)
        {
            if (bulletRb != null)
            {
                // 子彈向玩家方向直接移動
                Vector2 directionToPlayer = (playerPosition - bulletRb.position).normalized;

                // 設置子彈朝向玩家的速度
                bulletRb.velocity = directionToPlayer * bulletSpeed;
            }
        }
    }

    /// <summary>
    /// Added to each warning sprite. It spins the object about its own z axis at rotationSpeed
    /// degrees per second, independent of frame rate.
    /// </summary>
    public class RotateSprite : MonoBehaviour
    {
        public float rotationSpeed = 100f;

        void Update()
        {
            transform.Rotate(Vector3.forward, rotationSpeed * Time.deltaTime);
        }
    }

}
