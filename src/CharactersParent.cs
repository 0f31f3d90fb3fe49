/*
 * Each frame, turns this object's first child back on whenever it is inactive in the hierarchy.
 */
using UnityEngine;

public class CharactersParent : MonoBehaviour
{
    void Start()
    {
     
    }

    void Update()
    {
        if (!transform.GetChild(0).gameObject.activeInHierarchy)
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
    }
}
