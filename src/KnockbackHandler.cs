/*
 * Pushes the Rigidbody2D at a fixed velocity along a given direction for a short time, then stops
 * it.
 */
using System.Collections;
using UnityEngine;

public class KnockbackHandler : MonoBehaviour
{
    public float knockbackForce = 5f;
    public float knockbackDuration = 0.2f;
    private Rigidbody2D rb;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    public void ApplyKnockback(Vector2 direction)
    {
        StartCoroutine(KnockbackRoutine(direction));
    }

    private IEnumerator KnockbackRoutine(Vector2 direction)
    {
        float timer = 0;
        // The velocity is set again every frame so drag or contacts cannot slow the push; for a
        // unit direction with force 5 over 0.2 seconds, that is about 1 unit of travel.
        while (timer < knockbackDuration)
        {
            rb.velocity = direction * knockbackForce;
            timer += Time.deltaTime;
            yield return null;
        }
        rb.velocity = Vector2.zero;
    }
}
