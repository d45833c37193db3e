using UnityEngine;

/// <summary>
/// Replaces the material on every SpriteRenderer below this object, including its own, once at
/// start.
/// </summary>
public class ApplyMaterialToChildren : MonoBehaviour
{
    public Material newMaterial; // Assign your desired material in the Inspector

    void Start()
    {
        // Get all child objects with SpriteRenderer
        foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>())
        {
            sr.material = newMaterial; // Apply the material
        }
    }
}
