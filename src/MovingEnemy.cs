/*
 * Moves an enemy in one of two ways. Type1 patrols back and forth along its local x axis,
 * reversing and flipping its sprite each time it travels more than range from where the current
 * leg began. Type2 bobs around its spawn point on two sine waves, recomputing its absolute
 * position each frame.
 */
using UnityEngine;

public class MovingEnemy : MonoBehaviour
{
    public float speed = 3f; //移動速度
    public float range = 200f; //移動範圍
    public float floatSpeed = 1f; //浮動速度
    public float floatRange = 0.5f; //浮動範圍（上下）
    public float horizontalFloatRange = 0.3f; //水平浮動範圍
    private Vector2 startPosition; //初始位置
    /// <summary>
    /// Starts true, and Start sets flipX to match, so the first Type1 leg moves right with a
    /// flipped sprite.
    /// </summary>
    private bool movingPositiveDirection = true; //方向標誌
    public enum MovementType { Type1, Type2 };
    public MovementType movementType; //移動模式
    private SpriteRenderer spriteRenderer;
    private float originalX; //初始X位置
    private float originalY; //初始Y位置

    void Start()
    {
        //初始化敵人位置
        startPosition = transform.position;
        originalX = startPosition.x;
        originalY = startPosition.y;

        //獲取SpriteRenderer
        spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer == null)
        {
            Debug.LogError("SpriteRenderer component not found on the enemy object.");
            // Disabling the component stops Update, so neither movement runs without a
            // SpriteRenderer.
            enabled = false;
            return;
        }
        spriteRenderer.flipX = movingPositiveDirection;
        spriteRenderer.sortingOrder = 10;
    }

    void Update()
    {
        switch (movementType)
        {
            case MovementType.Type1:
                MoveHorizontally();
                break;
            case MovementType.Type2:
                FloatVerticallyAndHorizontally();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Translate uses the object's local axes. With speed 3 and range 200, each leg lasts about
    /// 66.7 s. startPosition resets at each turn, so every leg is measured from where the last one
    /// ended.
    /// </summary>
    void MoveHorizontally()
    {
        if (movingPositiveDirection)
        {
            transform.Translate(Vector2.right * speed * Time.deltaTime);
            if (Vector2.Distance(startPosition, transform.position) > range)
            {
                movingPositiveDirection = false;
                Flip();
                startPosition = transform.position;
            }
        }
        else
        {
            transform.Translate(Vector2.left * speed * Time.deltaTime);
            if (Vector2.Distance(startPosition, transform.position) > range)
            {
                movingPositiveDirection = true;
                Flip();
                startPosition = transform.position;
            }
        }
    }

    /// <summary>
    /// Position is rebuilt from the spawn point each frame, so the motion never drifts. With
    /// floatSpeed 1, the vertical cycle lasts about 6.28 s and the horizontal one, at half
    /// frequency, about 12.57 s.
    /// </summary>
    void FloatVerticallyAndHorizontally()
    {
        //垂直浮動
        float newY = originalY + Mathf.Sin(Time.time * floatSpeed) * floatRange;

        //水平浮動
        float newX = originalX + Mathf.Sin(Time.time * floatSpeed * 0.5f) * horizontalFloatRange;

        //應用浮動位置（水準和垂直）
        transform.position = new Vector2(newX, newY);
    }

    /// <summary>
    /// Toggles flipX rather than setting it, so the sprite stays in step with
    /// movingPositiveDirection only because Start set both to the same value.
    /// </summary>
    void Flip()
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.flipX = !spriteRenderer.flipX;
        }
    }
}
