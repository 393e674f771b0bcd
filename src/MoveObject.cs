/*
 * Moves the object once from point1 to point2 by linear interpolation, then leaves it there.
 */
using UnityEngine;

public class MoveObject : MonoBehaviour
{
    
    public Transform point1;
    public Transform point2;
    public float speed = 2f;
    private float t;
    private bool movingTowardsPoint2 = true;

    void Update()
    {
        
        // With speed 2, t reaches 1 after about half a second. Vector3.Lerp clamps t, so any
        // overshoot lands exactly on point2.
        t += Time.deltaTime * speed;

        if (movingTowardsPoint2)
        {
            transform.position = Vector3.Lerp(point1.position, point2.position, t);

            if (t >= 1f)
            {
                t = 0f;
                movingTowardsPoint2 = false;
            }
        }
    }
}
