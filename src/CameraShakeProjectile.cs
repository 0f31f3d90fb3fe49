using UnityEngine;

public class CameraShakeProjectile : MonoBehaviour {

    public Animator CamerShakeAnimator;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ShakeCamera()
    {
        // The trigger name must match a parameter in the assigned Animator controller.
        CamerShakeAnimator.SetTrigger("CameraShakeTrigger");
    }
}
