using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Movement = EnemyMovement.MovementType;
using Pattern = EnemyShooting.BulletPattern;

public class EnemyTests : GameTest
{
    [Fact]
    public void TheBossBarFollowsItsHitPointsAndBelowHalfItWarnsAndSummonsSixFromTheMagicCircle()
    {
        GameObject boss = Boss();
        Enemy enemy = boss.GetComponent<Enemy>();
        Slider bar = boss.GetComponentInChildren<Slider>();
        for (int i = 0; i < 40 && enemy.hitPoints == 20; i++)
        {
            Run("press X", "frames 29");
        }
        Assert.Equal(19f, bar.value);
        Assert.Equal(20f, bar.maxValue);
        while (enemy.hitPoints > 10)
        {
            enemy.TakeDamage(Vector2.right);
        }
        Run("frames 1");
        Assert.Equal(10f, bar.value);
        enemy.TakeDamage(Vector2.right);
        Assert.True(RunUntil(() => GameObject.Find("Familiar(Clone)") != null, 1200));
        Vector2 circle = boss.GetComponent<EnemyMovement>().currentMagicCircleInstance.transform.position;
        Transform[] familiars = Named("Familiar(Clone)");
        Assert.Equal(6, familiars.Length);
        Assert.All(familiars, f => Assert.InRange(Vector2.Distance(f.position, circle), 0f, 0.1f));
    }

    [Fact]
    public void TheMagicCircleSpinsAndScrollsItsTextureAndTheHealthBarFacesTheCamera()
    {
        Boss();
        Assert.True(RunUntil(() => GameObject.Find("MagicCircle(Clone)") != null, 1500));
        GameObject circle = GameObject.Find("MagicCircle(Clone)");
        Func<double> turn = () =>
        {
            Vector3 up = circle.transform.rotation * Vector3.up;
            return Math.Atan2(-up.x, up.y) * 180 / Math.PI;
        };
        double turned = turn();
        Vector2 offset = circle.GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
        Camera.main.transform.rotation = Quaternion.Euler(0f, 0f, 30f);
        Run("frames 30");
        Assert.Equal(50, turn() - turned, 0.5);
        Assert.Equal(0.25f, circle.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").y - offset.y, 0.005f);
        Assert.Equal(Camera.main.transform.rotation, GameObject.Find("HealthBar").transform.rotation);
    }

    [Fact]
    public void TheBossShowsItsHalfMessageAtHalfItsHitPointsAndItsLowMessageAtAFifth()
    {
        Enemy boss = Boss().GetComponent<Enemy>();
        Run("frames 1");
        int half = 0, low = 0;
        while (boss.hitPoints > 1)
        {
            boss.TakeDamage(Vector2.right);
            half = half == 0 && GameObject.Find("HalfLifeMessage(Clone)") != null ? boss.hitPoints : half;
            low = low == 0 && GameObject.Find("LowLifeMessage(Clone)") != null ? boss.hitPoints : low;
        }
        Assert.Equal(10, half);
        Assert.Equal(4, low);
        Assert.Single(Named("HalfLifeMessage(Clone)"));
    }

    [Fact]
    public void AnEnemyWithoutSoundsLogsItAndStillDiesAtOnce()
    {
        Load("Stage1");
        GameObject prefab = Walker();
        UnityEngine.Object.DestroyImmediate(prefab.GetComponent<SoundEffectPlayer>());
        Enemy enemy = UnityEngine.Object.Instantiate(prefab, new Vector3(3f, -2.5f, 0f), Quaternion.identity).GetComponent<Enemy>();
        string log = Logged(() => Run("frames 1"));
        Assert.Contains("Error: SoundEffectPlayer component is missing on Walker(Clone)", log);
        enemy.TakeDamage(Vector2.right);
        enemy.TakeDamage(Vector2.right);
        Run("frames 1");
        Assert.True(enemy == null);
        Assert.Equal(70, GameManager.instance.GetScore());
    }

    [Fact]
    public void AWalkerStandsJumpsWhenThePlayerJumpsLandsBackAndWalksOn()
    {
        Load("Stage1");
        Transform walker = UnityEngine.Object.Instantiate(Walker(), new Vector3(-8f, -2.5f, 0f), Quaternion.identity).transform;
        Run("frames 30");
        Assert.Equal(-3f, walker.position.y, 3);
        Run("press UpArrow");
        float highest = walker.position.y;
        Assert.True(RunUntil(() => (highest = Math.Max(highest, walker.position.y)) > 0f && walker.position.y < -2.9f, 300));
        float landed = walker.position.x;
        Run("frames 30");
        Assert.Equal(-3f, walker.position.y, 3);
        Assert.True(walker.position.x > landed + 0.5f);
    }

    // A walker beside the player, at its height, stays on the ground rather than jumping down through it.
    [Fact]
    public void AWalkerBesideThePlayerStaysOnTheGround()
    {
        Load("Stage1");
        Transform walker = UnityEngine.Object.Instantiate(Walker(), new Vector3(-3f, -2.5f, 0f), Quaternion.identity).transform;
        Assert.False(RunUntil(() => walker.position.y < -3.2f, 300), walker.position.ToString());
    }

    // Off the screen, EnemyManager puts an enemy back at an edge at any height; a charger then falls to the
    // ground, where the player's shots reach it.
    [Fact]
    public void AChargerOffTheScreenComesBackAtAnEdgeAndFallsToTheGround()
    {
        GameObject prefab = Prefab(e => e.GetComponent<EnemyMovement>().movementType == Movement.TypeC);
        Transform charger = UnityEngine.Object.Instantiate(prefab, new Vector3(0f, 8f, 0f), Quaternion.identity).transform;
        Run("frames 1");
        Assert.Equal(Camera.main.orthographicSize * Camera.main.aspect, Math.Abs(charger.position.x), 2);
        Assert.True(RunUntil(() => Math.Abs(charger.position.y + 3f) < 0.05f, 120), charger.position.ToString());
    }

    // The boss stays at its home through its fade-in and drift, and once settled sways 0.2 to 0.8 above it.
    [Fact]
    public void TheBossSettlesAtItsHomeAndSwaysJustAboveIt()
    {
        GameObject prefab = Prefab(e => e.GetComponent<EnemyMovement>().movementType == Movement.TypeK);
        Transform boss = UnityEngine.Object.Instantiate(prefab, new Vector3(-7f, 1f, 0f), Quaternion.identity).transform;
        Run("frames 2");
        Assert.Equal(0f, Vector2.Distance(boss.position, new Vector2(4.5f, -3f)), 3);
        Run("frames 600");
        for (int i = 0; i < 240; i++)
        {
            Run("frames 1");
            Assert.InRange(boss.position.y, -2.81f, -2.19f);
        }
    }

    // A charger put back at the screen's edge charges from there, comes back within the screen and charges
    // again; its stop to shoot ends a charge early, and it comes back from there.
    [Fact]
    public void AChargerAtTheEdgeComesBackWithinTheScreenAndChargesAgain()
    {
        GameObject prefab = Prefab(e => e.GetComponent<EnemyMovement>().movementType == Movement.TypeC);
        Rigidbody2D charger = UnityEngine.Object.Instantiate(prefab, new Vector3(0f, 8f, 0f), Quaternion.identity).GetComponent<Rigidbody2D>();
        Assert.True(RunUntil(() => Math.Abs(charger.velocity.x) > 7f, 300));
        float way = Math.Sign(charger.velocity.x);
        Run("frames 60");
        Assert.True(RunUntil(() => charger.velocity.x * way > 7f, 600), charger.position.ToString());
    }

    // One charge at a time: a charger (here one that does not stop to shoot, under the player on the
    // platform) comes back to within a step of where each charge began, at Stage1's speed as at the default
    // one, whose steps of 1.25 pass the target.
    [Theory]
    [InlineData(0.5f)]
    [InlineData(5f)]
    public void AChargerComesBackToWhereEachChargeBegan(float speed)
    {
        GameObject prefab = Prefab(e => e.GetComponent<EnemyMovement>().movementType == Movement.TypeC);
        prefab.GetComponent<EnemyMovement>().speed = speed;
        UnityEngine.Object.DestroyImmediate(prefab.GetComponent<EnemyShooting>());
        Run("press RightArrow 40", "press UpArrow", "frames 100");
        Rigidbody2D charger = UnityEngine.Object.Instantiate(prefab, new Vector3(6f, -2.5f, 0f), Quaternion.identity).GetComponent<Rigidbody2D>();
        float start = 0f, last = 0f;
        int returns = 0;
        for (int frame = 0; frame < 600; frame++)
        {
            Run("frames 1");
            float v = charger.velocity.x;
            start = v < -7f && last > -7f ? charger.position.x : start;
            if (last > 7f && v < 0.5f)
            {
                Assert.Equal(start, charger.position.x, speed / 4f + 0.1f);
                returns++;
            }
            last = v;
        }
        Assert.True(returns >= 2);
    }

    // From (-7, 1), up and to the left of the player at (-5, -3), each kind as the stages bring it on comes
    // to (x, y) within the frames: walkers, chargers and creepers fall as they go, and a charger charges along
    // the ground into the player; those that place themselves start from their own spawn points.
    [Theory]
    [InlineData(Movement.TypeA, 31, -6.25f, -0.35f)]
    [InlineData(Movement.TypeB, 200, -0.72f, 1f)]
    [InlineData(Movement.TypeC, 210, -6f, -3f)]
    [InlineData(Movement.TypeD, 31, -6.25f, 1f)]
    [InlineData(Movement.TypeE, 61, -8f, 1f)]
    [InlineData(Movement.TypeF, 31, 7.111f, 0f)]
    [InlineData(Movement.TypeG, 80, -5f, 1f)]
    [InlineData(Movement.TypeH, 31, -6.665f, 0.329f)]
    [InlineData(Movement.TypeI, 190, 5f, -1.5f)]
    [InlineData(Movement.TypeJ, 31, -6.5f, -0.35f)]
    [InlineData(Movement.TypeK, 700, 4.5f, -2.5f)]
    [InlineData(Movement.TypeO, 190, 2f, -1.5f)]
    public void EachMovementTypeMovesAsItSays(Movement type, int frames, float x, float y)
    {
        GameObject prefab = Prefab(e => e.GetComponent<EnemyMovement>().movementType == type);
        Transform enemy = UnityEngine.Object.Instantiate(prefab, new Vector3(-7f, 1f, 0f), Quaternion.identity).transform;
        Assert.True(RunUntil(() => Vector2.Distance(enemy.position, new Vector2(x, y)) < 0.1f, frames), enemy.position.ToString());
    }

    // Bullets' speeds and the least angle any moving one makes with the line to the player, a while after a
    // shot by the enemy that fires the pattern in the stages; NaN where the pattern aims at random.
    [Theory]
    [InlineData(Pattern.Straight, 0, new[] { 4f }, 0f)]
    [InlineData(Pattern.Wave, 47, new[] { 4f }, 22.8f)]
    [InlineData(Pattern.Random, 0, new[] { 4f }, float.NaN)]
    [InlineData(Pattern.Spiral, 29, new[] { 4f }, 69.9f)]
    [InlineData(Pattern.Laser, 1, new[] { 8f }, 0f)]
    [InlineData(Pattern.Homing, 30, new[] { 1.33f }, 0f)]
    [InlineData(Pattern.Grid, 1, new[] { 1.33f, 1.33f, 1.33f, 1.33f, 1.33f, 1.33f, 1.33f, 1.33f }, 17.9f)]
    [InlineData(Pattern.Spread, 1, new[] { 0f, 0f, 0f, 0f, 0f }, float.NaN)]
    [InlineData(Pattern.Fire, 120, new[] { 4f, 4f, 4f, 4f, 4f, 4f }, 0f)]
    [InlineData(Pattern.Explosive, 60, new[] { 4f }, float.NaN)]
    [InlineData(Pattern.Lock, 0, new[] { 4f }, 23.4f)]
    [InlineData(Pattern.Super, 1, new[] { 5.66f, 5.66f, 5.66f, 5.66f, 5.66f }, 9f)]
    public void EachShootingPatternFiresItsBullets(Pattern pattern, int frames, float[] speeds, float angle)
    {
        EnemyShooting shooting = Shooter(pattern);
        Vector2 aim = GameManager.instance.playerInstance.transform.position - shooting.transform.position;
        shooting.Shoot();
        Run("frames " + frames);
        Vector2[] fired = GameObject.FindGameObjectsWithTag("EnemyBullet").Select(b => b.GetComponent<Rigidbody2D>().velocity).ToArray();
        Assert.Equal(speeds, fired.Select(v => (float)Math.Round(v.magnitude, 2)).OrderBy(s => s));
        if (!float.IsNaN(angle))
        {
            Func<Vector2, double> toLine = v => Math.Acos(Math.Min(1, Math.Abs(aim.x * v.x + aim.y * v.y) / (aim.magnitude * v.magnitude))) * 180 / Math.PI;
            Assert.Equal(angle, fired.Where(v => v != Vector2.zero).Min(toLine), 0.5);
        }
    }

    // The boss's Super volley sends its five bullets five ways, 72 degrees apart.
    [Fact]
    public void TheSuperVolleySharesTheFullTurnAmongItsBullets()
    {
        Shooter(Pattern.Super).Shoot();
        Run("frames 1");
        double[] headings = GameObject.FindGameObjectsWithTag("EnemyBullet").Select(b => b.GetComponent<Rigidbody2D>().velocity)
            .Select(v => (Math.Atan2(v.y, v.x) * 180 / Math.PI + 360) % 360).OrderBy(a => a).ToArray();
        Assert.Equal(5, headings.Length);
        Assert.All(headings.Zip(headings.Skip(1), (a, b) => b - a), gap => Assert.Equal(72, gap, 0.5));
    }

    [Theory]
    [InlineData("bullet", "Enemy Bullet prefab is not assigned.", 0)]
    [InlineData("movement", "EnemyMovement component is not found.", 0)]
    [InlineData("animator", "Animator component is missing!", 1)]
    public void AShooterMissingAPartLogsItAndFiresOnlyIfItCan(string missing, string error, int bullets)
    {
        string log = Logged(() =>
        {
            EnemyShooting shooting = Shooter(Pattern.Straight, missing == "animator");
            if (missing == "bullet")
            {
                shooting.enemyBulletPrefab = null;
            }
            if (missing == "movement")
            {
                UnityEngine.Object.DestroyImmediate(shooting.GetComponent<EnemyMovement>());
            }
            shooting.Shoot();
        });
        Assert.Contains("Error: " + error, log);
        Assert.Equal(bullets, GameObject.FindGameObjectsWithTag("EnemyBullet").Length);
    }

    // With the wanderer, which keeps to the right: a walker walks into the respawned player and kills him
    // before its next shot.
    [Fact]
    public void AnEnemyOnScreenWhenThePlayerDiesShootsAgainAfterTheRespawn()
    {
        EnemyShooting shooting = Shooter(Pattern.Spread);
        PlayerController player = GameManager.instance.playerInstance.GetComponent<PlayerController>();
        player.HandlePlayerDeath();
        Assert.True(RunUntil(() => player == null, 70));
        Assert.True(RunUntil(() => shooting.IsShooting, 600));
    }

    // A caster's volley ends its shooting cycle: it moves again, and after the player dies during a volley it
    // finds the respawned one and fires at it.
    [Fact]
    public void ACasterEndsEachVolleyAndFiresAgainAfterTheRespawn()
    {
        EnemyShooting shooting = Shooter(Pattern.Fire);
        Assert.True(RunUntil(() => GameObject.FindGameObjectWithTag("EnemyBullet") != null, 600));
        GameManager.instance.playerInstance.GetComponent<PlayerController>().HandlePlayerDeath();
        Assert.True(RunUntil(() => !shooting.IsShooting, 300));
        Assert.True(shooting.GetComponent<EnemyMovement>().enabled);
        Assert.True(RunUntil(() => GameObject.FindGameObjectWithTag("EnemyBullet") == null, 600));
        Assert.True(RunUntil(() => GameObject.FindGameObjectWithTag("EnemyBullet") != null, 900));
    }

    // BossRUSH's bomber, alone once the caster is gone, fires one burst a shooting cycle: its bursts, which
    // fall steeply to the left, come at least four seconds apart.
    [Fact]
    public void TheBomberFiresOneBurstEachShootingCycle()
    {
        Load("BossRUSH");
        Assert.True(RunUntil(() => GameObject.Find("Caster(Clone)") != null, 600));
        UnityEngine.Object.Destroy(GameObject.Find("Caster(Clone)"));
        List<int> bursts = new List<int>();
        HashSet<GameObject> seen = new HashSet<GameObject>();
        for (int frame = 0; frame < 2400; frame++)
        {
            Run("frames 1");
            foreach (GameObject bullet in GameObject.FindGameObjectsWithTag("EnemyBullet").Where(seen.Add))
            {
                Vector2 v = bullet.GetComponent<Rigidbody2D>().velocity;
                if (v.y < -Math.Abs(v.x))
                {
                    bursts.Add(frame);
                }
            }
        }
        Assert.True(bursts.Count >= 6, bursts.Count.ToString());
        Assert.All(bursts.Zip(bursts.Skip(1), (a, b) => b - a), gap => Assert.True(gap >= 240, string.Join(" ", bursts)));
    }

    [Fact]
    public void EnemiesPassThroughTheGroundAndEachOther()
    {
        Load("Stage1");
        int enemy = LayerMask.NameToLayer("Enemy");
        Assert.True(Physics2D.GetIgnoreLayerCollision(enemy, enemy));
        Assert.True(Physics2D.GetIgnoreLayerCollision(enemy, LayerMask.NameToLayer("Ground")));
        Assert.False(Physics2D.GetIgnoreLayerCollision(enemy, LayerMask.NameToLayer("Player")));
    }

    // A spawner brings on the wave's four walkers two by two, then waits for the next wave.
    [Fact]
    public void ASpawnerSpawnsTheWaveOnceAndWaitsForTheNext()
    {
        Load("Stage1");
        EnemySpawner spawner = new GameObject("EnemySpawner").AddComponent<EnemySpawner>();
        spawner.spawnPositions = new[] { new Vector2(5.5f, -2.5f), new Vector2(7f, -2.5f) };
        Run("frames 300");
        Assert.Equal(4, Named("Walker(Clone)").Length);
    }

    // The stages' enemy that fires the pattern (a Stage1 walker with it otherwise), put at the right, once it
    // has found the player.
    static EnemyShooting Shooter(Pattern pattern, bool withoutAnimator = false)
    {
        GameObject prefab = Prefab(e => e.GetComponent<EnemyShooting>().bulletPattern == pattern);
        if (withoutAnimator)
        {
            UnityEngine.Object.DestroyImmediate(prefab.GetComponent<Animator>());
        }
        EnemyShooting shooting = UnityEngine.Object.Instantiate(prefab, new Vector3(3f, 0.5f, 0f), Quaternion.identity).GetComponent<EnemyShooting>();
        Run("frames 70");
        return shooting;
    }

    // The first enemy of Stage1's or else BossRUSH's waves that matches, with its stage loaded.
    static GameObject Prefab(Func<GameObject, bool> match)
    {
        foreach (string scene in new[] { "Stage1", "BossRUSH" })
        {
            Load(scene);
            GameObject enemy = UnityEngine.Object.FindObjectOfType<EnemyManager>().enemyWaves
                .SelectMany(w => new[] { w.enemyPrefab, w.additionalEnemyPrefab }).FirstOrDefault(e => e != null && match(e));
            if (enemy != null)
            {
                return enemy;
            }
        }
        throw new InvalidOperationException("No enemy of the stages matches.");
    }

    // BossRUSH played to its last wave, the boss, by clearing the funnels before it.
    static GameObject Boss()
    {
        Load("BossRUSH");
        Assert.True(RunUntil(() => GameObject.Find("Bomber(Clone)") != null, 1200));
        KillAll();
        Assert.True(RunUntil(() => GameObject.Find("Boss(Clone)") != null, 900));
        return GameObject.Find("Boss(Clone)");
    }

    static GameObject Walker()
    {
        return UnityEngine.Object.FindObjectOfType<EnemyManager>().enemyWaves[0].enemyPrefab;
    }
}
