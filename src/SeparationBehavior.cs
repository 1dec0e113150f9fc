/*
 * Pushes this body away from nearby colliders on enemyLayer each frame, along x only.
 */
using UnityEngine;

public class SeparationBehavior : MonoBehaviour
{
    public float separationForce = 1f;
    public float separationRadius = 1f;
    public LayerMask enemyLayer;

    public void Update()
    {
        Collider2D[] neighbors = Physics2D.OverlapCircleAll(transform.position, separationRadius, enemyLayer);
        Vector2 separationDirection = Vector2.zero;
        int count = 0;

        foreach (Collider2D neighbor in neighbors)
        {
            if (neighbor != GetComponent<Collider2D>())
            {
                // Only the x difference counts, so each neighbor adds +1 or -1 and vertical
                // offsets are ignored; neighbors at the same x are skipped to avoid dividing by
                // zero.
                Vector2 toNeighbor = new Vector2(transform.position.x - neighbor.transform.position.x, 0);
                float distance = Mathf.Abs(toNeighbor.x);

                if (distance > 0)
                {
                    separationDirection += toNeighbor / distance;
                    count++;
                }
            }
        }

        if (count > 0)
        {
            separationDirection /= count;
            // E.g. two neighbors on the left and one on the right sum to +1 and average 1/3, which
            // normalizes to a full separationForce push rightward; equal counts on both sides
            // cancel to no force.
            separationDirection = separationDirection.normalized * separationForce;
            Rigidbody2D rb = GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                rb.AddForce(separationDirection);
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, separationRadius);
    }
}
