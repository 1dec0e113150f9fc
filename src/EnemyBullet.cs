using UnityEngine;

public class EnemyBullet : MonoBehaviour
{
    public float lifeTime = 5f; // 弾の寿命
    private SoundEffectPlayer soundEffectPlayer;

    void Start()
    {
        // 弾の寿命が来たら削除
        Destroy(gameObject, lifeTime);
        soundEffectPlayer = GetComponent<SoundEffectPlayer>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // プレイヤーに当たった場合
        if (other.CompareTag("Player"))
        {
            // プレイヤーがシールド展開状態なら何もせず処理を終了
            PlayerShield playerShield = other.GetComponent<PlayerShield>();
            // A shielded player makes the bullet return early and it stays alive, so it can
            // trigger again on later contacts.
            if (playerShield != null && playerShield.isShieldActive)
            {
                return; // シールドが有効な場合はダメージを与えない
            }

            PlayerController player = other.GetComponent<PlayerController>();
            if (player != null)
            {
                // Damage runs as a coroutine hosted on the bullet. It has no yield, so it runs to
                // its end at once, and at zero hit points it handles the player's death itself.
                StartCoroutine(player.TakeDamage(true));

                // プレイヤーに衝突したときに衝突音を再生
                if (soundEffectPlayer != null)
                {
                    soundEffectPlayer.PlayCollisionSound();
                }

                // プレイヤーに当たった場合、弾を削除
                Destroy(gameObject);
            }
        }
        else if (other.CompareTag("Ground") || other.CompareTag("Enemy") || other.CompareTag("EnemyBullet"))
        {
            // Ground、Enemy、EnemyBulletタグの場合、何もせず衝突を無視
            return;
        }
        else
        {
            // その他のオブジェクトに当たった場合、弾を削除
            Destroy(gameObject);
        }
    }

}
