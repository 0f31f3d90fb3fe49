/*
 * Hides its game object 0.01 s after each enable when the ad manager's strategy value is 0, the
 * value that turns ads off.
 */
using UnityEngine;

public class ADGGType : MonoBehaviour
{
    void Awake()
    {

    }
    void Start()
    {


    }

    private void Update()
    {

    }
    private void OnEnable()
    {
        Invoke("iv", 0.01f);
    }

    void iv()
    {

        {
            if (ADManager._instance.ggtype == 0)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
