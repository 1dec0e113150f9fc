/*
 * Moves this object in a straight line, picks a new random direction every changeDirectionInterval
 * seconds and reflects off the main camera's viewport edges.
 */
using UnityEngine;

public class WanderingEnemy : MonoBehaviour
{
    public float speed = 2f;
    public float changeDirectionInterval = 2f;

    private Vector2 direction;
    private float changeDirectionTimer;

    void Start()
    {
        direction = GetRandomDirection();
        changeDirectionTimer = changeDirectionInterval;
    }

    void Update()
    {
        // 敵の移動
        transform.Translate(direction * speed * Time.deltaTime);

        // 方向変更のタイマー
        changeDirectionTimer -= Time.deltaTime;
        if (changeDirectionTimer <= 0)
        {
            direction = GetRandomDirection();
            changeDirectionTimer = changeDirectionInterval;
        }

        // 画面端に達したら跳ね返る
        CheckBounds();
    }

    Vector2 GetRandomDirection()
    {
        float angle = Random.Range(0f, 360f);
        // Cos and sin of one angle already form a unit vector, so each frame's step is speed ×
        // deltaTime.
        return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)).normalized;
    }

    void CheckBounds()
    {
        Vector3 screenBounds = Camera.main.WorldToViewportPoint(transform.position);

        // Viewport coordinates run from 0 to 1 across the view; e.g. x = 1.02 flips direction.x
        // and clamps x to 1, pulling the object back onto the edge.
        if (screenBounds.x <= 0f || screenBounds.x >= 1f)
        {
            direction.x = -direction.x;
            screenBounds.x = Mathf.Clamp01(screenBounds.x);
        }
        if (screenBounds.y <= 0f || screenBounds.y >= 1f)
        {
            direction.y = -direction.y;
            screenBounds.y = Mathf.Clamp01(screenBounds.y);
        }

        transform.position = Camera.main.ViewportToWorldPoint(screenBounds);
    }
}
