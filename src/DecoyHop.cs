/*
 * Makes an awake decoy that has lost sight of the player hop a short way to search for it. Update
 * reads DecoyFire's isAwake and isPlayerVisible each frame; after searchDelay seconds,
 * CheckAdjacentAngles casts rays 5 degrees to each side of the facing direction and picks the side
 * whose ray travels farther. TryMove then starts the MoveForDuration coroutine along that side.
 * The shared isHopping flag keeps a new hop from starting while one is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DecoyHop : MonoBehaviour
{
    public float moveSpeed = 3.0f;
    public float hopDuration = 0.2f;
    public float searchDelay = 1f;
    public AnimationCurve movementCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public float initialMoveCheck = 1f;

    private DecoyFire decoyFire;
    public LayerMask raycastMask;
    private float lostSightTime = 0f;
    private bool isHopping = false;

    void Start()
    {
        // raycastMask is set here, so any value assigned in the Inspector is replaced.
        decoyFire = GetComponent<DecoyFire>();
        raycastMask = LayerMask.GetMask("Wall", "Objects");
    }

    void CheckAdjacentAngles()
    {
        Vector2 forward = transform.right;

        Vector2 rightDir = Rotate(forward, 5f);
        RaycastHit2D hitRight = Physics2D.Raycast(transform.position, rightDir, 10f, raycastMask);
        // A ray that hits nothing counts as float.MaxValue, so an open side wins over any blocked
        // side.
        float distRight = hitRight.collider != null ? hitRight.distance : float.MaxValue;
        Debug.DrawRay(transform.position, rightDir * (hitRight.collider != null ? hitRight.distance : 10f), Color.blue, 2f);

        Vector2 leftDir = Rotate(forward, -5f);
        RaycastHit2D hitLeft = Physics2D.Raycast(transform.position, leftDir, 10f, raycastMask);
        float distLeft = hitLeft.collider != null ? hitLeft.distance : float.MaxValue;
        Debug.DrawRay(transform.position, leftDir * (hitLeft.collider != null ? hitLeft.distance : 10f), Color.green, 2f);

        // If both rays miss, both distances are float.MaxValue and the left direction is used.
        if (distRight != distLeft)
        {
            Vector2 selectedDirection = (distRight > distLeft) ? rightDir : leftDir;
            TryMove(selectedDirection);
        }
        else
        {
            // Equal distances: fall back to the left direction
            TryMove(leftDir);
        }
    }

    void TryMove(Vector2 moveDirection)
    {
        float minMoveDistance = 0.2f;
        float step = 0.3f;

        // Tries shorter hops until one is unobstructed. With initialMoveCheck 1 it tries 1.0, 0.7
        // and 0.4, then stops below 0.2; if all are blocked, no hop starts and Update tries again
        // next frame.
        for (float dist = initialMoveCheck; dist >= minMoveDistance; dist -= step)
        {
            RaycastHit2D hit = Physics2D.Raycast(transform.position, moveDirection, dist, raycastMask);
            if (hit.collider == null)
            {
                StartCoroutine(MoveForDuration(moveDirection, dist));
                return;
            }
        }
    }

    IEnumerator MoveForDuration(Vector2 moveDirection, float moveDistance)
    {
        isHopping = true;
        Vector3 startPos = transform.position;
        Vector3 targetPos = startPos + (Vector3)(moveDirection * moveDistance);

        float elapsedTime = 0f;
        while (elapsedTime < hopDuration)
        {
            // t runs from 0 toward 1 over hopDuration and is reshaped by movementCurve before
            // interpolating.
            float t = elapsedTime / hopDuration;
            float curveValue = movementCurve.Evaluate(t);

            transform.position = Vector3.Lerp(startPos, targetPos, curveValue);

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Sets the exact target, since the last loop step ends with t below 1.
        transform.position = targetPos;
        isHopping = false;
    }

    Vector2 Rotate(Vector2 v, float degrees)
    {
        // Rotates counterclockwise for positive degrees; (1,0) turned by 90 gives (0,1).
        float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
        float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);
        float tx = v.x;
        float ty = v.y;
        v.x = (cos * tx) - (sin * ty);
        v.y = (sin * tx) + (cos * ty);
        return v;
    }

    void Update()
    {
        if (decoyFire != null)
        {
            // Decoy has seen the player at least once and lost line of sight
            if (decoyFire.isAwake && !decoyFire.isPlayerVisible)
            {
                // First frame where line of sight is lost
                if (lostSightTime == 0f)
                {
                    // Record the time when line of sight is first lost
                    lostSightTime = Time.time;
                    // The delay counts from this frame. lostSightTime is not reset after a hop, so
                    // once the delay has passed, a new hop starts on each frame after the previous
                    // hop ends.
                    return;
                }

                // If searchDelay amount of time has passed where player is not visible, hop once
                // the last hop has ended
                if (!isHopping && Time.time - lostSightTime >= searchDelay)
                {
                    CheckAdjacentAngles();
                }
            }
            else
            {
                // Reset the searchState timer if player is visible
                lostSightTime = 0f;
            }
        }
    }
}
