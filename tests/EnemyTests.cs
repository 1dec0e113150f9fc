using System;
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
        Load("BossRUSH");
        Assert.True(RunUntil(() => GameObject.Find("Boss(Clone)") != null, 600));
        GameObject boss = GameObject.Find("Boss(Clone)");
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
        Load("BossRUSH");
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
        Load("BossRUSH");
        Assert.True(RunUntil(() => GameObject.Find("Boss(Clone)") != null, 600));
        Enemy boss = GameObject.Find("Boss(Clone)").GetComponent<Enemy>();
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

    // From (-7, 1), up and to the left of the player at (-5, -3), after half a second. The walker falls as it goes.
    [Theory]
    [InlineData(Movement.TypeA, -6.25f, -0.35f)]
    [InlineData(Movement.TypeE, -7.75f, 1f)]
    [InlineData(Movement.TypeH, -6.665f, 0.329f)]
    [InlineData(Movement.TypeF, 7.111f, 0f)]
    [InlineData(Movement.TypeI, 1.75f, 0f)]
    public void EachMovementTypeMovesAsItSays(Movement type, float x, float y)
    {
        Load("Stage1");
        GameObject enemy = UnityEngine.Object.Instantiate(Walker(), new Vector3(-7f, 1f, 0f), Quaternion.identity);
        EnemyMovement movement = enemy.GetComponent<EnemyMovement>();
        movement.movementType = type;
        if (type != Movement.TypeA)
        {
            // The other types fly, as the stage's flyers do.
            enemy.GetComponent<Rigidbody2D>().gravityScale = 0f;
        }
        movement.TypeIspawnPosition = new Vector3(2f, 0f, 0f);
        // TypeI drifts only with the Fire pattern.
        enemy.GetComponent<EnemyShooting>().bulletPattern = Pattern.Fire;
        Run("frames 31");
        Assert.Equal(x, enemy.transform.position.x, 0.05f);
        Assert.Equal(y, enemy.transform.position.y, 0.05f);
    }

    [Theory]
    [InlineData(Pattern.Straight, new[] { 4f })]
    [InlineData(Pattern.Laser, new[] { 0f, 8f })]
    [InlineData(Pattern.Grid, new[] { 0f, 1.33f, 1.33f, 1.33f, 1.33f, 1.33f, 1.33f, 1.33f, 1.33f })]
    [InlineData(Pattern.Spread, new[] { 0f, 0f, 0f, 0f, 0f, 0f })]
    [InlineData(Pattern.Super, new[] { 0f, 5.66f, 5.66f, 5.66f, 5.66f, 5.66f })]
    public void EachShootingPatternFiresItsBullets(Pattern pattern, float[] speeds)
    {
        EnemyShooting shooting = Shooter(pattern);
        shooting.Shoot();
        float[] fired = GameObject.FindGameObjectsWithTag("EnemyBullet")
            .Select(b => (float)Math.Round(b.GetComponent<Rigidbody2D>().velocity.magnitude, 2)).OrderBy(s => s).ToArray();
        Assert.Equal(speeds, fired);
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

    [Fact]
    public void AnEnemyOnScreenWhenThePlayerDiesShootsAgainAfterTheRespawn()
    {
        EnemyShooting shooting = Shooter(Pattern.Straight);
        PlayerController player = GameManager.instance.playerInstance.GetComponent<PlayerController>();
        player.HandlePlayerDeath();
        Assert.True(RunUntil(() => player == null, 70));
        Assert.True(RunUntil(() => shooting.IsShooting, 600));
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

    // A Stage1 walker at the right, once it has found the player.
    static EnemyShooting Shooter(Pattern pattern, bool withoutAnimator = false)
    {
        Load("Stage1");
        GameObject prefab = Walker();
        if (withoutAnimator)
        {
            UnityEngine.Object.DestroyImmediate(prefab.GetComponent<Animator>());
        }
        EnemyShooting shooting = UnityEngine.Object.Instantiate(prefab, new Vector3(3f, -2.5f, 0f), Quaternion.identity).GetComponent<EnemyShooting>();
        shooting.bulletPattern = pattern;
        Run("frames 70");
        return shooting;
    }

    static GameObject Walker()
    {
        return UnityEngine.Object.FindObjectOfType<EnemyManager>().enemyWaves[0].enemyPrefab;
    }
}
