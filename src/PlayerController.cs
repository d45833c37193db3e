using UnityEngine;

public class PlayerController : MonoBehaviour //2D Top Down Movement
{
    public float moveSpeed = 1.5f;
    public float cameraRotationSpeed = 1f;
    Camera mainCamera;
    Vector2 movement;
    Rigidbody2D rb;

    public bool rotateCameraWithPlayer;
    
    private void Start()
    {
        mainCamera = Camera.main;
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // Throws if no GameHandler exists, because instance is used without a null check.
        if (!GameHandler.instance.isPaused)
        {
            ProcessInputs();
            if(rotateCameraWithPlayer)
            {
                RotateWithCamera();
            }
            else
            {
                RotateTowardsMouse();

            }
            Move();
        }

    }

    void ProcessInputs()
    {
        if(rotateCameraWithPlayer)
        {
            // In camera-rotation mode the horizontal axis turns the player instead of strafing, so
            // only forward and back movement is used.
            movement.x = 0;
            movement.y = Input.GetAxisRaw("Vertical");
        }
        else
        {
            movement.x = Input.GetAxisRaw("Horizontal");
            movement.y = Input.GetAxisRaw("Vertical");
            // Normalising stops diagonal input from being about 1.41 times faster.
            movement.Normalize();
        }

    }

    void Move()
    {
        if (rotateCameraWithPlayer)
        {
            Vector2 moveDirection = transform.up;
            rb.velocity = moveDirection * movement.y * moveSpeed;
        }
        else
        {
            rb.velocity = movement * moveSpeed;
        }
    }

    void RotateTowardsMouse()
    {
        Vector3 difference = (mainCamera.ScreenToWorldPoint(Input.mousePosition) - transform.position).normalized;
        // Subtracting 90 degrees points the sprite's up axis, not its right axis, at the cursor.
        float rotZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg - 90f;
        transform.rotation = Quaternion.Euler(0, 0, rotZ);
    }

    void RotateWithCamera()
    {
        // Turns cameraRotationSpeed degrees a frame at 60 frames a second, scaled by deltaTime so
        // the turn speed does not depend on the frame rate.
        float rotationInput = Input.GetAxisRaw("Horizontal") * cameraRotationSpeed * 60f * Time.deltaTime;

        // Rotate the player object
        transform.Rotate(0, 0, -rotationInput);

        // Rotate the camera to match the player
        mainCamera.transform.rotation = Quaternion.Slerp(mainCamera.transform.rotation, transform.rotation, cameraRotationSpeed * Time.deltaTime);

    }
}
