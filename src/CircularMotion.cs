/*
 * Moves a UI element around a circle centred on where it started. Start stores that anchored
 * position once; each Update adds speed times the frame time to an angle and places the element
 * radius units away along that angle.
 */
using UnityEngine;

// 円形移動を制御するクラス
public class CircularMotion : MonoBehaviour
{
    // 円の半径
    public float radius = 50f;

    // 移動速度
    public float speed = 10f;

    // RectTransformへの参照
    private RectTransform rectTransform;

    // オブジェクトの初期位置
    private Vector3 startPosition;

    // 現在の角度
    private float angle;

    // Startメソッドは、オブジェクトが生成された際に一度だけ呼ばれる
    void Start()
    {
        // RectTransformコンポーネントを取得
        rectTransform = GetComponent<RectTransform>();

        // RectTransformコンポーネントが取得できているか確認
        if (rectTransform == null)
        {
            Debug.LogError("RectTransform component is missing!");
            return;
        }

        // オブジェクトの初期位置を保存
        startPosition = rectTransform.anchoredPosition3D;
    }

    // Updateメソッドは、フレームごとに呼ばれる
    void Update()
    {
        // 角度を更新
        angle += speed * Time.deltaTime;

        // 新しい位置座標を計算
        float x = Mathf.Cos(angle) * radius;
        // The angle is in radians, so with speed 10 one full turn takes 2π/10, about 0.63 seconds.
        float y = Mathf.Sin(angle) * radius;

        // 新しい位置座標を設定
        rectTransform.anchoredPosition3D = startPosition + new Vector3(x, y, 0);
    }
}
