/*
 * Removes its game object one second after the object starts.
 */
using UnityEngine;

public class destroy : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject, 1);
    }

    void Update()
    {
        
    }
}
