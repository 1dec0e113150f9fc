/*
 * On Start, turns off 2D physics collisions between each listed enemy prefab's layer and the
 * Ground layer, and between every pair of listed enemy layers, including each layer with itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisableCollisions : MonoBehaviour
{
    public List<GameObject> enemyPrefabs;
    public LayerMask blockLayer;

    void Start()
    {
        foreach (GameObject enemyPrefab in enemyPrefabs)
        {
            int enemyLayer = enemyPrefab.layer;
            Physics2D.IgnoreLayerCollision(enemyLayer, LayerMask.NameToLayer("Ground"), true);

            foreach (GameObject otherEnemyPrefab in enemyPrefabs)
            {
                Physics2D.IgnoreLayerCollision(enemyLayer, otherEnemyPrefab.layer, true);
            }
        }
    }
}
