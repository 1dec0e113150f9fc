/*
 * Repeats a show-and-hide cycle forever: five blocks appear one after another in a row, each
 * fading in with a spawn sound, stay for displayDuration, then fade out one at a time and are
 * destroyed, and the row then stays empty for hideDuration. ToggleBlocks drives the cycle and
 * waits for each fade coroutine to finish before moving on, and spawnedBlocks carries the blocks
 * from the fade-in to the fade-out, which empties it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlockController : MonoBehaviour
{
    [Header("Block Settings")]
    public GameObject blockPrefab;

    public Vector3 startPosition = new Vector3(0, 0, 0);
    public float blockSpacing = 1f;
    public float displayDuration = 5f; // 画面に表示される時間
    public float hideDuration = 5f; // 画面に表示されない時間
    public float fadeDuration = 1f; // フェードインとフェードアウトの時間
    private List<GameObject> spawnedBlocks = new List<GameObject>();
    [Header("Audio Settings")]
    public AudioClip spawnSound;
    public AudioSource audioSource;

    void Start()
    {
        if (audioSource == null)
        {
            // Added before the cycle starts so the first spawn sound already has a source to play
            // on.
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        StartCoroutine(ToggleBlocks());
    }

    IEnumerator ToggleBlocks()
    {
        while (true)
        {
            yield return StartCoroutine(FadeInBlocks());
            yield return new WaitForSeconds(displayDuration);
            yield return StartCoroutine(FadeOutBlocks());
            yield return new WaitForSeconds(hideDuration);
        }
    }

    IEnumerator FadeInBlocks()
    {
        // Blocks are placed blockSpacing apart from startPosition, e.g. spacing 1 from the origin
        // gives x = 0, 1, 2, 3, 4; each block waits for the previous one's fade, so the whole
        // fade-in takes about five fadeDurations.
        for (int i = 0; i < 5; i++)
        {
            Vector3 spawnPosition = startPosition + new Vector3(i * blockSpacing, 0, 0);
            GameObject newBlock = Instantiate(blockPrefab, spawnPosition, Quaternion.identity);
            spawnedBlocks.Add(newBlock);
            if (spawnSound != null && audioSource != null)
            {
                audioSource.PlayOneShot(spawnSound);
            }

            SpriteRenderer sr = newBlock.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                for (float t = 0; t < fadeDuration; t += Time.deltaTime)
                {
                    Color color = sr.color;
                    color.a = Mathf.Lerp(0, 1, t / fadeDuration);
                    sr.color = color;
                    yield return null;
                }
                // Forces full opacity, because the loop stops on the last frame before
                // fadeDuration and never writes exactly 1.
                sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1);
            }
        }
    }

    IEnumerator FadeOutBlocks()
    {
        foreach (GameObject block in spawnedBlocks)
        {
            SpriteRenderer sr = block.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                for (float t = 0; t < fadeDuration; t += Time.deltaTime)
                {
                    Color color = sr.color;
                    color.a = Mathf.Lerp(1, 0, t / fadeDuration);
                    sr.color = color;
                    yield return null;
                }
                sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0);
            }
            // Blocks without a SpriteRenderer skip the fade and are destroyed at once.
            Destroy(block);
        }
        spawnedBlocks.Clear();
    }
}
