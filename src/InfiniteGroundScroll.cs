/*
 * Scrolls a row of ground blocks endlessly using block settings supplied by EnemyManager. Until an
 * EnemyManager is found, Start and then Update keep searching; the first time one is found the
 * blocks are laid out, so the settings are read only once. After that, each frame moves every
 * block by scrollSpeed and recycles the leftmost block to the far right once it has moved a full
 * width past startPosition.
 */
using UnityEngine;

public class InfiniteGroundScroll : MonoBehaviour
{
    private int initialBlockCount = 5;             // 初期に配置するブロック数
    private Vector3 startPosition = new Vector3(0, 0, 0); // 初期位置
    private float scrollSpeed = -2f;                // 背景のスクロール速度
    private GameObject groundBlockPrefab;
    private GameObject[] groundBlocks;              // 背景ブロック群
    private float blockWidth;                       // ブロックの幅
    private EnemyManager enemyManager;

    void Start()
    {
        enemyManager = FindObjectOfType<EnemyManager>();
        if (enemyManager != null)
        {
            InitializeGroundBlocks();
        }
    }

    void Update()
    {
        if (enemyManager == null)
        {
            enemyManager = FindObjectOfType<EnemyManager>();
            if (enemyManager != null)
            {
                InitializeGroundBlocks();
            }
            return;
        }

        // Without block settings no blocks were laid, so there is nothing to scroll.
        if (groundBlocks == null)
        {
            return;
        }

        foreach (GameObject block in groundBlocks)
        {
            block.transform.Translate(scrollSpeed * Time.deltaTime, 0, 0);
        }

        // Example: with width 2 and start x 0, the first block is recycled once its x drops below
        // -2.
        if (groundBlocks[0].transform.position.x < startPosition.x - blockWidth)
        {
            MoveFirstBlockToEnd();
        }
    }

    void InitializeGroundBlocks()
    {
        var blockSettings = enemyManager.GetCurrentBlockSettings();
        if (blockSettings == null) return;

        groundBlockPrefab = blockSettings.blockPrefab;
        initialBlockCount = blockSettings.initialBlockCount;
        startPosition = blockSettings.startPosition;
        scrollSpeed = blockSettings.scrollSpeed;

        // Blocks are spaced by the prefab sprite's world width, so they sit edge to edge.
        blockWidth = groundBlockPrefab.GetComponent<SpriteRenderer>().bounds.size.x;
        groundBlocks = new GameObject[initialBlockCount];

        for (int i = 0; i < initialBlockCount; i++)
        {
            groundBlocks[i] = Instantiate(groundBlockPrefab, startPosition + new Vector3(i * blockWidth, 0, 0), Quaternion.identity, transform);
        }
    }

    void MoveFirstBlockToEnd()
    {
        GameObject firstBlock = groundBlocks[0];
        float lastBlockX = groundBlocks[groundBlocks.Length - 1].transform.position.x;
        // Placing it one width after the last block keeps the gap exact whatever the frame step;
        // the loop then rotates the array so index 0 is the leftmost block again.
        firstBlock.transform.position = new Vector3(lastBlockX + blockWidth, startPosition.y, startPosition.z);
        for (int i = 0; i < groundBlocks.Length - 1; i++)
        {
            groundBlocks[i] = groundBlocks[i + 1];
        }
        groundBlocks[groundBlocks.Length - 1] = firstBlock;
    }
}
