using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hitscan shooting from the player's up axis. Ammo and reloading are handled by GameHandler.
/// </summary>
public class PlayerShooting : MonoBehaviour
{
    public GameObject muzzleFlash; // Muzzle flash effect
    public float muzzleFlashDuration = 0.05f; // Duration of muzzle flash

    public float fireRate = 1f; // Fire rate limit (1 shot per second)
    private float nextFireTime = 0f; // The time when the next shot can be fired
    public AudioSource gunshotSound;

    public CameraShake cameraShake;

    /// <summary>
    /// Set here but never passed to the raycast. Hits are filtered by layer name further down.
    /// </summary>
    public LayerMask decoyLayer;

    void Start()
    {
        decoyLayer = LayerMask.GetMask("Decoys");
    }

    // Update is called once per frame
    void Update()
    {   
        // Check if the player has pressed the mouse button to shoot AND the fire rate delay has elapsed
        if (Input.GetMouseButtonDown(0) && Time.time >= nextFireTime && GameHandler.instance.CanShoot()) // Left click to shoot
        {
            Shoot();
            // The cooldown only starts after a successful shot, so with fireRate 1 the next shot
            // is allowed 1 second later.
            nextFireTime = Time.time + fireRate; // Delay the next shot for the fire rate duration
        }
    }

    void Shoot()
    {   
        if (!GameHandler.instance.CanShoot())
        {
            return;
        }
        else
        {
            GameHandler.instance.UseAmmo();

            gunshotSound.Play();

            // Show muzzle flash
            StartCoroutine(MuzzleFlashEffect());

            // Start the camera shake
            if (cameraShake != null)
            {
                StartCoroutine(cameraShake.Shake());
            }

            // Calculate the firing direction based on player's orientation
            Vector2 firingDirection = transform.up; // Forward direction

            // Define the offset for the starting position of the raycast relative to the player's position
            Vector2 raycastStartPosition = (Vector2)transform.position + firingDirection * 0.7f;

            // Define the maximum range for the raycast (10 units)
            float maxDistance = 10f;

            // Perform the raycast in the firing direction
            RaycastHit2D hit = Physics2D.Raycast(raycastStartPosition, firingDirection, maxDistance);

            // Check if the raycast hits a decoy
            if (hit.collider != null && hit.collider.gameObject.layer == LayerMask.NameToLayer("Decoys"))
            {
                Debug.Log("Hit decoy");
                // If the decoy is hit, damage it
                EnemyStats enemy = hit.collider.GetComponent<EnemyStats>();
                Debug.Log("Enemy stats: " + enemy);
                if (enemy != null)
                {
                    enemy.TakeDamage(1); // Deal 1 damage to the Decoy Fire
                }
            }
        }
    }

    private IEnumerator MuzzleFlashEffect()
    {
        // Enable the muzzle flash effect
        muzzleFlash.SetActive(true);

        // Wait for the muzzle flash duration
        yield return new WaitForSeconds(muzzleFlashDuration);

        // Disable the muzzle flash effect
        muzzleFlash.SetActive(false);
    }
}
