using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Singleton that carries over between scenes and owns pause, ammo, lighting, combat state and the
/// win and death screens.
/// </summary>
public class GameHandler : MonoBehaviour
{
    public static GameHandler instance;

    public CameraFollow cameraFollow;
    public Transform playerTransform;
    public bool isPaused = true;

    /// <summary>
    /// Static, so it survives scene reloads. RestartGame sets it back to 20, and that must match
    /// the number of enemies placed in the scene.
    /// </summary>
    public static int numberOfEnemies = 20;

    // Combat tracking variables
    public bool inCombat;  // Flag to track combat state
    private float combatTimer;  // Timer to track combat duration
    private const float COMBAT_TIMEOUT = 20f;  // Combat timeout duration

    public int currentAmmo = 3;
    public int maxAmmo = 3;
    private bool isReloading = false;
    public AudioSource reloadSound;
    public AudioSource deathSound;

    public LayerMask wallLayer;

    // Overlay related variables
    public GameObject startOverlay;
    public Button startButton;
    public Button restartButton; // Restart scene after death
    public TMP_Text deathText;
    public TMP_Text winText;

    // Player variables
    public GameObject player; // Player object passed from the inspector
    public GameObject decoysParent;  // Parent object that holds all decoys

    // Lighting control
    public UnityEngine.Rendering.Universal.Light2D globalLight; // Global light in the scene
    public GameObject playerSprite;  // Player sprite that has the separate light
    private bool isNightVision = false;

    /// <summary>
    /// Static and persists across scenes. RestartGame and Respawn set it back to true.
    /// </summary>
    public static bool isAlive = true;

    private SoundScript soundScript;

    public AudioSource winSound; // Assign victory sound in the Inspector

    private void Awake()
    {
        // Restart logic if Game Handler already exists
        if (instance != null)
        {
            // If an instance already exists and it's not this one, destroy this instance
            Destroy(gameObject);
            return;
        }
        instance = this;
        // Kept across scene loads, but RestartGame destroys this object before reloading so the
        // new scene's handler takes over.
        DontDestroyOnLoad(gameObject);

        soundScript = GetComponent<SoundScript>();

        // Subscribe to scene loading events
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Check for duplicates in the new scene
        GameHandler[] gameHandlers = FindObjectsOfType<GameHandler>();
        
        foreach (var handler in gameHandlers)
        {
            if (handler != instance)
            {
                Destroy(handler.gameObject);
            }
        }
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void Start()
    {
        cameraFollow.Setup(() => playerTransform.position);

        // Set the default global light intensity
        if (globalLight != null)
        {
            globalLight.intensity = 0.05f;
        }

        // Ensure the player sprite light starts off
        if (playerSprite != null)
        {
            var playerSpriteLight = playerSprite.GetComponent<UnityEngine.Rendering.Universal.Light2D>();
            if (playerSpriteLight != null)
            {
                playerSpriteLight.intensity = 0f;
            }
        }

        // Show the start overlay at the beginning
        startOverlay.SetActive(true);
        Time.timeScale = 0f;
        isPaused = true;

        // Set up button listeners
        startButton.onClick.AddListener(StartGame);
        restartButton.onClick.AddListener(RestartGame);

        // Player scripts start disabled until Start is pressed. PlayerController is disabled again
        // explicitly in case it is not reached as a MonoBehaviour on the root.
        foreach (MonoBehaviour script in player.GetComponents<MonoBehaviour>())
        {
            script.enabled = false;
        }
        player.GetComponent<PlayerController>().enabled = false;
    }

    void Update()
    {
        // Check for pause input
        if (Input.GetKeyDown(KeyCode.P) && !isPaused)
        {
            PauseGame();
        }

        // Toggle light on and off
        if (Input.GetKeyDown(KeyCode.L))
        {
            ToggleLights();
        }

        // Handle combat timer
        if (inCombat)
        {
            combatTimer += Time.deltaTime;
            // Combat ends 20 seconds after the last call to SetCombatState(true).
            if (combatTimer >= COMBAT_TIMEOUT)
            {
                SetCombatState(false);
            }
        }
    }

    /// <summary>
    /// Sets the time scale to 0 and disables every script on the player and the decoys. Coroutines
    /// waiting on WaitForSeconds stall until the time scale is restored.
    /// </summary>
    private void PauseGame()
    {
        // Pause the game
        startOverlay.SetActive(true);
        Time.timeScale = 0f;
        isPaused = true;

        // Disable player scripts
        foreach (MonoBehaviour script in player.GetComponents<MonoBehaviour>())
        {
            script.enabled = false;
        }
        player.GetComponent<PlayerController>().enabled = false;

        // Disable decoys scripts 
        if (decoysParent != null)
        {
            // Get all the MonoBehaviour scripts attached to the parent and its children
            MonoBehaviour[] decoyScripts = decoysParent.GetComponentsInChildren<MonoBehaviour>();

            // Disable all the scripts
            foreach (MonoBehaviour script in decoyScripts)
            {
                script.enabled = false;
            }
        }
    }

    private void StartGame()
    {
        UnpauseGame();
    }

    private void UnpauseGame()
    {
        // Unpause the game
        startOverlay.SetActive(false);
        Time.timeScale = 1f;
        isPaused = false;

        foreach (MonoBehaviour script in player.GetComponents<MonoBehaviour>())
        {
            script.enabled = true;
        }
        player.GetComponent<PlayerController>().enabled = true;

        // Enable decoys scripts 
        if (decoysParent != null)
        {
            // Get all the MonoBehaviour scripts attached to the parent and its children
            MonoBehaviour[] decoyScripts = decoysParent.GetComponentsInChildren<MonoBehaviour>();

            // Enable all the scripts
            foreach (MonoBehaviour script in decoyScripts)
            {
                script.enabled = true;
            }
        }
    }

    // Called when a decoy's bullet hits the player
    public void PlayerHit()
    {
        // Trigger player death if bullet hits the player
        if (isAlive)
        {
            isAlive = false;
            Die();
        }
    }

    /// <summary>
    /// Reuses the pause screen but hides Start, so only Restart is left. Also needs a SoundScript
    /// on this object.
    /// </summary>
    void Die()
    {
        if (deathSound != null)
        {
            deathSound.Play();
        }

        PauseGame();
        deathText.gameObject.SetActive(true);
        startButton.gameObject.SetActive(false);

        soundScript.StopAllSounds();
    }

    void Win()
    {
        if (winSound != null)
        {
            winSound.Play();
        }

        PauseGame();
        winText.gameObject.SetActive(true);
        startButton.gameObject.SetActive(false);

        soundScript.StopAllSounds();
    }

    public void Respawn()
    {
        isAlive = true;
    }

    /// <summary>
    /// False while reloading or when the clip is empty.
    /// </summary>
    public bool CanShoot()
    {
        return currentAmmo > 0 && !isReloading;
    }

    public void UseAmmo()
    {
        if (currentAmmo > 0)
        {
            currentAmmo--;
            if (currentAmmo <= 0)
            {
                // The reload starts automatically when the last round is used. It takes 3 seconds
                // of scaled time and then refills to maxAmmo.
                StartCoroutine(Reload());
            }
        }
    }

    private IEnumerator Reload()
    {
        isReloading = true;
        if (reloadSound != null)
        {
            reloadSound.Play();
        }
        yield return new WaitForSeconds(3f);
        currentAmmo = maxAmmo;
        isReloading = false;
    }

    // Function to restart the scene
    private void RestartGame()
    {
        // The time scale must be reset first, otherwise the reloaded scene would start frozen.
        Time.timeScale = 1f; // Ensure the game is not paused before reloading
        startButton.gameObject.SetActive(true);

        if (deathText != null)
        {
            deathText.gameObject.SetActive(false);
            winText.gameObject.SetActive(false);
        }

        foreach (MonoBehaviour script in FindObjectsOfType<MonoBehaviour>())
        {
            script.enabled = true;
        }
        isAlive = true;
        numberOfEnemies = 20;

        // Cleared so that the Awake of the next scene's GameHandler becomes the instance and is
        // not destroyed as a duplicate.
        instance = null;

        Destroy(gameObject);
        
        SceneManager.LoadScene(SceneManager.GetActiveScene().name); // Reloads the current scene
    }

    // Toggle lights on/off with the "L" key
    private void ToggleLights()
    {
        // Night vision turns the global light off completely and lights only the player sprite.
        // Otherwise the global light goes back to 0.05, the same value Start sets.
        isNightVision = !isNightVision;

        // Toggle visibility of the layer and the player sprite light
        if (isNightVision)
        {
            // Activate night vision
            if (globalLight != null)
            {
                globalLight.intensity = 0f; // Turn off global light in night vision
            }

            if (playerSprite != null)
            {
                var playerSpriteLight = playerSprite.GetComponent<UnityEngine.Rendering.Universal.Light2D>();
                if (playerSpriteLight != null)
                {
                    playerSpriteLight.intensity = 1f; // Turn on player sprite light in night vision
                }
            }
        }
        else
        {
            // Deactivate night vision
            if (globalLight != null)
            {
                globalLight.intensity = 0.05f; // Restore default global light
            }

            if (playerSprite != null)
            {
                var playerSpriteLight = playerSprite.GetComponent<UnityEngine.Rendering.Universal.Light2D>();
                if (playerSpriteLight != null)
                {
                    playerSpriteLight.intensity = 0f; // Turn off player sprite light
                }
            }
        }
    }

    // If state is true, start combat; if state is false, end combat
    public void SetCombatState(bool state)
    {
        if(state) // True
        {   // Start combat
            inCombat = true;
            combatTimer = 0f;  // If already in combat, reset timer
        }
        else // False
        {
            // End combat
            inCombat = false;
            combatTimer = 0f;
        }
        
    }

    public void EnemyDefeated()
    {
        // When decoy fire dies
        numberOfEnemies -= 1; // Subtract one enemy
        
        // Check if all enemies are defeated
        if (numberOfEnemies <= 0)
        {
            Debug.Log("WIN! All enemies defeated!");
            Win();
        }
    }
}
