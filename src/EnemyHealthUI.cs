/*
 * Mirrors the Enemy on the same object in a UI slider: Start fixes the slider's maximum to the hit
 * points at that moment, and Update copies the current hit points into it every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyHealthUI : MonoBehaviour
{
    public Slider healthSlider;  // HPゲージ用のSlider参照
    private Enemy enemy;         // 敵のHPを参照するための変数

    void Start()
    {
        // 敵のEnemyスクリプトを取得
        enemy = GetComponent<Enemy>();
        if (enemy != null && healthSlider != null)
        {
            // Sliderの最大値を敵の最大HPに設定
            healthSlider.maxValue = enemy.hitPoints;
            healthSlider.value = enemy.hitPoints;  // 初期値を現在のHPに設定
        }
        else
        {
            Debug.LogError("Enemy or HealthSlider is not assigned.");
        }
    }

    void Update()
    {
        // 常に敵のHPを更新
        if (enemy != null && healthSlider != null)
        {
            healthSlider.value = enemy.hitPoints;
        }
    }
}
