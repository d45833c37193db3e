using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stationary enemy gun. It turns toward the player once it has line of sight, fires after 1 second
/// of continuous sight, and wakes the combat state in GameHandler.
/// </summary>
public class DecoyFire : MonoBehaviour
{
    // Public fields from the inspector
    public bool isAwake = false;
    public bool isPlayerVisible = false;
    public Transform player;
    public float rotationSpeed = 5.0f;
    public float fireFrequency = 0.5f;
    public Vector3 raycastOffset = Vector3.zero;
    public float detectionRange;
    public LayerMask obstacleMask;    // Walls and obstacles layer mask
    public LayerMask playerMask;      // Player layer mask
    public LayerMask objectsMask;     // Objects layer mask
    public AudioSource alertSound;
    public AudioSource firingSound;
    public GameObject muzzleFlash;

    // Public field for the gun
    public GameObject gun; // Assign this in the Inspector

    // Internal timers
    private float timePlayerVisible = 0f;
    private bool isFiring = false;

    /// <summary>
    /// These masks replace whatever is set in the Inspector, so the layers "Wall", "Objects" and
    /// "Player" must exist under those exact names.
    /// </summary>
    void Start()
    {
        // Initialize layer masks
        obstacleMask = LayerMask.GetMask("Wall");         // Wall layer mask
        objectsMask = LayerMask.GetMask("Objects");       // Objects layer mask
        playerMask = LayerMask.GetMask("Player");         // Player layer mask

        if (muzzleFlash != null)
        {
            muzzleFlash.SetActive(false); // Ensure muzzle flash is initially off
        }
    }

    void Update()
    {
        CheckLineOfSight();
    }

    // Method to be called on other game objects, or GameObject.Find("DecoyFire").SetActiveState(true) to wake up
    public void SetActiveState(bool state)
    {
        // Play the alert sound if the state transitions from false to true
        if (state && !isAwake && alertSound != null)
        {
            alertSound.Play();
        }
        isAwake = state;

        // Runs on every call with true, not only on the wake transition. The combat timeout
        // therefore restarts on every frame the player is seen.
        if (state && GameHandler.instance != null)
        {
            GameHandler.instance.SetCombatState(true);
        }
    }

    private void CheckLineOfSight()
    {
        if (player == null) return;

        // Ensure raycast starts from the actual world position of the decoy
        Vector3 decoyPosition = transform.position;
        if (GetComponent<Rigidbody2D>() != null)
        {
            decoyPosition = GetComponent<Rigidbody2D>().position;  // If using Rigidbody2D, use it
        }

        // Calculate the direction and the distance to the player
        Vector3 directionToPlayer = (player.position - decoyPosition).normalized;
        float distanceToPlayer = Vector3.Distance(decoyPosition, player.position);

        // Detection range is fixed each frame
        detectionRange = 5f;

        Debug.Log($"Detection Range: {detectionRange}, Distance to Player: {distanceToPlayer}");

        // Draw raycast for visualization (debugging)
        Debug.DrawRay(decoyPosition, directionToPlayer * distanceToPlayer, isPlayerVisible ? Color.green : Color.red);

        // Only process raycast if the player is within the detection range
        if (distanceToPlayer <= detectionRange)
        {
            // Check for obstacles (walls and objects)
            RaycastHit2D hitObstacle = Physics2D.Raycast(decoyPosition, directionToPlayer, distanceToPlayer, obstacleMask);
            // The walls and the objects are tested separately, and either one is enough to block
            // sight.
            RaycastHit2D hitObjects = Physics2D.Raycast(decoyPosition, directionToPlayer, distanceToPlayer, objectsMask);

            // If there is an obstacle or object blocking the line of sight, stop the player detection
            if (hitObstacle.collider != null || hitObjects.collider != null)
            {
                isPlayerVisible = false;
                ResetPlayerDetection();
                return;
            }

            // Perform the raycast to check for the player up to the player's distance
            RaycastHit2D hitPlayer = Physics2D.Raycast(decoyPosition, directionToPlayer, distanceToPlayer, playerMask);

            // Check if the player is the first thing hit in the raycast path
            if (hitPlayer.collider != null && hitPlayer.collider.gameObject.layer == LayerMask.NameToLayer("Player"))
            {
                isPlayerVisible = true;
                // Rotate the decoy gun to face the player
                RotateTowardsTarget(directionToPlayer);
                HandleGunActivation();

                // Player has been detected for some time, now start firing at the player
                timePlayerVisible += Time.deltaTime;
                // Only starts the coroutine when isFiring is false. ResetPlayerDetection clears
                // that flag, so losing and then regaining sight can start another FireWeapon while
                // an older one is still waiting.
                if (timePlayerVisible >= 1f && !isFiring) // Player visible for 1 second
                {
                    StartCoroutine(FireWeapon());
                }
            }
            else
            {
                isPlayerVisible = false;
                ResetPlayerDetection();  // Reset timer and firing state if the player is no longer visible
            }
        }
        else
        {
            isPlayerVisible = false;
            ResetPlayerDetection();  // Reset if the player is out of range
        }
    }


    private void ResetPlayerDetection()
    {
        timePlayerVisible = 0f;
        isFiring = false;
    }

    /// <summary>
    /// The loop keeps going while timePlayerVisible stays at or above 1. A reset makes it stop
    /// after its current wait.
    /// </summary>
    private IEnumerator FireWeapon()
    {
        isFiring = true;

        // Keep firing while the player is visible
        while (timePlayerVisible >= 1f) // Only fire while the player is still visible
        {
            // Play fire sound
            if (firingSound != null)
            {
                firingSound.Play();
            }

            // Enable muzzle flash (VFX)
            StartCoroutine(MuzzleFlashEffect());

            // Raycast to check if the bullet hit the player
            RaycastBulletPath();

            // Wait for the next shot based on fireFrequency
            yield return new WaitForSeconds(fireFrequency);
        }

        isFiring = false;
    }

    /// <summary>
    /// Uses the decoy's right axis, so a hit needs the rotation to have caught up with the player.
    /// The ray is 20 units long, longer than the 5 unit detection range.
    /// </summary>
    private void RaycastBulletPath()
    {
        // We will raycast from the gun's position forward based on the gun's rotation
        Vector2 rayDirection = transform.right; // Gun's forward direction in local space

        // Raycast forward from the gun's position
        RaycastHit2D hit = Physics2D.Raycast(transform.position, rayDirection, 20f, playerMask);

        if (hit.collider != null)
        {
            Debug.Log("Hit object on layer: " + LayerMask.LayerToName(hit.collider.gameObject.layer));
            // If the bullet hits the player, trigger the player being hit
            if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Player"))
            {
                if (GameHandler.instance != null)
                {
                    GameHandler.instance.PlayerHit(); // This will be called when bullet hits the player
                }    
            }
        }
    }

    // Coroutine to handle the muzzle flash effect
    private IEnumerator MuzzleFlashEffect()
    {
        if (muzzleFlash != null)
        {
            muzzleFlash.SetActive(true); // Enable muzzle flash

            // Wait for a short period to simulate the flash effect
            yield return new WaitForSeconds(0.05f);

            muzzleFlash.SetActive(false); // Disable muzzle flash after a brief moment
        }
    }

    /// <summary>
    /// The Slerp factor is rotationSpeed * deltaTime. With 5 at 60 fps that is about 0.083, so the
    /// gun closes roughly 8% of the angle each frame.
    /// </summary>
    private void RotateTowardsTarget(Vector3 direction)
    {
        // Calculate the target rotation based on direction
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        Quaternion targetRotation = Quaternion.Euler(0, 0, angle);

        // Smoothly rotate towards the target rotation
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
    }

    private void HandleGunActivation()
    {
        // Once the decoy sees the player, it awakens
        SetActiveState(true);

        // Activate the gun if it is not active yet
        if (gun && !gun.activeSelf)
        {
            gun.SetActive(true);
            // Moves the gun to the "Decoys" layer, which is the only layer PlayerShooting treats
            // as a hit.
            gun.layer = LayerMask.NameToLayer("Decoys");
        }
    }
}
