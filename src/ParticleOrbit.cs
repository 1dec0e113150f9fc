/*
 * Creates one particle object as a child of targetImage and, each frame, moves it to an orbit
 * offset in the target's local space, driven by Time.time times orbitSpeed. If either reference is
 * missing, Start logs an error and returns, so no particle exists and Update does nothing.
 */
using UnityEngine;

public class ParticleOrbit : MonoBehaviour
{
    public Transform targetImage; // ターゲットとなるイメージのTransform（回転の中心）
    public GameObject particlePrefab; // パーティクルのプレハブ
    public float orbitRadius = 50f; // 回転の半径（ピクセル単位）
    public float orbitSpeed = 1f; // 回転の速度（ラジアン/秒）
    public Vector3 orbitAxis = Vector3.up; // 回転の軸

    private GameObject instantiatedParticle;

    void Start()
    {
        if (targetImage == null)
        {
            Debug.LogError("Target image is not assigned.");
            return;
        }

        if (particlePrefab == null)
        {
            Debug.LogError("ParticlePrefab is not assigned.");
            return;
        }

        // パーティクルのインスタンスをシーンに追加
        instantiatedParticle = Instantiate(particlePrefab, targetImage.position, Quaternion.identity);
        instantiatedParticle.transform.SetParent(targetImage, false);

        // 初期位置を設定
        UpdateParticlePosition(0);
    }

    void Update()
    {
        if (instantiatedParticle != null)
        {
            float angle = Time.time * orbitSpeed;
            UpdateParticlePosition(angle);
        }
    }

    void UpdateParticlePosition(float angle)
    {
        // 軌道を計算
        Vector3 offset = new Vector3(Mathf.Cos(angle) * orbitRadius, Mathf.Sin(angle) * orbitRadius, 0);
        // The circle offset is also rotated about orbitAxis by the same angle; with the default up
        // axis at angle π/2, the offset (0, r, 0) stays (0, r, 0).
        Vector3 rotatedOffset = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, orbitAxis) * offset;

        instantiatedParticle.transform.localPosition = rotatedOffset;
    }
}
