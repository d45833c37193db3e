using UnityEngine;

/// <summary>
/// Tracks health for one enemy. A single point of damage kills it.
/// </summary>
public class EnemyStats : MonoBehaviour
{
    private int health = 1; // Initial health of the enemy
    public AudioSource damageSound; // Damage sound when player shoots the decoy

    // Method to decrease health
    public void TakeDamage(int damage)
    {
        bool wasAlive = !IsDead();
        health -= damage;
        if (damageSound != null)
        {
            damageSound.Play();
        }
        // Only the hit that kills calls Die, so a second hit in the same frame, before Destroy
        // takes effect, does not count the enemy twice.
        if (wasAlive && health <= 0)
        {
            Die();
        }
    }

    // Method to handle enemy death
    public void Die()
    {
        if (GameHandler.instance != null)
        {
            GameHandler.instance.EnemyDefeated();
        }
        Destroy(gameObject); // Destroy the enemy GameObject
    }

    // Method to get current health of the enemy
    public int GetHealth()
    {
        return health;
    }

    // Method to check if the enemy is defeated
    public bool IsDead()
    {
        return health <= 0;
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
