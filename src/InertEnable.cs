/*
 * Counts enables across all InertEnable objects in one static counter and, once it passes
 * ADManager's startAdtime, asks for an interstitial on every enable, either at once or 0.01 s
 * later. loadingEnable hides its object 2 s after Start.
 */
using UnityEngine;

public class InertEnable : MonoBehaviour
{
    public bool isdelay;

    static int intime = 0;
    private void OnEnable()
    {
        intime++;
        if (isdelay)
        {
            Invoke("iv", 0.01f);
        }
        else
        {
            iv();
        }
    }

    void iv()
    {
        print(gameObject.name + "==onenable" + intime.ToString());
        if (intime > ADManager._instance.startAdtime)
        {
            ADManager._instance.showInsert();
        }
    }
}

public class loadingEnable : MonoBehaviour
{

    void Start()
    {
        Invoke("dispear", 2);
    }
    void dispear()
    {
        gameObject.SetActive(false);
    }
}
