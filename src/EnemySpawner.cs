/*
 * Spawns enemies wave by wave from the wave settings held by EnemyManager. Each wave is released
 * in timed batches at fixed spawn points, and each new enemy gets the shared player Transform.
 * After a wave, the spawner waits until EnemyManager reports a different wave index before reading
 * the next wave's settings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public Vector2[] spawnPositions;

    /// <summary>
    /// Hidden in the Inspector and handed unchanged to each spawned EnemyMovement, so it must be
    /// assigned before enemies spawn.
    /// </summary>
    [HideInInspector]
    public Transform playerTransform;

    private EnemyManager enemyManager;

    private void Start()
    {
        enemyManager = FindObjectOfType<EnemyManager>();
        StartCoroutine(SpawnEnemies());
    }

    /// <summary>
    /// Spawns the current wave once, then waits for EnemyManager to move on to another wave.
    /// </summary>
    private IEnumerator SpawnEnemies()
    {
        while (true)
        {
            int currentWave = enemyManager.GetCurrentWaveIndex();
            float batchInterval = enemyManager.enemyWaves[currentWave].batchInterval;
            int batchSize = enemyManager.enemyWaves[currentWave].enemiesPerBatch;
            int enemiesToSpawn = enemyManager.enemyWaves[currentWave].enemiesPerWave;

            while (enemiesToSpawn > 0)
            {
                int spawnCount = Mathf.Min(batchSize, enemiesToSpawn);

                for (int i = 0; i < spawnCount; i++)
                {
                    if (i < spawnPositions.Length)
                    {
                        Vector2 position = spawnPositions[i];
                        GameObject enemyPrefab = enemyManager.GetCurrentEnemyPrefab();

                        if (enemyPrefab != null)
                        {
                            GameObject spawnedEnemy = Instantiate(enemyPrefab, position, Quaternion.identity);

                            EnemyMovement movementScript = spawnedEnemy.GetComponent<EnemyMovement>();
                            if (movementScript != null)
                            {
                                movementScript.playerTransform = playerTransform;
                            }

                            // 忽略怪物與地面的碰撞
                            int enemyLayer = LayerMask.NameToLayer("Enemy");
                            int groundLayer = LayerMask.NameToLayer("Ground");
                            // Sets a global layer rule, so it affects every object on these two
                            // layers, not just this enemy.
                            Physics2D.IgnoreLayerCollision(enemyLayer, groundLayer, true);
                        }
                    }
                }

                enemiesToSpawn -= spawnCount;

                if (enemiesToSpawn > 0)
                {
                    yield return new WaitForSeconds(batchInterval);
                }
            }

            // Holds here until the wave index changes. Without this wait, the loop would respawn
            // the same wave immediately.
            yield return new WaitUntil(() => enemyManager.GetCurrentWaveIndex() != currentWave);
        }
    }
}
