using System.Collections.Generic;
using UnityEngine;

public class LifeManager : MonoBehaviour
{
    public GameObject lifeIconPrefab; // ライフアイコンのプレハブ
    public Transform lifePanel; // ライフアイコンを配置するパネル

    private List<GameObject> lifeIcons = new List<GameObject>(); // ライフアイコンのリスト

    private SoundEffectPlayer soundEffectPlayer;

    void Start()
    {
        soundEffectPlayer = GetComponent<SoundEffectPlayer>();

        if (soundEffectPlayer == null)
        {
            Debug.LogError("SoundEffectPlayer component not found on " + gameObject.name);
        }

        // 初期ライフ表示を設定
        InitializeLives(GameManager.instance.playerInstance.GetComponent<PlayerController>().playerLife);
    }
    void OnDestroy()
    {
        PlayerController.onLifeChange -= UpdateLives;
    }

    // ライフアイコンを初期化するメソッド
    public void InitializeLives(int lives)
    {
        // 既存のライフアイコンをすべて削除
        foreach (GameObject lifeIcon in lifeIcons)
        {
            Destroy(lifeIcon);
        }
        lifeIcons.Clear();

        // 新しいライフアイコンを生成
        for (int i = 0; i < lives; i++)
        {
            GameObject newLifeIcon = Instantiate(lifeIconPrefab, lifePanel);
            newLifeIcon.transform.localScale = Vector3.one; // スケールを元に戻す
            lifeIcons.Add(newLifeIcon);
        }
    }

    // ライフアイコンを更新するメソッド
    public void UpdateLives(int lives)
    {
        // 必要に応じてライフアイコンを追加
        while (lives > lifeIcons.Count)
        {
            GameObject newLifeIcon = Instantiate(lifeIconPrefab, lifePanel);
            newLifeIcon.transform.localScale = Vector3.one; // スケールを元に戻す
            lifeIcons.Add(newLifeIcon);

            // ライフ増加時にSE再生
            if (soundEffectPlayer != null)
            {
                soundEffectPlayer.PlayLifeIncreaseSound();
            }
        }

        // ライフアイコンの表示を更新
        for (int i = 0; i < lifeIcons.Count; i++)
        {
            // Extra icons are hidden rather than destroyed, so they can be reused when lives grow
            // again; a reused one plays the life increase sound as a new one does.
            if (i < lives && !lifeIcons[i].activeSelf && soundEffectPlayer != null)
            {
                soundEffectPlayer.PlayLifeIncreaseSound();
            }
            lifeIcons[i].SetActive(i < lives);
        }
    }
}
