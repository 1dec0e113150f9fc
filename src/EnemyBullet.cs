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
                // Damage runs as a coroutine hosted on the bullet. Destroying the bullet below
                // stops that coroutine after its first frame, and the life check runs right after
                // that frame.
                StartCoroutine(player.TakeDamage(true));
                // プレイヤーのHPが0以下の場合、死亡処理を実行
                if (player.playerLife <= 0)
                {
                    player.HandlePlayerDeath();
                }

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
