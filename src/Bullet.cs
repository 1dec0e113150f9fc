using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float knockbackForce = 5f;
    public float lifeTime = 2f; // Time after which the bullet will be destroyed if it hasn't hit anything

    private void Start()
    {
        Destroy(gameObject, lifeTime); // Destroy the bullet after its lifetime
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Enemy"))
        {
            EnemyMovement enemyMovement = other.GetComponent<EnemyMovement>();
            EnemyShooting enemyShooting = other.GetComponent<EnemyShooting>();

            // A moving TypeI enemy with the Fire pattern ignores bullets, and the bullet is left
            // in place.
            if (enemyMovement != null && enemyShooting != null &&
                enemyMovement.movementType == EnemyMovement.MovementType.TypeI &&
                enemyShooting.bulletPattern == EnemyShooting.BulletPattern.Fire &&
                !enemyMovement.IsStopped)
            {
                // Do not process the bullet if the enemy is TYPEI, has the Fire pattern, and is not stopped
                return;
            }

            // Calculate knockback direction
            Vector2 direction = (other.transform.position - transform.position).normalized;
            // With y zeroed the vector can be shorter than 1, and it is zero when the bullet and
            // enemy share the same x.
            direction.y = 0; // Prevent vertical knockback

            // Apply knockback to the enemy
            KnockbackHandler knockbackHandler = other.GetComponent<KnockbackHandler>();
            if (knockbackHandler != null)
            {
                knockbackHandler.ApplyKnockback(direction);
            }

            // Destroy the enemy and add score
            Enemy enemy = other.GetComponent<Enemy>();
            if (enemy != null)
            {
                enemy.TakeDamage(-direction);
                // 10 points are added whenever an Enemy component is hit, whatever TakeDamage does
                // with that hit.
                GameManager.instance.AddScore(10); // Add score for killing the enemy
            }
            Destroy(gameObject); // Destroy the bullet
        }
    }
}
