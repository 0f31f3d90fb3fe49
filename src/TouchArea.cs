using UnityEngine;

/// <summary>
/// Touch pad for aiming: touchDist is the pointer's movement since the last frame while the touch
/// is held, else zero.
/// </summary>
public class TouchArea : MonoBehaviour
{
    [HideInInspector]
    public Vector2 touchDist;
    Vector2 lastPos;

    void Update()
    {
        Vector2 pos = Input.mousePosition;
        if (Input.GetMouseButton(0))
        {
            touchDist = pos - lastPos;
        }
        else
        {
            touchDist = Vector2.zero;
        }
        lastPos = pos;
    }
}
