/*
 * Jitters the camera's local position randomly around the spot captured on enable while the static
 * shakeDuration is positive, so other scripts start a shake by writing both static fields.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

    public Transform camTransform;
    public float decreaseFactor = 1f;
    private Vector3 originalPos;

    public static float shakeDuration = 0f;
    public static float shakeAmount=0.7f;
    void Awake()
    {
        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    void OnEnable()
    {
        originalPos = camTransform.localPosition;
    }

    void Update()
    {
        if (shakeDuration > 0f)  
        {
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

            shakeDuration -= Time.deltaTime * decreaseFactor;
        }
        // The amount, not the duration, ends a shake; with amount 0.7 and decreaseFactor 1 it
        // stops after about 0.7 seconds, and this else branch keeps pinning the camera to
        // originalPos on every idle frame.
        if(shakeAmount>0)
        {
            shakeAmount -= Time.deltaTime * decreaseFactor;
        }
        else
        {

            shakeAmount = 0f;
            shakeDuration = 0f;
            camTransform.localPosition = originalPos;
        }
    }

}
