// The two playable stages, "Stage1" and "BossRUSH": the objects, prefabs and settings their scripts look up,
// as the stage scenes' inspectors would have set them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static class StageScenes
{
    // The Main Camera (orthographic, size 5, at z -10) on the 16:9 screen sees x -8.9..8.9 and y -5..5.
    const float ViewSize = 5f;

    // PlayerController keeps the player's centre at 20% of the view height or above: y -3. Its box is
    // 1 high, so the ground's top is at -3.5 and the 1-high ground blocks are centred at -4.
    const float PlayerLowestY = -3f;
    const float GroundY = PlayerLowestY - 1f;

    // Enemies appear half a unit above a standing player: walkers drop onto the ground, level with it, and
    // flyers bob about this height. Shots fly at the shooter's centre height.
    const float EnemyY = -2.5f;

    // Shared by the parts of the stage being built.
    static AudioMixerGroup bgmGroup;
    static AudioMixerGroup seGroup;
    static AudioClip shootSE, hitSE, destroySE, itemSE, lifeSE, pauseSE;
    static GameObject enemyBulletPrefab;

    public static void Register()
    {
        Engine.RegisterScene("Stage1", BuildStage1);
        Engine.RegisterScene("BossRUSH", BuildBossRush);
    }

    // Six waves, each kind of enemy with its own pattern: walkers, flyers, chargers with height-matchers,
    // a random mover with a stop-and-fire gunner, dashers with flinching chargers, then ground creepers.
    static void BuildStage1()
    {
        EnemyManager manager = BuildStage("Stage1", 6);
        GameObject walker = Walk(MakeEnemy("Walker", EnemyMovement.MovementType.TypeA, EnemyShooting.BulletPattern.Straight, 2, 1.5f, 1f));
        GameObject flyer = MakeEnemy("Flyer", EnemyMovement.MovementType.TypeB, EnemyShooting.BulletPattern.Wave, 2, 2f, 1f);
        flyer.GetComponent<EnemyMovement>().verticalMovementRange = 0.4f;
        GameObject charger = Walk(MakeEnemy("Charger", EnemyMovement.MovementType.TypeC, EnemyShooting.BulletPattern.Laser, 2, 0.5f, 1f));
        charger.GetComponent<EnemyMovement>().typeCAnimatorController = new RuntimeAnimatorController { name = "ChargerChargeAnimation" };
        // It falls and stands on the ground, but its ground check at its centre never meets it, so it never
        // walks or jumps and its charges run their length.
        charger.GetComponent<EnemyMovement>().groundCheck.localPosition = Vector3.zero;
        GameObject matcher = MakeEnemy("Matcher", EnemyMovement.MovementType.TypeD, EnemyShooting.BulletPattern.Random, 2, 1.5f, 1f);
        matcher.GetComponent<EnemyMovement>().verticalMovementRange = 0.4f;
        // It flies beside the chargers and keeps the shared Enemy/Ground collision on, so they stay on the
        // ground.
        matcher.GetComponent<EnemyMovement>().ignoreBlockCollision = false;
        GameObject wanderer = Wanderer();
        GameObject gunner = Gunner();
        GameObject dasher = MakeEnemy("Dasher", EnemyMovement.MovementType.TypeG, EnemyShooting.BulletPattern.Lock, 2, 1f, 1f);
        EnemyMovement dash = dasher.GetComponent<EnemyMovement>();
        dash.originalSprite = dasher.GetComponent<SpriteRenderer>().sprite;
        dash.acceleratedSprite = Build.Sprite("DasherSpeedLines", 1f, 1f);
        GameObject rusher = MakeEnemy("Rusher", EnemyMovement.MovementType.TypeH, EnemyShooting.BulletPattern.Homing, 2, 1.5f, 1f);
        GameObject creeper = Walk(MakeEnemy("Creeper", EnemyMovement.MovementType.TypeJ, EnemyShooting.BulletPattern.Spiral, 2, 1f, 1f));
        manager.enemyWaves = new[]
        {
            Wave(walker, GroundStrip("GrassBlock", -2f), "Stage1Wave1BGM", 4, 2, 4f),
            Wave(flyer, GroundStrip("RockBlock", -3f), "Stage1Wave2BGM", 4, 2, 4f),
            Wave(charger, GroundStrip("SandBlock", -2f), "Stage1Wave3BGM", 2, 2, 4f, matcher),
            Wave(wanderer, GroundStrip("MossBlock", -2f), "Stage1Wave4BGM", 1, 1, 4f, gunner),
            Wave(dasher, GroundStrip("BrickBlock", -3f), "Stage1Wave5BGM", 2, 2, 4f, rusher),
            Wave(creeper, GroundStrip("SoilBlock", -2f), "Stage1Wave6BGM", 2, 2, 4f)
        };
        Collisions(walker, flyer, charger, matcher, wanderer, gunner, dasher, rusher, creeper);
    }

    // Two waves: a funnel caster and a funnel-then-charge enemy, who settle above the player and fire from
    // there; then the boss, who summons familiars from its magic circle once at half life.
    static void BuildBossRush()
    {
        EnemyManager manager = BuildStage("BossRUSH", 2);
        GameObject familiar = MakeEnemy("Familiar", EnemyMovement.MovementType.TypeB, EnemyShooting.BulletPattern.Straight, 1, 2f, 0.8f);
        familiar.GetComponent<EnemyMovement>().verticalMovementRange = 0.4f;
        GameObject boss = Boss(familiar);
        GameObject caster = Funnel("Caster", EnemyMovement.MovementType.TypeI, EnemyShooting.BulletPattern.Fire);
        caster.GetComponent<EnemyMovement>().TypeIspawnPosition = new Vector3(6f, -1.5f, 0f);
        GameObject bomber = Funnel("Bomber", EnemyMovement.MovementType.TypeO, EnemyShooting.BulletPattern.Explosive);
        // The bomber comes on in front of the caster and moves away from it, so their paths never cross.
        bomber.GetComponent<EnemyMovement>().TypeOspawnPosition = new Vector3(3f, -1.5f, 0f);
        manager.enemyWaves = new[]
        {
            Wave(caster, GroundStrip("ShrineBlock", -2f), "FunnelBGM", 1, 1, 3f, bomber),
            Wave(boss, GroundStrip("AltarBlock", -2f), "BossBGM", 1, 1, 3f)
        };
        Collisions(boss, familiar, caster, bomber);

        // Scenery. InfiniteGroundScroll lays its own copy of the wave's ground strip.
        Build.Make<InfiniteGroundScroll>("GroundScroll");
        MovingEnemy drifter = Scenery("Drifter", new Vector3(-6f, 3f, 0f), 1f).AddComponent<MovingEnemy>();
        drifter.movementType = MovingEnemy.MovementType.Type2;
        sylaro_rotate rune = Scenery("RuneRing", new Vector3(4.5f, 2f, 1f), 3f).AddComponent<sylaro_rotate>();
        rune.rotate_z = 20f;
        // EnemySpawner is left out: it would double the waves.
    }

    // Everything a stage has apart from its waves and enemies; returns its EnemyManager.
    static EnemyManager BuildStage(string stage, int waveCount)
    {
        AudioMixer mixer = new AudioMixer { name = "StageMixer" };
        bgmGroup = new AudioMixerGroup { name = "BGM", audioMixer = mixer };
        seGroup = new AudioMixerGroup { name = "SE", audioMixer = mixer };
        shootSE = Build.Clip("ShootSE", 1f);
        hitSE = Build.Clip("CollisionSE", 1f);
        destroySE = Build.Clip("DestructionSE", 1f);
        itemSE = Build.Clip("ItemGetSE", 1f);
        lifeSE = Build.Clip("LifeUpSE", 1f);
        pauseSE = Build.Clip("PauseSE", 1f);
        enemyBulletPrefab = EnemyBullet();

        GameObject camera = Build.Make("Main Camera", new Vector3(0f, 0f, -10f));
        camera.tag = "MainCamera";
        Camera view = camera.AddComponent<Camera>();
        view.orthographicSize = ViewSize;

        // The screen-space UI: score, lives, item score, fade.
        GameObject hud = Build.Make("Canvas", new Vector3(960f, 540f, 0f));
        hud.AddComponent<RectTransform>();
        UiText("ScoreText", hud.transform, new Vector3(-760f, 500f, 0f), "SCORE: 0");
        GameObject lifePanel = Build.Make("LifePanel", hud.transform);
        lifePanel.AddComponent<RectTransform>();
        lifePanel.transform.localPosition = new Vector3(-760f, 440f, 0f);
        Text itemScoreText = UiText("ItemScoreText", hud.transform, Vector3.zero, "");
        Image fade = Build.Make("FadeImage", hud.transform).AddComponent<Image>();
        fade.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(1920f, 1080f);
        fade.color = Color.black;

        // Before the GameManager, whose Start spawns the first item with the sprite ItemSpawner.Start sets.
        ItemSpawner items = Build.Make<ItemSpawner>("ItemSpawner");
        items.waves = new ItemSpawner.Wave[waveCount];
        for (int i = 0; i < waveCount; i++)
        {
            items.waves[i] = new ItemSpawner.Wave
            {
                itemSprite = Build.Sprite("Item" + (i + 1)),
                // At the right edge, at the heights of a standing and of a jumping player.
                spawnPositions = new[]
                {
                    new Vector2(7.5f, PlayerLowestY), new Vector2(7.5f, -2f),
                    new Vector2(7.5f, -1f), new Vector2(7.5f, 0f)
                }
            };
        }
        items.specialItemSprite = Build.Sprite("SpecialItem");
        items.itemOrderInLayer = 5;

        SceneFader fader = Build.Make<SceneFader>("SceneFader");
        fader.fadeImage = fade;

        GameManager game = Build.Make<GameManager>("GameManager");
        game.playerPrefab = Player();
        game.initialPlayerPosition = new Vector3(-5f, PlayerLowestY, 0f);
        game.gameOverImagePrefab = Picture("GameOverImage");
        game.gameClearImagePrefab = Picture("GameClearImage");
        game.explosionPrefab = Explosion();
        game.jumpBookmarkIndex = MenuScenes.JumpBookmarkIndex;
        game.sceneFader = fader;
        // The first stage of a run starts from zero; BossRUSH is entered with LastScore already deleted.
        game.resetScoreOnAwake = stage == "Stage1";

        Build.Make<ScoreManager>("ScoreManager");
        Sounds(Build.Make("SoundEffectPlayer"));

        EnemyManager manager = Build.Make<EnemyManager>("EnemyManager");
        manager.spawnPositions = new[] { new Vector2(5.5f, EnemyY), new Vector2(7f, EnemyY) };
        manager.startImagePrefab = Picture(stage + "StartImage");
        manager.startImageBGM = Build.Clip(stage + "StartJingle", 2f);
        manager.gameOverBGM = Build.Clip("GameOverBGM", 2f);
        manager.gameClearBGM = Build.Clip("GameClearBGM", 2f);
        manager.masterMixerGroup = bgmGroup;

        LifeManager lives = Build.Make<LifeManager>("LifeManager");
        lives.lifeIconPrefab = UiPrefab("LifeIcon");
        lives.lifePanel = lifePanel.transform;
        Sounds(lives.gameObject);

        int[] itemScores = { 100, 300, 500 };
        ScoreDisplay scores = Build.Make<ScoreDisplay>("ScoreDisplay");
        scores.scoreDisplayPrefab = ScorePopup(itemScores);
        scores.itemScores = itemScores;
        scores.scoreText = itemScoreText;

        // Clouds drifting in from the right.
        ImageScroller clouds = Build.Make<ImageScroller>("ImageScroller");
        clouds.imagePrefabs = new GameObject[4];
        clouds.spawnPositions = new Vector2[4];
        for (int i = 0; i < 4; i++)
        {
            clouds.imagePrefabs[i] = SpritePrefab("Cloud" + (i + 1), 2f, 1f);
            clouds.spawnPositions[i] = new Vector2(10f, 1f + i);
        }
        clouds.waves = new ImageScroller.WaveSettings[waveCount];
        for (int i = 0; i < waveCount; i++)
        {
            clouds.waves[i] = new ImageScroller.WaveSettings();
        }

        Build.Make<PauseManager>("PauseManager");
        Build.Make<GameplayStatsDisplay>("GameplayStatsDisplay");

        ScrollingBackground background = Build.Make<ScrollingBackground>("ScrollingBackground");
        background.backgroundPrefab = SpritePrefab("Background", 20f, 10f);
        background.backgroundSprites = new[] { Build.Sprite(stage + "Background1", 20f, 10f), Build.Sprite(stage + "Background2", 20f, 10f) };
        background.scrollSpeed = 1f;

        // Blocks that fade in and out one by one above the ground.
        BlockController blocks = Build.Make<BlockController>("BlockController");
        blocks.blockPrefab = Block("FloatingBlock", 1f, 0.5f);
        blocks.startPosition = new Vector3(2f, -1.25f, 0f);
        blocks.spawnSound = Build.Clip("BlockSpawnSE", 1f);

        // A one-way platform the player jumps up through.
        GameObject platform = Build.Make("Platform", new Vector3(-1.5f, -1.75f, 0f));
        platform.tag = "Ground";
        platform.layer = LayerMask.NameToLayer("Ground");
        platform.AddComponent<SpriteRenderer>().sprite = Build.Sprite("Platform", 3f, 0.5f);
        platform.AddComponent<BoxCollider2D>().size = new Vector2(3f, 0.5f);
        platform.AddComponent<EffectorDirectionController>().passDirection = EffectorDirectionController.PassDirection.Up;

        ObjectResetManager reset = Build.Make<ObjectResetManager>("ObjectResetManager");
        reset.objectsToReset = new[] { platform, blocks.gameObject };

        return manager;
    }

    // The player: moves and fires with PlayerController, raises a shield after the hidden command.
    static GameObject Player()
    {
        GameObject player = Build.Prefab("Player", "Player", "Player");
        // A negative x scale faces right, towards the enemies.
        player.transform.localScale = new Vector3(-1f, 1f, 1f);
        Body(player, "Player", 1f, 1f, 1f);
        player.AddComponent<KnockbackHandler>();

        // In front of the player; FireBullet spawns half a unit below it, at the player's centre height.
        GameObject muzzle = Child("BulletSpawnPoint", player, new Vector3(-0.8f, 0.5f, 0f));
        GameObject feet = Child("GroundCheck", player, new Vector3(0f, -0.5f, 0f));
        GameObject gauge = Child("ShieldGauge", player, new Vector3(0f, 0.9f, 0f));
        Slider gaugeSlider = gauge.AddComponent<Slider>();

        PlayerController controller = player.AddComponent<PlayerController>();
        controller.bulletPrefab = PlayerBullet();
        controller.bulletSpawnPoint = muzzle.transform;
        controller.groundCheck = feet.transform;
        controller.groundLayer = LayerMask.GetMask("Ground");
        controller.bulletInterval = 0.5f;

        PlayerShield shield = player.AddComponent<PlayerShield>();
        shield.shieldPrefab = Build.Prefab("Shield");
        shield.shieldPrefab.AddComponent<SpriteRenderer>().sprite = Build.Sprite("Shield", 1.5f, 1.5f);
        shield.shieldPrefab.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
        shield.shieldDurationSlider = gaugeSlider;
        shield.shieldDurationSliderObject = gauge;
        shield.shieldTextPrefab = SpritePrefab("ShieldText", 2f, 0.5f);
        shield.shieldActivateSE = Build.Clip("ShieldSE", 1f);
        shield.hiddenCommandSE = Build.Clip("HiddenCommandSE", 1f);
        return player;
    }

    static GameObject PlayerBullet()
    {
        GameObject bullet = Build.Prefab("Bullet", "Untagged", "Bullet");
        Body(bullet, "Bullet", 0.4f, 0.3f, 0f);
        bullet.AddComponent<Bullet>();
        bullet.AddComponent<BulletController>();
        return bullet;
    }

    static GameObject EnemyBullet()
    {
        GameObject bullet = Build.Prefab("EnemyBullet", "EnemyBullet");
        Body(bullet, "EnemyBullet", 0.3f, 0.3f, 0f);
        bullet.GetComponent<BoxCollider2D>().isTrigger = true;
        bullet.AddComponent<EnemyBullet>();
        return bullet;
    }

    // An enemy that moves by its type and fires its pattern at the player.
    static GameObject MakeEnemy(string name, EnemyMovement.MovementType type, EnemyShooting.BulletPattern pattern, int hitPoints, float speed, float size)
    {
        GameObject enemy = Build.Prefab(name, "Enemy", "Enemy");
        // No gravity, and EnemyMovement.ignoreBlockCollision left on: an enemy flies unless set to walk.
        Body(enemy, name, size, size, 0f);
        RuntimeAnimatorController animation = new RuntimeAnimatorController { name = name + "Animation" };
        enemy.AddComponent<Animator>().runtimeAnimatorController = animation;
        enemy.AddComponent<Enemy>().hitPoints = hitPoints;

        GameObject feet = Child("GroundCheck", enemy, new Vector3(0f, -size / 2f, 0f));
        EnemyMovement movement = enemy.AddComponent<EnemyMovement>();
        movement.movementType = type;
        movement.speed = speed;
        movement.groundCheck = feet.transform;
        movement.groundLayer = LayerMask.GetMask("Ground");
        movement.defaultAnimatorController = animation;

        EnemyShooting shooting = enemy.AddComponent<EnemyShooting>();
        shooting.enemyBulletPrefab = enemyBulletPrefab;
        shooting.bulletPattern = pattern;
        shooting.bulletSpeed = 4f;
        shooting.soundEffectsGroup = seGroup;

        enemy.AddComponent<KnockbackHandler>();
        Sounds(enemy);
        enemy.AddComponent<SeparationBehavior>().enemyLayer = LayerMask.GetMask("Enemy");
        return enemy;
    }

    // The boss: floats low on the right, fires from its magic circle, shows messages at half and low life.
    static GameObject Boss(GameObject familiar)
    {
        GameObject boss = MakeEnemy("Boss", EnemyMovement.MovementType.TypeK, EnemyShooting.BulletPattern.Super, 20, 1f, 3f);
        boss.GetComponent<Enemy>().additionalEnemyPrefab = familiar;

        // It floats: a ground check at its centre never meets the ground, so it never walks or jumps.
        EnemyMovement movement = boss.GetComponent<EnemyMovement>();
        movement.groundCheck.localPosition = Vector3.zero;
        Vector3 home = new Vector3(4.5f, -3f, 0f);
        movement.TypeKspawnPosition = home;
        // No drift before it settles: it rises from its spawn point only by its floating sway.
        movement.verticalMovementRange = 0f;
        movement.magicCirclePrefab = MagicCircle();
        movement.messagePrefab = SpritePrefab("BossMessage", 4f, 1f);
        movement.halfLifeMessagePrefab = SpritePrefab("HalfLifeMessage", 4f, 1f);
        movement.lowLifeMessagePrefab = SpritePrefab("LowLifeMessage", 4f, 1f);

        boss.GetComponent<EnemyShooting>().shootInterval = 4f;

        // A health bar above the boss, turned to the camera.
        GameObject bar = Child("HealthBar", boss, new Vector3(0f, 1.9f, 0f));
        Slider slider = bar.AddComponent<Slider>();
        bar.AddComponent<BillBoard>();
        boss.AddComponent<EnemyHealthUI>().healthSlider = slider;
        return boss;
    }

    // Walkers, chargers and creepers fall and meet the ground: they stand on it; walkers and creepers walk
    // while grounded and land their jumps.
    static GameObject Walk(GameObject enemy)
    {
        enemy.GetComponent<Rigidbody2D>().gravityScale = 1f;
        enemy.GetComponent<EnemyMovement>().ignoreBlockCollision = false;
        return enemy;
    }

    // Stands still at the right, shows a warning where it stands before each volley, and changes places.
    static GameObject Wanderer()
    {
        GameObject wanderer = MakeEnemy("Wanderer", EnemyMovement.MovementType.TypeF, EnemyShooting.BulletPattern.Spread, 3, 2f, 1f);
        wanderer.GetComponent<EnemyMovement>().verticalMovementRange = 0.5f;
        EnemyShooting shooting = wanderer.GetComponent<EnemyShooting>();
        shooting.warningSprite = Build.Sprite("WarningMark", 1f, 1f);
        shooting.warningSound = Build.Clip("WarningSE", 1f);
        return wanderer;
    }

    // Walks in from the right, stopping to fire; its sprite turns battered at low life.
    static GameObject Gunner()
    {
        GameObject gunner = MakeEnemy("Gunner", EnemyMovement.MovementType.TypeE, EnemyShooting.BulletPattern.Grid, 4, 1f, 1f);
        gunner.GetComponent<Enemy>().typeEMAXHitPoint = 4;
        gunner.GetComponent<EnemyMovement>().lowHpSprite = Build.Sprite("GunnerBattered", 1f, 1f);
        return gunner;
    }

    // Fades in at its spawn point above the player's head, drifts left, settles and fires from there.
    static GameObject Funnel(string name, EnemyMovement.MovementType type, EnemyShooting.BulletPattern pattern)
    {
        GameObject funnel = MakeEnemy(name, type, pattern, 3, 1f, 1f);
        EnemyShooting shooting = funnel.GetComponent<EnemyShooting>();
        shooting.fireSound = Build.Clip(name + "FireSE", 1f);
        // The shots leave from the funnel's front, below its centre.
        shooting.FireShootPositionOffset = new Vector3(-0.5f, -0.3f, 0f);
        return funnel;
    }

    static GameObject MagicCircle()
    {
        GameObject circle = SpritePrefab("MagicCircle", 2f, 2f);
        SpriteRenderer glow = circle.GetComponent<SpriteRenderer>();
        glow.sharedMaterial = new Material { name = "MagicCircleMaterial" };
        circle.AddComponent<sylaro_UVScroller>();
        return circle;
    }

    static GameObject Explosion()
    {
        GameObject explosion = SpritePrefab("Explosion", 1.5f, 1.5f);
        explosion.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = "ExplosionAnimation" };
        explosion.AddComponent<AnimEndTrigger>();
        return explosion;
    }

    // With an additional enemy, one comes beside each enemy of the wave a few seconds after it.
    static EnemyManager.EnemyWave Wave(GameObject enemy, EnemyManager.BlockSettings ground, string bgm, int count, int batch, float interval,
        GameObject additional = null)
    {
        return new EnemyManager.EnemyWave
        {
            enemyPrefab = enemy,
            additionalEnemyPrefab = additional,
            blockSettingsList = new List<EnemyManager.BlockSettings> { ground },
            enemiesPerWave = count,
            enemiesPerBatch = batch,
            batchInterval = interval,
            bgm = Build.Clip(bgm, 2f),
            mixerGroup = bgmGroup
        };
    }

    // A scrolling row of 2-wide ground blocks under the player, from beyond the left edge to beyond the right.
    static EnemyManager.BlockSettings GroundStrip(string name, float scrollSpeed)
    {
        return new EnemyManager.BlockSettings
        {
            blockPrefab = Block(name, 2f, 1f),
            initialBlockCount = 11,
            startPosition = new Vector3(-9f, GroundY, 0f),
            scrollSpeed = scrollSpeed
        };
    }

    // Enemies pass through each other, and through the ground until EnemyMovement sets that pair from its
    // ignoreBlockCollision.
    static void Collisions(params GameObject[] enemies)
    {
        DisableCollisions disable = Build.Make<DisableCollisions>("DisableCollisions");
        disable.enemyPrefabs = new List<GameObject>(enemies);
        disable.blockLayer = LayerMask.GetMask("Ground");
    }

    // Sprite, body and box: the box matches the sprite.
    static void Body(GameObject go, string sprite, float width, float height, float gravityScale)
    {
        go.AddComponent<SpriteRenderer>().sprite = Build.Sprite(sprite, width, height);
        go.AddComponent<Rigidbody2D>().gravityScale = gravityScale;
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
    }

    static GameObject Block(string name, float width, float height)
    {
        GameObject block = SpritePrefab(name, width, height);
        block.tag = "Ground";
        block.layer = LayerMask.NameToLayer("Ground");
        block.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return block;
    }

    // A stage SoundEffectPlayer; every one has the destruction sound whose length the code waits for.
    static void Sounds(GameObject go)
    {
        SoundEffectPlayer sounds = go.AddComponent<SoundEffectPlayer>();
        sounds.shootSound = shootSE;
        sounds.collisionSound = hitSE;
        sounds.destructionSound = destroySE;
        sounds.itemGetSound = itemSE;
        sounds.lifeIncreaseSound = lifeSE;
        sounds.pauseSound = pauseSE;
        sounds.seMixerGroup = seGroup;
        sounds.bgmMixerGroup = bgmGroup;
    }

    // The floating score shown when an item is taken: a ScoreDisplay with a child Text.
    static GameObject ScorePopup(int[] itemScores)
    {
        GameObject popup = Build.Prefab("ScorePopup");
        popup.AddComponent<RectTransform>();
        popup.AddComponent<ScoreDisplay>().itemScores = itemScores;
        UiText("Text", popup.transform, Vector3.zero, "");
        return popup;
    }

    // A full-screen picture, such as the start, game-over and clear images.
    static GameObject Picture(string role)
    {
        GameObject picture = UiPrefab(role);
        picture.GetComponent<RectTransform>().sizeDelta = new Vector2(1920f, 1080f);
        return picture;
    }

    static GameObject UiPrefab(string role)
    {
        GameObject go = Build.Prefab(role);
        go.AddComponent<RectTransform>();
        go.AddComponent<Image>().sprite = Build.Sprite(role);
        return go;
    }

    static Text UiText(string name, Transform parent, Vector3 localPosition, string text)
    {
        Text label = Build.Text(name, parent, text);
        label.gameObject.AddComponent<RectTransform>();
        label.transform.localPosition = localPosition;
        return label;
    }

    static GameObject SpritePrefab(string role, float width, float height)
    {
        GameObject go = Build.Prefab(role);
        go.AddComponent<SpriteRenderer>().sprite = Build.Sprite(role, width, height);
        return go;
    }

    static GameObject Scenery(string role, Vector3 position, float size)
    {
        GameObject go = Build.Make(role, position);
        go.AddComponent<SpriteRenderer>().sprite = Build.Sprite(role, size, size);
        return go;
    }

    static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = localPosition;
        return child;
    }
}
