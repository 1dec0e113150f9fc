/*
 * Spawns background images at random times and positions and slides each one left until its
 * lifetime ends, following per-wave settings. EnemyManager's wave-change event selects the current
 * wave. A wave with scrolling or display off destroys every tracked image, deactivates the image
 * prefab assets and disables this component; a wave with both on reverses that. One endless
 * SpawnImages loop launches a ScrollImage coroutine per image, and both check the current wave's
 * flags every step, so a wave change takes effect on images already moving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ImageScroller : MonoBehaviour
{
    public GameObject[] imagePrefabs; // 流す画像のプレハブ
    public Vector2[] spawnPositions; // 画像の初期位置
    public WaveSettings[] waves; // 各ウェーブの設定

    private int currentWaveIndex;
    /// <summary>
    /// Holds each image that was spawned and not yet destroyed, so a wave change or the end of a
    /// game can remove them together.
    /// </summary>
    private List<GameObject> activeImages = new List<GameObject>(); // アクティブな画像リスト

    [System.Serializable]
    public class WaveSettings
    {
        public bool isScrollingEnabled = true; // スクロールのオン・オフ
        public bool isDisplayEnabled = true; // 表示のオン・オフ
        public float scrollSpeed = 2.0f; // 各ウェーブのスクロール速度
        public float minSpawnTime = 1.0f; // 各ウェーブの最小スポーン時間
        public float maxSpawnTime = 5.0f; // 各ウェーブの最大スポーン時間
        public float imageLifetime = 10.0f; // 各ウェーブの画像の消滅時間
    }

    void Start()
    {
        // With anything other than four spawn positions, setup stops without a message: the event
        // is never subscribed and nothing spawns.
        if (spawnPositions.Length != 4)
        {
            return;
        }

        if (imagePrefabs.Length != 4)
        {
            Debug.LogError("Image prefabs must have exactly 4 elements.");
            return;
        }

        if (waves.Length == 0)
        {
            Debug.LogError("Waves must have at least one element.");
            return;
        }

        EnemyManager.OnWaveChanged += SetCurrentWave; // ウェーブ変更イベントの登録
        StartCoroutine(SpawnImages()); // 画像スポーンを開始
    }

    void OnDestroy()
    {
        EnemyManager.OnWaveChanged -= SetCurrentWave; // ウェーブ変更イベントの解除
        // Prefab assets that a wave turned off are turned back on, so the change does not outlive
        // the scene.
        foreach (GameObject prefab in imagePrefabs)
        {
            prefab.SetActive(true);
        }
    }

    // 現在のウェーブを設定するメソッド
    public void SetCurrentWave(int waveIndex)
    {
        // An out-of-range index is rejected and the previous wave stays current.
        if (waveIndex < 0 || waveIndex >= waves.Length)
        {
            Debug.LogError("Invalid wave index.");
            return;
        }

        currentWaveIndex = waveIndex;

        // スクロールまたは表示が無効になった場合、すべてのアクティブな画像を破棄し、保存されたリストから削除
        if (!waves[currentWaveIndex].isScrollingEnabled || !waves[currentWaveIndex].isDisplayEnabled)
        {
            foreach (GameObject image in activeImages)
            {
                if (image != null)
                {
                    Destroy(image);
                }
            }
            activeImages.Clear(); // リストをクリア
            foreach (GameObject prefab in imagePrefabs)
            {
                // Deactivating the prefab assets means any later Instantiate starts inactive until
                // they are reactivated, here or when the scroller is destroyed.
                prefab.SetActive(false); // プレハブを非アクティブにする
            }
            // Disabling the component does not stop its coroutines, so SpawnImages keeps polling
            // and spawns again once a later wave turns both flags back on.
            enabled = false; // スクリプトを無効にする
        }
        else
        {
            enabled = true; // スクリプトを有効にする
            foreach (GameObject prefab in imagePrefabs)
            {
                prefab.SetActive(true); // プレハブをアクティブにする
            }
        }
    }

    IEnumerator SpawnImages()
    {
        while (true)
        {
            if (waves[currentWaveIndex].isScrollingEnabled && waves[currentWaveIndex].isDisplayEnabled)
            {
                // A fresh delay is drawn for each image; with the defaults it falls between 1 and
                // 5 seconds.
                float waveSpawnDelay = Random.Range(waves[currentWaveIndex].minSpawnTime, waves[currentWaveIndex].maxSpawnTime);
                yield return new WaitForSeconds(waveSpawnDelay);

                // The wave can change during the wait, so both flags are checked again before
                // spawning.
                if (!waves[currentWaveIndex].isScrollingEnabled)
                {
                    continue; // スクロールが無効ならスキップ
                }

                if (!waves[currentWaveIndex].isDisplayEnabled)
                {
                    continue; // 表示が無効ならスキップ
                }

                Vector2 randomPosition = spawnPositions[Random.Range(0, spawnPositions.Length)];
                GameObject newImage = Instantiate(imagePrefabs[Random.Range(0, imagePrefabs.Length)], randomPosition, Quaternion.identity);
                activeImages.Add(newImage); // アクティブな画像リストに追加
                StartCoroutine(ScrollImage(newImage));
            }
            else
            {
                // While the wave is off, the loop waits one frame at a time and checks again.
                yield return null;
            }
        }
    }

    IEnumerator ScrollImage(GameObject image)
    {
        float elapsedTime = 0f;
        // Speed and lifetime are taken from the wave that was current when the image spawned;
        // later wave changes only decide whether the image is removed early.
        float scrollSpeed = waves[currentWaveIndex].scrollSpeed;
        float imageLifetime = waves[currentWaveIndex].imageLifetime;

        while (elapsedTime < imageLifetime)
        {
            if (image == null)
            {
                yield break;
            }

            if (!waves[currentWaveIndex].isScrollingEnabled || !waves[currentWaveIndex].isDisplayEnabled)
            {
                Destroy(image);
                activeImages.Remove(image); // リストから削除
                yield break;
            }

            // At speed 2 the image moves 2 units left per second, so over the default 10-second
            // lifetime it travels about 20 units.
            image.transform.Translate(Vector2.left * scrollSpeed * Time.deltaTime);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        if (image != null)
        {
            Destroy(image);
            activeImages.Remove(image); // リストから削除
        }
    }

    // アクティブな画像を破棄するメソッド
    public void DestroyAllActiveImages()
    {
        foreach (GameObject image in activeImages)
        {
            if (image != null)
            {
                Destroy(image);
            }
        }
        activeImages.Clear(); // リストをクリア
    }
    // ゲームクリア時にスクロール速度をリセットするメソッド
    public void ResetScrollSpeed()
    {
        foreach (WaveSettings wave in waves)
        {
            // Setting every wave's speed to 0 only affects images spawned afterwards, because
            // ScrollImage copies the speed at spawn.
            wave.scrollSpeed = 0.0f;
        }
    }
    public void DisableDisplay()
    {
        foreach (WaveSettings wave in waves)
        {
            // With display off on every wave, SpawnImages only idles and each running ScrollImage
            // destroys its image on its next frame. Unlike SetCurrentWave, this leaves the prefabs
            // and the enabled flag unchanged.
            wave.isDisplayEnabled = false;
        }
    }
}
