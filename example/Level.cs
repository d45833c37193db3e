/*
 * Builds the whole level in code on each load: a camera with follow and shake, a game handler with
 * music and effect sounds, a player with shooting and a light, twenty decoys each carrying a
 * hidden gun, a canvas with the start overlay, counter, ammo row and dropdown sample, a global
 * light, four outer walls and two short covers. Build links every reference the scripts need,
 * through public fields or, for private serialized ones, through reflection. It also copies the
 * key objects into static fields that the host reads to click and to print its screen line.
 */
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// What Unity's scene would hold, built in code with every inspector link the scripts read. The
/// host registers Build as the scene "Level"; each load builds it afresh.
/// </summary>
public static class Level
{
    /// <summary>
    /// Read only inside Build and copied into the player's PlayerController, so it must be set
    /// before the scene loads.
    /// </summary>
    public static bool rotateCamera;

    /// <summary>
    /// 19 decoys on a ring 8 units north of the start and one 7 units south of it, which the crate
    /// hides from the south-east and the wall from the south-west. All can be shot from the start.
    /// </summary>
    public static readonly Vector2[] decoyPositions = DecoyPositions();

    // What the host clicks and the screen line reads, set each time the level is built.
    public static Transform player, camera;
    public static GameObject overlay, ammoRow, decoys;
    public static Button startButton, restartButton, pickButton;
    public static TMP_Text deathText, winText, counter, dropdownText;
    public static TMP_Dropdown dropdownWithoutPlaceholder, dropdownWithPlaceholder;
    public static Light2D globalLight, playerLight;
    public static List<GameObject> muzzleFlashes;

    /// <summary>
    /// Ring slot i sits at i times 10 degrees on a circle of radius 8: i = 0 gives (8, 0), i = 9
    /// gives (0, 8), i = 18 gives (-8, 0), so the 19 slots cover the upper half of the circle.
    /// </summary>
    private static Vector2[] DecoyPositions()
    {
        // Indexes 0 to 18 hold the ring and 19 the decoy south of the start; Build makes one decoy
        // per slot, Decoy1 to Decoy20.
        var positions = new Vector2[20];
        for (int i = 0; i < 19; i++)
        {
            positions[i] = new Vector2(8f * Mathf.Cos(i * 10f * Mathf.Deg2Rad), 8f * Mathf.Sin(i * 10f * Mathf.Deg2Rad));
        }
        positions[19] = new Vector2(0f, -7f);
        return positions;
    }

    /// <summary>
    /// Creates objects before whatever points to them: the camera before the player, whose shooting
    /// takes its CameraShake, and the player before the decoys, whose DecoyFire takes its
    /// transform. The handler's links are assigned last.
    /// </summary>
    public static void Build()
    {
        // A new list on every build, since Flash appends to it and the host scans it; reusing it
        // would keep flashes from an earlier load.
        muzzleFlashes = new List<GameObject>();

        GameObject cameraObject = Make("Main Camera", null);
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        cameraObject.AddComponent<Camera>();
        CameraFollow cameraFollow = cameraObject.AddComponent<CameraFollow>();
        CameraShake cameraShake = cameraObject.AddComponent<CameraShake>();
        camera = cameraObject.transform;

        GameObject handlerObject = Make("GameHandler", null);
        GameHandler handler = handlerObject.AddComponent<GameHandler>();
        SoundScript soundScript = handlerObject.AddComponent<SoundScript>();
        // Each sound has its own child object, whose name is what AudioSource.Play prints and what
        // the screen line lists as music.
        soundScript.relaxSound = Sound("RelaxMusic", handlerObject);
        soundScript.combatSound = Sound("CombatMusic", handlerObject);
        handler.reloadSound = Sound("Reload", handlerObject);
        handler.deathSound = Sound("Death", handlerObject);
        handler.winSound = Sound("Win", handlerObject);

        GameObject playerObject = Make("Player", null, 0f, 0f, "Player");
        playerObject.AddComponent<Rigidbody2D>();
        Box(playerObject, 0.6f);
        playerObject.AddComponent<PlayerController>().rotateCameraWithPlayer = rotateCamera;
        PlayerShooting shooting = playerObject.AddComponent<PlayerShooting>();
        // The player's flash sits 0.7 units along its local up axis and turns with it; a decoy's
        // flash sits 0.4 units along its gun's local right axis.
        shooting.muzzleFlash = Flash(playerObject, 0f, 0.7f);
        shooting.gunshotSound = Sound("Gunshot", playerObject);
        shooting.cameraShake = cameraShake;
        GameObject playerSprite = Make("PlayerSprite", playerObject);
        playerSprite.AddComponent<SpriteRenderer>();
        playerLight = playerSprite.AddComponent<Light2D>();
        player = playerObject.transform;

        decoys = Make("Decoys", null);
        decoys.AddComponent<SetDecoyInputs>().rotationSpeed = 5f;
        decoys.AddComponent<ApplyMaterialToChildren>().newMaterial = new Material { name = "Lit" };
        for (int i = 0; i < decoyPositions.Length; i++)
        {
            // Each decoy keeps its name, which the screen line prints for every awake decoy.
            GameObject decoy = Make("Decoy" + (i + 1), decoys, decoyPositions[i].x, decoyPositions[i].y, "Decoys");
            Box(decoy, 0.6f);
            decoy.AddComponent<SpriteRenderer>();
            GameObject gun = Make("Gun", decoy);
            Box(gun, 0.4f);
            DecoyFire decoyFire = decoy.AddComponent<DecoyFire>();
            decoyFire.player = player;
            decoyFire.gun = gun;
            decoyFire.muzzleFlash = Flash(gun, 0.4f, 0f);
            decoyFire.alertSound = Sound("AlertSound", decoy);
            decoyFire.firingSound = Sound("FiringSound", decoy);
            // Deactivated after Flash made its child, so the gun, its collider and that flash are
            // all inactive in the hierarchy: raycasts miss the gun and no flash is reported.
            gun.SetActive(false);
            decoy.AddComponent<DecoyHop>();
            decoy.AddComponent<EnemyStats>().damageSound = Sound("DamageSound", decoy);
        }

        GameObject canvas = Make("Canvas", null);
        // Both buttons and both result texts are children of the overlay, so hiding it hides them
        // all and the host's Click then ignores the buttons.
        overlay = Make("StartOverlay", canvas);
        overlay.AddComponent<Image>();
        startButton = Make("Start", overlay).AddComponent<Button>();
        restartButton = Make("Restart", overlay).AddComponent<Button>();
        deathText = Text("DeathText", overlay, "You died");
        deathText.gameObject.SetActive(false);
        winText = Text("WinText", overlay, "You win");
        winText.gameObject.SetActive(false);
        counter = Text("EnemiesLeft", canvas, "");
        counter.gameObject.AddComponent<CanvasScript>();
        // The ammo count on the screen line is the number of active Image components under this
        // row, the row included.
        ammoRow = Make("AmmoRow", canvas);
        ammoRow.AddComponent<AmmoDisplay>().bulletSprite = new Sprite(); // blank placeholder art

        GameObject sampleObject = Make("DropdownSample", canvas);
        DropdownSample sample = sampleObject.AddComponent<DropdownSample>();
        dropdownText = Text("Text", sampleObject, "");
        dropdownWithoutPlaceholder = Make("Dropdown", sampleObject).AddComponent<TMP_Dropdown>();
        dropdownWithPlaceholder = Make("DropdownWithPlaceholder", sampleObject).AddComponent<TMP_Dropdown>();
        pickButton = Make("Button", sampleObject).AddComponent<Button>();
        // The listener and the three private fields below are in place before any frame runs, so
        // the pick command finds them set.
        pickButton.onClick.AddListener(sample.OnButtonClick);
        // Field names must match DropdownSample's private fields exactly: GetField gives null for
        // an unknown name, and SetValue on it throws, stopping the build.
        Serialize(sample, "text", dropdownText);
        Serialize(sample, "dropdownWithoutPlaceholder", dropdownWithoutPlaceholder);
        Serialize(sample, "dropdownWithPlaceholder", dropdownWithPlaceholder);

        globalLight = Make("GlobalLight", null).AddComponent<Light2D>();

        // Each outer wall is 23 by 1 at 11 units out, spanning 10.5 to 11.5 across and up to 11.5
        // along, so the ends overlap and close a 21 by 21 room.
        Box(Make("WallNorth", null, 0f, 11f, "Wall"), 23f, 1f);
        Box(Make("WallSouth", null, 0f, -11f, "Wall"), 23f, 1f);
        Box(Make("WallEast", null, 11f, 0f, "Wall"), 1f, 23f);
        Box(Make("WallWest", null, -11f, 0f, "Wall"), 1f, 23f);
        // Wall and crate are 0.6 by 1.6 at x = -1.5 and 1.5, spanning y from -6.25 to -4.65; the
        // line x = 0 between them to the decoy at (0, -7) stays open.
        Box(Make("Wall", null, -1.5f, -5.45f, "Wall"), 0.6f, 1.6f);
        Box(Make("Crate", null, 1.5f, -5.45f, "Objects"), 0.6f, 1.6f);

        handler.cameraFollow = cameraFollow;
        handler.playerTransform = player;
        handler.player = playerObject;
        handler.playerSprite = playerSprite;
        handler.decoysParent = decoys;
        handler.globalLight = globalLight;
        handler.startOverlay = overlay;
        handler.startButton = startButton;
        handler.restartButton = restartButton;
        handler.deathText = deathText;
        handler.winText = winText;
    }

    /// <summary>
    /// SetParent keeps local coordinates, so x and y are relative to the parent and z is always 0;
    /// with no layer given, the object stays on layer 0.
    /// </summary>
    private static GameObject Make(string name, GameObject parent, float x = 0f, float y = 0f, string layer = null)
    {
        var gameObject = new GameObject(name);
        if (parent != null) gameObject.transform.SetParent(parent.transform, false);
        gameObject.transform.localPosition = new Vector3(x, y, 0f);
        if (layer != null) gameObject.layer = LayerMask.NameToLayer(layer);
        return gameObject;
    }

    /// <summary>
    /// A height of 0 or less makes a square: Box(g, 0.6f) gives 0.6 by 0.6, while Box(g, 23f, 1f)
    /// gives 23 by 1.
    /// </summary>
    private static void Box(GameObject gameObject, float width, float height = 0f)
    {
        gameObject.AddComponent<BoxCollider2D>().size = new Vector2(width, height > 0f ? height : width);
    }

    private static AudioSource Sound(string name, GameObject parent) => Make(name, parent).AddComponent<AudioSource>();

    /// <summary>
    /// Each flash starts inactive; the screen line reports a muzzle flash while any registered one
    /// is active in the hierarchy.
    /// </summary>
    private static GameObject Flash(GameObject parent, float x, float y)
    {
        GameObject flash = Make("MuzzleFlash", parent, x, y);
        flash.SetActive(false);
        muzzleFlashes.Add(flash);
        return flash;
    }

    private static TMP_Text Text(string name, GameObject parent, string text)
    {
        TextMeshProUGUI component = Make(name, parent).AddComponent<TextMeshProUGUI>();
        component.text = text;
        return component;
    }

    // Sets a [SerializeField] private field, as Unity's loader does.
    private static void Serialize(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
