using UnityEngine;

/// <summary>
/// Throws its object onto target: the arc peaks h above the start and comes down on
/// target.position under Physics.gravity.
/// </summary>
public class Jumping : MonoBehaviour
{
    public Transform target;
    public float h = 2;

    public void Launch()
    {
        Vector3 start = transform.position;
        float g = -Physics.gravity.y;
        float up = Mathf.Sqrt(2 * g * h);
        // Rising to the apex, then falling from it to the target's height.
        float time = up / g + Mathf.Sqrt(2 * (start.y + h - target.position.y) / g);
        Vector3 velocity = (target.position - start) / time;
        velocity.y = up;
        GetComponent<Rigidbody>().velocity = velocity;
    }
}
