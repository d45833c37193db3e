using UnityEngine;
using System;

/// <summary>
/// Moves the camera toward a position supplied by a delegate, so it follows whatever the delegate
/// returns.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    private Func<Vector3> GetCameraFollowPosition;

    public void Setup(Func<Vector3> GetCameraFollowPosition)
    {
        this.GetCameraFollowPosition = GetCameraFollowPosition;
    }

    public void SetGetCameraFollowPosition(Func<Vector3> GetCameraFollowPosition)
    {
        this.GetCameraFollowPosition = GetCameraFollowPosition;
    }

    /// <summary>
    /// Throws if neither Setup nor SetGetCameraFollowPosition has been called before the first
    /// Update.
    /// </summary>
    private void Update()
    {
        // Get target position
        Vector3 cameraFollowPosition = GetCameraFollowPosition();
        // Keep the camera's own depth
        cameraFollowPosition.z = transform.position.z;
        
        // Calculate direction and distance
        Vector3 cameraFollowDir = (cameraFollowPosition - transform.position).normalized;
        // The step is distance * deltaTime, so the camera closes a fixed fraction of the gap each
        // frame. At 60 fps with a gap of 6 units it moves 0.1 units, which gives an ease-out that
        // never quite arrives.
        float distance = Vector3.Distance(cameraFollowPosition, transform.position);
        
        // Movement speed multiplier
        float speedMultiplier = 1f;
        
        // Only move if we're not at the target
        if (distance > 0.0f)
        {
            // Calculate new position
            Vector3 targetPosition = transform.position + cameraFollowDir * distance * speedMultiplier * Time.deltaTime;
            
            // Snap to target if the step would overshoot it
            if (Vector3.Distance(targetPosition, cameraFollowPosition) > distance)
            {
                // Only reached when deltaTime exceeds about 2 seconds, which would push the step
                // past the target.
                targetPosition = cameraFollowPosition;
            }

            transform.position = targetPosition;
        }
    }
}
