/*
 * Tests the scene pieces of Stage1 and BossRUSH around the player. They cover item pickups and
 * their score popups, the shield unlocked by a key sequence, special item spawns, scrolling
 * backgrounds and ground, cloud and floating block timing, moving platforms and the object reset.
 * Frame counts convert to seconds at 60 frames a second, the rate the timings below rely on.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StageItemsTests : GameTest
{
    [Fact]
    public void TouchingAnItemAddsItsPopupScoreAndTheSpecialItemAddsSpecialItemScore()
    {
        Load("Stage1");
        ItemSpawner spawner = UnityEngine.Object.FindObjectOfType<ItemSpawner>();
        // The popup's score must be one of these configured values.
        int[] itemScores = UnityEngine.Object.FindObjectOfType<ScoreDisplay>().itemScores;
        Touch(GameObject.Find("Item"));
        ScoreDisplay popup = GameObject.Find("ScorePopup(Clone)").GetComponent<ScoreDisplay>();
        Assert.Contains(popup.GetCurrentScore(), itemScores);
        Assert.Equal(popup.GetCurrentScore().ToString(), popup.GetComponentInChildren<Text>().text);
        Assert.Equal(popup.GetCurrentScore(), GameManager.instance.GetScore());
        // The touched item is gone after the pickup.
        Assert.Null(GameObject.Find("Item"));

        // Chance 1 makes every spawn a special item, so one must appear within 400 frames.
        spawner.specialItemChance = 1f;
        Assert.True(RunUntil(() => GameObject.Find("SpecialItem") != null, 400));
        int before = GameManager.instance.GetScore();
        Touch(GameObject.Find("SpecialItem"));
        // The special item adds specialItemScore, not a popup value.
        Assert.Equal(before + spawner.specialItemScore, GameManager.instance.GetScore());
    }

    // The popup's own text drifts up and is cleared; the score display's text stays as it is, or unassigned.
    [Fact]
    public void ThePopupClearsItsOwnTextAndLeavesTheDisplaysText()
    {
        Load("Stage1");
        RectTransform text = GameObject.Find("ItemScoreText").GetComponent<RectTransform>();
        Vector3 start = text.localPosition;
        Touch(GameObject.Find("Item"));
        Text popup = GameObject.Find("ScorePopup(Clone)").GetComponentInChildren<Text>();
        Run("frames 65");
        // ItemScoreText, the display's own text, does not move; after 65 frames only the popup's
        // text is empty.
        Assert.Equal(start, text.localPosition);
        Assert.Equal("", popup.text);

        Load("Stage1");
        // With scoreText unassigned, a pickup must still run without an exception in the log.
        UnityEngine.Object.FindObjectOfType<ScoreDisplay>().scoreText = null;
        string log = Logged(() => Touch(GameObject.Find("Item")));
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void TenFThenTenDUnlockTheShieldAndCRaisesItForItsDurationDestroyingBulletsThatTouchIt()
    {
        Load("Stage1");
        GameObject player = GameManager.instance.playerInstance;
        PlayerShield shield = player.GetComponent<PlayerShield>();
        // A 2 s duration lets the frame counts below cover the whole shield.
        shield.shieldDuration = 2f;
        Slider gauge = player.GetComponentInChildren<Slider>(true);
        // C before the sequence raises nothing.
        Run("press C");
        Assert.False(shield.isShieldActive);
        // A D before the tenth F does not count.
        for (int i = 0; i < 10; i++)
        {
            Run("press F", "press D");
        }
        Run("press C");
        Assert.False(shield.isShieldActive);
        for (int i = 0; i < 10; i++)
        {
            // Ten D presses after the tenth F unlock the shield.
            Run("press D");
        }
        Run("press C");
        Assert.True(shield.isShieldActive);
        Assert.NotNull(GameObject.Find("Shield(Clone)"));
        Assert.True(gauge.gameObject.activeSelf);
        // The gauge counts down from the duration: its maximum is 2, and just after raising it the
        // value is just under 2.
        Assert.Equal(2f, gauge.maxValue);
        Assert.InRange(gauge.value, 1.9f, 2f);

        // The bullet prefab comes from the first wave's enemy, so it is the bullet the stage
        // fires.
        GameObject bulletPrefab = UnityEngine.Object.FindObjectOfType<EnemyManager>().enemyWaves[0].enemyPrefab.GetComponent<EnemyShooting>().enemyBulletPrefab;
        // Fired on the shield, or flying in from afar: the shield destroys each as it reaches it.
        GameObject bullet = UnityEngine.Object.Instantiate(bulletPrefab, player.transform.position, Quaternion.identity);
        // Three units away at 6 units a second, this bullet reaches the shield in about half a
        // second, within the 60 frames that follow.
        GameObject far = UnityEngine.Object.Instantiate(bulletPrefab, player.transform.position + Vector3.right * 3f, Quaternion.identity);
        far.GetComponent<Rigidbody2D>().velocity = Vector2.left * 6f;
        Run("frames 2");
        Assert.True(bullet == null);
        // Life stays at 3, so the bullet met the shield and not the player.
        Assert.Equal(3, player.GetComponent<PlayerController>().playerLife);

        Run("frames 60");
        Assert.True(far == null);
        Assert.Equal(3, player.GetComponent<PlayerController>().playerLife);
        // About 62 frames in, near 1 s, the gauge has run down to about half.
        Assert.InRange(gauge.value, 0.9f, 1.1f);
        // 65 more frames bring it to about 2.1 s, past the duration, so the shield, its object and
        // the gauge are gone.
        Run("frames 65");
        Assert.False(shield.isShieldActive);
        Assert.Null(GameObject.Find("Shield(Clone)"));
        Assert.False(gauge.gameObject.activeSelf);
    }

    [Fact]
    public void ASpecialItemComesWithItsSpriteAsATriggerAtASpawnPointAndScrollsOffTheLeftEdge()
    {
        Load("Stage1");
        ItemSpawner spawner = UnityEngine.Object.FindObjectOfType<ItemSpawner>();
        spawner.specialItemChance = 1f;
        // Clearing the items first leaves the next spawn to be the special one.
        spawner.ClearItems();
        Assert.True(RunUntil(() => GameObject.Find("SpecialItem") != null, 400));
        GameObject special = GameObject.Find("SpecialItem");
        Assert.Same(spawner.specialItemSprite, special.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(LayerMask.NameToLayer("Item"), special.layer);
        Assert.True(special.GetComponent<BoxCollider2D>().isTrigger);
        // It spawns at one of the first wave's spawn positions.
        Assert.Contains((Vector2)special.transform.position, spawner.waves[0].spawnPositions);
        float x = special.transform.position.x;
        Run("frames 30");
        // 30 frames are half a second, so it moves scrollSpeed / 2 to the left, to within 0.05.
        Assert.Equal(x - spawner.scrollSpeed / 2f, special.transform.position.x, 0.05f);
        // It is gone once it scrolls off the left edge, and another special item spawns after it.
        Assert.True(RunUntil(() => special == null, 600));
        Assert.True(RunUntil(() => GameObject.Find("SpecialItem") != null, 400));
    }

    [Theory]
    [InlineData("prefab", "ScoreDisplayPrefab is not assigned in the inspector.")]
    [InlineData("component", "ScoreDisplay component not found on the instantiated prefab.")]
    [InlineData("text", "ScoreText component not found!")]
    [InlineData("display", "ScoreDisplay component not found in the scene.")]
    public void AnItemScoreWithoutItsPartsLogsTheErrorScoresNothingAndTheGameGoesOn(string missing, string error)
    {
        Load("Stage1");
        ScoreDisplay display = UnityEngine.Object.FindObjectOfType<ScoreDisplay>();
        GameObject popup = display.scoreDisplayPrefab;
        // Each case removes one piece: the prefab reference, the popup's ScoreDisplay, the Text
        // object inside it, or the scene's ScoreDisplay.
        switch (missing)
        {
            case "prefab": display.scoreDisplayPrefab = null; break;
            case "component": UnityEngine.Object.DestroyImmediate(popup.GetComponent<ScoreDisplay>()); break;
            case "text": UnityEngine.Object.DestroyImmediate(popup.GetComponentInChildren<Text>().gameObject); break;
            case "display": UnityEngine.Object.DestroyImmediate(display); break;
        }
        string log = Logged(() => Touch(GameObject.Find("Item")));
        // Every message carries the Error: prefix.
        Assert.Contains("Error: " + error, log);
        Assert.Equal(0, GameManager.instance.GetScore());
        // No points are added, and enemies still spawn within 600 frames, so the stage goes on.
        Assert.True(RunUntil(() => GameObject.Find("Walker(Clone)") != null, 600));
    }

    [Fact]
    public void BackgroundAndGroundStripsScrollLeftAndWrapAround()
    {
        Load("BossRUSH");
        // At 20 a second for 75 frames, 1.25 s, the strips move 25 units, more than the 20 between
        // the two background copies, so they must wrap to stay in range.
        UnityEngine.Object.FindObjectOfType<ScrollingBackground>().scrollSpeed = 20f;
        Transform[] backgrounds = Named("Background(Clone)");
        // The ground blocks are GroundScroll's children, sorted left to right at the start.
        Transform[] ground = GameObject.Find("GroundScroll").transform.Cast<Transform>().OrderBy(b => b.position.x).ToArray();
        Assert.Equal(11, ground.Length);
        Run("frames 75");
        Assert.Equal(20f, backgrounds[0].position.x - backgrounds[1].position.x, 0.01f);
        Assert.InRange(backgrounds[1].position.x, -20f, 0f);
        float[] xs = ground.Select(b => b.position.x).ToArray();
        // The block that was leftmost is now rightmost: it wrapped to the far end.
        Assert.Equal(xs.Max(), ground[0].position.x);
        // Sorted, neighbours are still 2 apart, so the 11 blocks span 20 units with no gap or
        // overlap.
        Assert.All(xs.OrderBy(x => x).Zip(xs.OrderBy(x => x).Skip(1)), pair => Assert.Equal(2f, pair.Second - pair.First, 0.01f));
        // The row's left end sits near -10.
        Assert.InRange(xs.Min(), -11f, -9f);
    }

    [Fact]
    public void AGroundScrollWithoutBlockSettingsLaysNoBlocksAndTheGameGoesOn()
    {
        Load("BossRUSH");
        // With the first wave's block settings cleared, the new InfiniteGroundScroll has nothing
        // to lay.
        UnityEngine.Object.FindObjectOfType<EnemyManager>().enemyWaves[0].blockSettingsList.Clear();
        GameObject scroll = new GameObject("GroundScroll");
        scroll.AddComponent<InfiniteGroundScroll>();
        string log = Logged(() => Run("frames 10"));
        Assert.DoesNotContain("Exception", log);
        // After 10 frames it has no child blocks, and no exception was logged.
        Assert.Empty(scroll.transform.Cast<Transform>());
    }

    [Fact]
    public void AWaveWithoutCloudsLeavesTheCloudPrefabsActiveOnceTheSceneEnds()
    {
        Load("Stage1");
        ImageScroller clouds = UnityEngine.Object.FindObjectOfType<ImageScroller>();
        // Index 1 is the second wave; its display is turned off.
        clouds.waves[1].isDisplayEnabled = false;
        // Killing the first wave's four enemies moves play to the second wave, and the scroller
        // must end up disabled within 300 frames.
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<Enemy>().Length == 4, 700));
        KillAll();
        Assert.True(RunUntil(() => !clouds.enabled, 300));
        GameObject[] prefabs = clouds.imagePrefabs;
        Run("scene Title");
        // The prefabs read before leaving must be active after the switch to Title.
        Assert.All(prefabs, prefab => Assert.True(prefab.activeSelf));
    }

    [Fact]
    public void FloatingBlocksFadeInOneByOneStayThenFadeOutAndComeBack()
    {
        Load("Stage1");
        BlockController controller = UnityEngine.Object.FindObjectOfType<BlockController>();
        // Short timings: half a second to fade, 2 s shown, 2 s hidden.
        controller.fadeDuration = 0.5f;
        controller.displayDuration = 2f;
        controller.hideDuration = 2f;
        // 72 frames, 1.2 s: the blocks at x 2 and 3 are opaque, and the one at x 4 is part way in.
        Run("frames 72");
        Transform[] blocks = Named("FloatingBlock(Clone)");
        Assert.Equal(new[] { 2f, 3f, 4f }, blocks.Select(b => b.position.x));
        float[] alphas = blocks.Select(b => b.GetComponent<SpriteRenderer>().color.a).ToArray();
        Assert.Equal(new[] { 1f, 1f }, alphas.Take(2));
        Assert.InRange(alphas[2], 0.3f, 0.7f);
        // At 207 frames, 3.45 s, five blocks are out and all are opaque.
        Run("frames 135");
        Assert.Equal(5, Named("FloatingBlock(Clone)").Length);
        Assert.All(Named("FloatingBlock(Clone)"), b => Assert.Equal(1f, b.GetComponent<SpriteRenderer>().color.a));
        // At 372 frames, 6.2 s, only two are left.
        Run("frames 165");
        Assert.Equal(2, Named("FloatingBlock(Clone)").Length);
        // At 447 frames, 7.45 s, none are left.
        Run("frames 75");
        Assert.Empty(Named("FloatingBlock(Clone)"));
        // At 552 frames, 9.2 s, the first has come back.
        Run("frames 105");
        Assert.Single(Named("FloatingBlock(Clone)"));
    }

    [Fact]
    public void TheDrifterFloatsRoundItsSpotTheRuneRingTurnsAndThePlatformPassesUpward()
    {
        Load("BossRUSH");
        Transform drifter = GameObject.Find("Drifter").transform;
        Transform rune = GameObject.Find("RuneRing").transform;
        // The start angle, to compare with the angle after 300 frames.
        float turned = rune.eulerAngles.z;
        // The starting values sit on the wrong side, so the first frame replaces both.
        float low = 9f, high = -9f;
        for (int i = 0; i < 300; i++)
        {
            Run("frames 1");
            // The drifter never moves more than 0.3 either side of x -6.
            Assert.InRange(drifter.position.x, -6.3f, -5.7f);
            low = Math.Min(low, drifter.position.y);
            high = Math.Max(high, drifter.position.y);
        }
        Assert.Equal(2.5f, low, 0.02f);
        // Its height spans 2.5 to 3.5, half a unit either side of 3.
        Assert.Equal(3.5f, high, 0.02f);
        // Over 300 frames, 5 s, the ring turns 100 degrees, 20 a second.
        Assert.Equal(turned + 100f, rune.eulerAngles.z, 0.5f);
        // An offset of 0 is the upward pass direction here.
        Assert.Equal(0f, GameObject.Find("Platform").GetComponent<PlatformEffector2D>().rotationalOffset);
    }

    [Theory]
    [InlineData(EffectorDirectionController.PassDirection.Up, -1f)]
    [InlineData(EffectorDirectionController.PassDirection.Down, -3f)]
    public void APlayerFallingOnThePlatformLandsUnlessItPassesDownwardAndAHitLeavesItThere(EffectorDirectionController.PassDirection pass, float y)
    {
        Load("Stage1");
        GameObject platform = GameObject.Find("Platform");
        platform.SetActive(false);
        platform.GetComponent<EffectorDirectionController>().passDirection = pass;
        // The scene's platform is switched off and given the direction, so the copy made from it
        // starts active with that direction; the original stays inactive.
        UnityEngine.Object.Instantiate(platform).SetActive(true);
        Transform player = GameManager.instance.playerInstance.transform;
        // The player starts above the platform at x -1.5.
        player.position = new Vector3(-1.5f, 1f, 0f);
        Run("frames 120");
        // Up lands the player on the platform at -1; Down lets it fall through to the ground at
        // -3.
        Assert.Equal(y, player.position.y, 3);
        GameObject walker = UnityEngine.Object.FindObjectOfType<EnemyManager>().enemyWaves[0].enemyPrefab;
        UnityEngine.Object.Instantiate(walker.GetComponent<EnemyShooting>().enemyBulletPrefab, player.position, Quaternion.identity);
        Run("frames 60");
        Assert.Equal(2, player.GetComponent<PlayerController>().playerLife);
        // A bullet hit takes one life, 3 to 2, and the player stays at the same height.
        Assert.Equal(y, player.position.y, 3);
    }

    [Fact]
    public void ObjectResetManagerPutsBackAndReactivatesItsObjects()
    {
        Load("Stage1");
        GameObject platform = GameObject.Find("Platform");
        GameObject blocks = GameObject.Find("BlockController");
        platform.transform.position = new Vector3(3f, 2f, 0f);
        platform.transform.rotation = Quaternion.Euler(0f, 0f, 45f);
        blocks.SetActive(false);
        UnityEngine.Object.FindObjectOfType<ObjectResetManager>().ResetAllObjects();
        // The platform is back at its start position and rotation, and the deactivated
        // BlockController is active again.
        Assert.Equal(new Vector3(-1.5f, -1.75f, 0f), platform.transform.position);
        Assert.Equal(Quaternion.identity, platform.transform.rotation);
        Assert.True(blocks.activeSelf);
    }

    static void Touch(GameObject item)
    {
        // Moves the item onto the player, not the player onto the item, then runs two frames for
        // the pickup to be handled.
        item.transform.position = GameManager.instance.playerInstance.transform.position;
        Run("frames 2");
    }
}
