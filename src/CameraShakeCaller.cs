using UnityEngine;

public class CameraShakeCaller : MonoBehaviour {

    public float ProjectileShakeDuration  = 0.08f;
    public float ProjectileShakeAmount = 0.1f;
    // Use this for initialization
    void Start () {
        // Starts one shake on Start by writing the shared static values.
        CameraShake.shakeDuration = ProjectileShakeDuration;
        CameraShake.shakeAmount = ProjectileShakeAmount;
    }
	
	// Update is called once per frame
	void Update () {
	    
	}
}
