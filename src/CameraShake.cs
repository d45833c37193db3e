using System.Collections;
using UnityEngine;

/// <summary>
/// Jitters the local position for shakeDuration seconds, then puts it back where the shake began.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public float shakeDuration = 0.1f; // Duration of the shake
    public float shakeMagnitude = 0.1f; // Magnitude of the shake

    private Vector3 originalPosition;

    void Start()
    {
        originalPosition = transform.localPosition;
    }

    /// <summary>
    /// Returns to the position at the start of the shake, not to originalPosition, so CameraFollow
    /// movement made before the shake is kept.
    /// </summary>
    public IEnumerator Shake()
    {
        // Target position based on the current one
        Vector3 targetPosition = transform.localPosition;
        float elapsed = 0.0f;

        // Shake the camera
        while (elapsed < shakeDuration)
        {
            // Only x and y are used, keeping the camera's depth fixed. Each offset is at most
            // shakeMagnitude from the base position.
            Vector3 shakeOffset = Random.insideUnitSphere * shakeMagnitude;
            transform.localPosition = targetPosition + new Vector3(shakeOffset.x, shakeOffset.y, 0f);
            elapsed += Time.deltaTime;
            yield return null;
        }

        // Reset the camera position to the target position
        transform.localPosition = targetPosition;
    }
}
