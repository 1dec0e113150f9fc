/*
 * Plays Stage1 and BossRUSH through input and scene objects to test player movement, shooting,
 * damage and respawn, scoring and extra lives, wave progress, pause and game over. The static
 * helpers read what the assertions need: every object of a type, the current player, the score and
 * the count of active life icons. Touch puts an enemy against the player for one frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageTests : GameTest
{
    [Fact]
    public void ArrowsMoveAndFlipThePlayerInsideTheViewUpJumpsAndXFiresNoFasterThanBulletInterval()
    {
        Load("Stage1");
        Transform player = Player().transform;
        // Holding left for 200 frames pins the player at viewport x 0.1; facing left shows as a
        // positive x scale.
        Run("press LeftArrow 200");
        Assert.True(player.localScale.x > 0);
        Assert.Equal(Camera.main.ViewportToWorldPoint(new Vector3(0.1f, 0f, 10f)).x, player.position.x, 3);
        // 10 frames to the right flip the scale negative and move the player off the edge.
        Run("press RightArrow 10");
        Assert.True(player.localScale.x < 0);
        Assert.True(player.position.x > -7f);

        Run("press UpArrow", "frames 20");
        Assert.True(player.position.y > -2f);
        Run("frames 90");
        // 20 frames after the jump the player is above -2, and 90 frames later it is back on the
        // ground at -3.
        Assert.Equal(-3f, player.position.y, 3);

        // The second X, 10 frames after the first, comes too soon, so there is one bullet, flying
        // right as the player now faces.
        Run("press X", "frames 10", "press X");
        Bullet shot = Assert.Single(All<Bullet>());
        Assert.True(shot.GetComponent<Rigidbody2D>().velocity.x > 0);
        // 30 frames after the first shot, X fires again.
        Run("frames 20", "press X");
        Assert.Equal(2, All<Bullet>().Length);
    }

    [Fact]
    public void ThePlayerLandsOnThePlatformFiresFromThereAndDownDropsItThroughToTheGround()
    {
        Load("Stage1");
        Transform player = Player().transform;
        // 40 frames right put the player under the platform; after the jump it stands on it at -1,
        // and Fire1 shoots from that height.
        Run("press RightArrow 40", "press UpArrow", "frames 260", "button Fire1");
        Assert.Equal(-1f, player.position.y, 3);
        Assert.Equal(-1f, Assert.Single(All<Bullet>()).transform.position.y, 3);
        // Down drops the player through the platform to the ground at -3.
        Run("press DownArrow", "frames 60");
        Assert.Equal(-3f, player.position.y, 3);
    }

    [Fact]
    public void AShotKnocksBackAndFlashesAnEnemyAndAKillScoresCountsForTheWaveAndExplodes()
    {
        Load("Stage1");
        Assert.True(RunUntil(() => All<Enemy>().Length > 0, 400));
        Run("press X");
        Assert.True(RunUntil(() => Score() > 0, 120));
        // The hit enemy is the one left on one hit point.
        Enemy enemy = Assert.Single(All<Enemy>(), e => e.hitPoints == 1);
        // Bullet and Enemy.TakeDamage add 10 each.
        Assert.Equal(20, Score());
        Assert.Equal(Color.red, enemy.GetComponent<SpriteRenderer>().color);
        // A hit turns the enemy red and pushes it right, away from the shot.
        Assert.True(enemy.GetComponent<Rigidbody2D>().velocity.x > 0);

        Run("frames 30", "press X");
        Assert.True(RunUntil(() => enemy.hitPoints == 0, 120));
        // After 30 frames the second shot is allowed; the kill adds another 20 plus 50.
        Assert.Equal(20 + 20 + 50, Score());
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        // With the next batch's two, the wave's fourth defeat ends it and the ground changes.
        Assert.True(RunUntil(() => All<Enemy>().Length == 3, 300));
        KillAll();
        // The ground change shows as a RockBlock within 120 frames.
        Assert.True(RunUntil(() => GameObject.Find("RockBlock(Clone)") != null, 120));
    }

    [Fact]
    public void EnemyBulletsAndTouchesTakeLivesAndTheLastLifeRespawnsThePlayer()
    {
        Load("Stage1");
        GameObject walker = UnityEngine.Object.FindObjectOfType<EnemyManager>().enemyWaves[0].enemyPrefab;
        PlayerController player = Player();
        // A bullet spawned on the player.
        UnityEngine.Object.Instantiate(walker.GetComponent<EnemyShooting>().enemyBulletPrefab, player.transform.position, Quaternion.identity);
        Run("frames 40");
        Assert.Equal(2, player.playerLife);
        // One life is lost and one icon hidden.
        Assert.Equal(2, Icons());

        Touch(walker, player);
        Assert.Equal(1, player.playerLife);
        Assert.Equal(1, Icons());

        Touch(walker, player);
        Run("frames 40");
        Assert.True(player == null);
        Assert.Equal(3, Assert.Single(All<PlayerController>()).playerLife);
        // The last life lost destroys this player, a new one spawns with 3 lives, and all three
        // icons show.
        Assert.Equal(3, Icons());
    }

    [Fact]
    public void ABulletsKillingHitTakesOneLifeAndRespawnsOnePlayer()
    {
        Load("Stage1");
        GameObject walker = UnityEngine.Object.FindObjectOfType<EnemyManager>().enemyWaves[0].enemyPrefab;
        PlayerController player = Player();
        // With one life left, one bullet takes it; exactly one new player with 3 lives must
        // follow, so the hit counts once.
        player.playerLife = 1;
        UnityEngine.Object.Instantiate(walker.GetComponent<EnemyShooting>().enemyBulletPrefab, player.transform.position, Quaternion.identity);
        Run("frames 70");
        Assert.True(player == null);
        Assert.Equal(3, Assert.Single(All<PlayerController>()).playerLife);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheLastGameManagerLifeShowsGameOverSavesTheScoreAndLoadsScoretitle(bool withScoreManager)
    {
        Load("Stage1");
        if (!withScoreManager)
        {
            // Destroying the ScoreManager tests the game over path without it.
            UnityEngine.Object.Destroy(ScoreManager.instance.gameObject);
        }
        GameManager.instance.AddScore(500);
        string log = Logged(() =>
        {
            for (int life = 3; life > 0; life--)
            {
                Assert.Null(GameObject.Find("GameOverImage(Clone)"));
                GameManager.instance.playerInstance.GetComponent<PlayerController>().HandlePlayerDeath();
                Run("frames 70");
                // After each of the first two deaths one player is back; after the last, none.
                Assert.Equal(life > 1 ? 1 : 0, All<PlayerController>().Length);
            }
        });
        Assert.NotNull(GameObject.Find("GameOverImage(Clone)"));
        Assert.Equal(withScoreManager ? 500 : 0, PlayerPrefs.GetInt("LastScore"));
        Assert.Equal(withScoreManager ? 500 : 0, PlayerPrefs.GetInt("HighScore0"));
        // The score reaches LastScore and the table only with a ScoreManager; without one, a
        // message is logged.
        Assert.Equal(!withScoreManager, log.Contains("ScoreManager instance is null."));
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Scoretitle", 300));
    }

    [Fact]
    public void WavesShowTheStartImageSpawnInBatchesChangeTheGroundAndTheLastClearReturnsToTheStory()
    {
        Load("Stage1");
        EnemyManager manager = UnityEngine.Object.FindObjectOfType<EnemyManager>();
        // The start image shows until the first enemies appear.
        Assert.NotNull(GameObject.Find("Stage1StartImage(Clone)"));
        Assert.True(RunUntil(() => All<Enemy>().Length > 0, 400));
        Assert.Null(GameObject.Find("Stage1StartImage(Clone)"));
        // The first enemies stand at the manager's spawn positions, compared left to right.
        Assert.Equal(manager.spawnPositions, All<Enemy>().Select(e => (Vector2)e.transform.position).OrderBy(p => p.x));
        Run("frames 200");
        Assert.Equal(2, All<Enemy>().Length);
        // 200 frames later two are on screen, then four within 60 frames.
        Assert.True(RunUntil(() => All<Enemy>().Length == 4, 60));
        KillAll();
        // Four defeats end the first wave.
        Assert.Equal(1, manager.GetCurrentWaveIndex());

        Run("frames 90");
        // 90 frames later the grass ground has given way to rock.
        Assert.Null(GameObject.Find("GrassBlock(Clone)"));
        Assert.NotNull(GameObject.Find("RockBlock(Clone)"));
        Assert.True(RunUntil(() => All<Enemy>().Length > 0, 400));
        // The second wave's enemies are all Flyers.
        Assert.All(All<Enemy>(), e => Assert.Equal("Flyer(Clone)", e.name));
        Assert.True(RunUntil(() => All<Enemy>().Length == 4, 300));
        KillAll();
        // The later waves, each ended as its enemies and the additional ones beside them come on.
        while (manager.GetCurrentWaveIndex() < manager.enemyWaves.Length)
        {
            Assert.True(RunUntil(() => All<Enemy>().Any(e => e.hitPoints > 0), 900));
            KillAll();
        }
        // After the last wave the clear image shows, and then the story scene loads.
        Assert.True(RunUntil(() => GameObject.Find("GameClearImage(Clone)") != null, 120));
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "story", 400));
    }

    [Fact]
    public void EachTenThousandPointsAddALifeUpToTenAndHighScoreFollowsTheBest()
    {
        PlayerPrefs.SetInt("HighScore", 20000);
        Load("Stage1");
        PlayerController player = Player();
        GameManager.instance.AddScore(9990);
        Assert.Equal(3, player.playerLife);
        // The saved 20000 stays while the score is below it; 9990 crosses no 10000 mark.
        Assert.Equal(20000, PlayerPrefs.GetInt("HighScore"));

        // 9990 + 20010 = 30000 crosses 10000, 20000 and 30000: three lives take the player to 6,
        // and the high score follows to 30000.
        GameManager.instance.AddScore(20010);
        Assert.Equal(6, player.playerLife);
        Assert.Equal(6, Icons());
        Assert.Equal(30000, PlayerPrefs.GetInt("HighScore"));

        // 130000 would cross ten more marks, but lives stop at 10.
        GameManager.instance.AddScore(100000);
        Assert.Equal(10, player.playerLife);
    }

    [Fact]
    public void EscapePausesAndResumesTheGame()
    {
        Load("Stage1");
        Run("press Escape");
        Assert.Equal(0f, Time.timeScale);
        // The 30 frames pass while paused; Escape again restores time scale 1.
        Run("frames 30", "press Escape");
        Assert.Equal(1f, Time.timeScale);
    }

    // BossRUSH keeps the score it loads, where Stage1 resets it.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ARestoredScoreDoesNotPayItsExtraLivesAgain(bool savedBeforeTheStage)
    {
        if (savedBeforeTheStage)
        {
            // The 25000 comes either from LastScore at load or from SetScore after it.
            PlayerPrefs.SetInt("LastScore", 25000);
        }
        Load("BossRUSH");
        if (!savedBeforeTheStage)
        {
            GameManager.instance.SetScore(25000);
        }
        PlayerController player = Player();
        GameManager.instance.AddScore(4990);
        Assert.Equal(3, player.playerLife);
        GameManager.instance.AddScore(10);
        // 29990 crosses no new mark; 10 more reach 30000, the only mark above 25000, so one life
        // is added and the marks at 10000 and 20000 are not paid.
        Assert.Equal(4, player.playerLife);
    }

    [Fact]
    public void WaveThreesChargersStayOnTheGroundOnceTheMatchersCome()
    {
        Load("Stage1");
        EnemyManager manager = UnityEngine.Object.FindObjectOfType<EnemyManager>();
        // Kills each wave until the third, index 2, is current.
        while (manager.GetCurrentWaveIndex() < 2)
        {
            Assert.True(RunUntil(() => All<Enemy>().Any(e => e.hitPoints > 0), 900));
            KillAll();
        }
        Assert.True(RunUntil(() => GameObject.Find("Matcher(Clone)") != null, 900));
        Run("frames 300");
        Assert.NotEmpty(Named("Charger(Clone)"));
        // Once a Matcher appears and 300 frames pass, every Charger is on the ground at -3, to one
        // decimal.
        Assert.All(Named("Charger(Clone)"), c => Assert.Equal(-3f, c.position.y, 1));
    }

    [Fact]
    public void AdditionalEnemiesRaiseTheWavesCountAndTheWaveEndsAtThatManyDefeats()
    {
        Load("Stage1");
        EnemyManager manager = UnityEngine.Object.FindObjectOfType<EnemyManager>();
        EnemyManager.EnemyWave wave = manager.enemyWaves[0];
        // Giving the first wave an additional enemy raises its count from four to six.
        wave.additionalEnemyPrefab = manager.enemyWaves[1].enemyPrefab;
        Assert.True(RunUntil(() => All<Enemy>().Length > 0, 400));
        Assert.Equal(6, wave.enemiesPerWave);

        // Defeats are counted directly on the manager: five leave the wave running, and the sixth
        // ends it.
        for (int i = 0; i < 5; i++)
        {
            manager.EnemyDefeated();
        }
        Assert.Equal(0, manager.GetCurrentWaveIndex());
        manager.EnemyDefeated();
        Assert.Equal(1, manager.GetCurrentWaveIndex());
    }

    [Fact]
    public void AWaveWithoutItsMusicOrGroundLogsItAndStillSpawnsItsEnemies()
    {
        Load("Stage1");
        EnemyManager manager = UnityEngine.Object.FindObjectOfType<EnemyManager>();
        manager.enemyWaves[0].bgm = null;
        // The first wave loses its music, and the second wave's first block setting loses its
        // prefab.
        manager.enemyWaves[1].blockSettingsList[0].blockPrefab = null;
        string log = Logged(() =>
        {
            Assert.True(RunUntil(() => All<Enemy>().Length == 4, 700));
            KillAll();
            // Flyers still spawn for the second wave.
            Assert.True(RunUntil(() => All<Enemy>().Any(e => e.name == "Flyer(Clone)"), 400));
        });
        Assert.Contains("BGM clip is not set for the wave.", log);
        // The missing block prefab is logged when the second wave starts, and no RockBlock is
        // laid.
        Assert.Contains("ブロックプレハブが設定されていません！", log);
        Assert.Null(GameObject.Find("RockBlock(Clone)"));
    }

    static T[] All<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType<T>();
    }

    static PlayerController Player()
    {
        return GameManager.instance.playerInstance.GetComponent<PlayerController>();
    }

    static int Score()
    {
        return GameManager.instance.GetScore();
    }

    static int Icons()
    {
        // Counts the active children of LifePanel; hidden icons stand for lost lives.
        return GameObject.Find("LifePanel").transform.Cast<Transform>().Count(icon => icon.gameObject.activeSelf);
    }

    // An enemy of the stage appears against the player for a frame; then the 0.6 s of invincibility a hit
    // gives runs out.
    static void Touch(GameObject enemyPrefab, PlayerController player)
    {
        // Half a unit to the player's right, with its movement aimed at the player.
        GameObject enemy = UnityEngine.Object.Instantiate(enemyPrefab, player.transform.position + new Vector3(0.5f, 0f, 0f), Quaternion.identity);
        enemy.GetComponent<EnemyMovement>().playerTransform = player.transform;
        Run("frames 1");
        UnityEngine.Object.Destroy(enemy);
        // 45 frames are 0.75 s, longer than the 0.6 s window, so the next touch can hit.
        Run("frames 45");
    }
}
