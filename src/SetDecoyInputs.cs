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
            // Collects colliders on the decoy and at every depth below it, not only on its direct
            // children.
            BoxCollider2D[] directChildren = df.GetComponentsInChildren<BoxCollider2D>();

            // For each direct child (Gun and Hitbox), check grandchildren
            foreach (BoxCollider2D directChild in directChildren)
            {
                BoxCollider2D[] grandchildren = directChild.gameObject.GetComponentsInChildren<BoxCollider2D>();

                foreach (BoxCollider2D grandchild in grandchildren)
                {
                    // Each collider's own GameObject is kept enabled and only the colliders below
                    // it are disabled. Colliders at depth 2 or deeper end up disabled.
                    if (grandchild != directChild)
                    {
                        Debug.Log($"Disabling grandchild collider on: {grandchild.gameObject.name}");
                        grandchild.enabled = false;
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
