using UnityEngine;

/// <summary>
/// Pushes one rotation speed to every DecoyFire under this object, then disables nested
/// BoxCollider2Ds.
/// </summary>
public class SetDecoyInputs : MonoBehaviour
{
    public float rotationSpeed;

    // Start is called before the first frame update
    void Start()
    {
        // Get all child objects with DecoyFire script
        foreach (DecoyFire df in GetComponentsInChildren<DecoyFire>())
        {
            df.rotationSpeed = rotationSpeed; // Set rotation speed
            // Collects colliders on the decoy and at every depth below it
            BoxCollider2D[] decoyColliders = df.GetComponentsInChildren<BoxCollider2D>();

            // For each of them (such as Gun and Hitbox), check the colliders below it
            foreach (BoxCollider2D decoyCollider in decoyColliders)
            {
                BoxCollider2D[] nestedColliders = decoyCollider.gameObject.GetComponentsInChildren<BoxCollider2D>();

                foreach (BoxCollider2D nestedCollider in nestedColliders)
                {
                    // Each collider's own GameObject is kept enabled and only the colliders below
                    // it are disabled. Colliders at depth 2 or deeper end up disabled.
                    if (nestedCollider != decoyCollider)
                    {
                        Debug.Log($"Disabling grandchild collider on: {nestedCollider.gameObject.name}");
                        nestedCollider.enabled = false;
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
