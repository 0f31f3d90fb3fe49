/*
 * Handles sniper aiming and shooting. While the mouse button is held, the camera zooms to FOV 30,
 * the scope shows and the view turns with the TouchArea drag. On release while zoomed, a sound
 * plays and a ray is cast forward on CharacterLayer. Hitting a Loser lowers GameManager_3's
 * LosersCount; every fifth such hit shows the wangmei panel, and 1.5 s later an interstitial plays
 * with time paused. Hitting anyone else or missing sets Failed. Each shot adds a random recoil
 * that is undone 0.05 s later, and CloseScope restores the view unless the button is held.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SniperController_3 : MonoBehaviour
{
    public LayerMask CharacterLayer;
    public TouchArea fixedtouch;
    public GameObject Sniper;
    [Range(0, 5f)]
    public float Sensitivity = 0f;

    float lookVer = 0f; // up down of the camera
    float lookHor = 0f; // left rigth of the camera

    public GameManager_3 gameManager;
    public GameObject Scope;
    public Camera cam;

    public GameObject wangmei;
    /// <summary>
    /// Counts Loser hits since the last panel; only reaching 5 resets it.
    /// </summary>
    int count;
    /// <summary>
    /// The FOV and rotation saved at Start are what CloseScope returns to.
    /// </summary>
    float initialFOV;
    Quaternion InitialRotation;
    public Vector3 Recoil;
    /// <summary>
    /// Captured at each shot, so stopRecoil puts the aim back and the recoil is only a brief kick.
    /// </summary>
    Vector3 RotationBeforeRecoil = new Vector3();
    bool isUI;
    void Start()
    {
        initialFOV = cam.fieldOfView;
        InitialRotation = transform.rotation;
    }

    void Update()
    {
        if (gameManager.GameStart)
        {
            // isUI follows the panel's active state each frame; while the panel shows, aiming and
            // shooting stop.
            if (wangmei.activeSelf)
            {
                isUI = true;

            }
            if (!wangmei.activeSelf)
            {
                isUI = false;
            }
            if (isUI)
            {
                print("点到ui");
                return;
            }
            // Once the round is decided, a CloseScope starts every frame, so the view resets as
            // soon as the button is up.
            if (gameManager.Succes || gameManager.Failed)
            {
                StartCoroutine(CloseScope(0));
            }
            if (Input.GetMouseButton(0) && gameManager.Failed == false && gameManager.Succes == false)
            {
                cam.fieldOfView = 30;
                Scope.SetActive(true);
                Sniper.SetActive(false);
                gameManager.Day.gameObject.SetActive(false);
                LookUp();

            }
            // FOV below 50, as after the zoom to 30, marks the scope as open; only a release in
            // that state fires.
            if (Input.GetMouseButtonUp(0) && cam.fieldOfView < 50 && gameManager.Failed == false && gameManager.Succes == false)
            {
                gameManager.AS.Play();
                RotationBeforeRecoil = transform.localEulerAngles;

                RaycastHit hit;

                // The ray has no length limit and can hit only colliders on CharacterLayer.
                if (Physics.Raycast(transform.position, transform.forward, out hit, Mathf.Infinity, CharacterLayer))
                {
                    if (hit.transform.gameObject != null)
                    {
                        // Reparenting, retagging to "Player" and disabling the collider take the hit
                        // character out of play, so a later shot cannot hit it again.
                        hit.transform.gameObject.transform.SetParent(gameManager.transform);
                        // The hit object must have a Character_Gameplay_3 component; GetComponent
                        // returns null otherwise and the next access throws.
                        hit.transform.gameObject.GetComponent<Character_Gameplay_3>().hitEffect.Play();
                        hit.transform.gameObject.GetComponent<Character_Gameplay_3>().outLine.enabled = false;
                        hit.transform.gameObject.GetComponent<Character_Gameplay_3>().Dead = true;
                        hit.transform.gameObject.GetComponent<Character_Gameplay_3>().animator.SetBool("Dying", true);
                        hit.transform.gameObject.transform.tag = "Player";
                        hit.transform.gameObject.GetComponent<Collider>().enabled = false;

                        if (hit.transform.gameObject.GetComponent<Character_Gameplay_3>().Loser)
                        {
                            count++;
                            gameManager.LosersCount--;

                            // This runs at most once per hit, because its body sets count back to
                            // 0.
                            while (count == 5)
                            {
                                print("完美");
                                wangmei.SetActive(true);
                                // ad() runs after 1.5 s unless yinchang cancels it first.
                                Invoke("ad", 1.5f);
                                count = 0;
                            }

                        }
                        else
                        {
                            gameManager.Failed = true;
                            Debug.Log("Failed");
                        }
                        // WaitForSeconds uses scaled time, so a pause with timeScale 0 holds this
                        // close back.
                        StartCoroutine(CloseScope(1));
                    }
                }
                else
                {
                    if (isUI)
                    {
                        print("点到ui");
                        return;
                    }
                    if (isUI == false)
                    {
                        // A miss closes the scope after 0.1 s and fails the round.
                        StartCoroutine(CloseScope(0.1f));
                        gameManager.Failed = true;
                        print("打空");
                        Debug.Log("Failed");
                    }

                }
                // Recoil applies after every shot, hit or miss.
                addRecoil();
                Invoke("stopRecoil", 0.05f);
            }
        }

    }
    /// <summary>
    /// Undoes ad(), or cancels it while pending: restores time scale 1 and hides the panel; it is
    /// only reachable by name, as from a UI event.
    /// </summary>
    void yinchang()
    {
        CancelInvoke("ad");
        Time.timeScale = 1;
        wangmei.SetActive(false);
    }
    public void ad()
    {
        ADManager._instance.showInsert();
        // With timeScale 0, scaled-time waits and Invoke calls stop until yinchang sets it back to
        // 1.
        Time.timeScale = 0;
    }
    void LookUp()
    {
        // Example: touchDist (10, 4) with Sensitivity 0.5 gives lookVer 2 and lookHor 5, so the
        // angles change by (-2, +5, 0): vertical drag pitches the view and horizontal drag yaws
        // it.
        lookVer = fixedtouch.touchDist.y * Sensitivity;
        lookHor = fixedtouch.touchDist.x * Sensitivity;

        transform.localEulerAngles -= new Vector3(lookVer, -lookHor, 0);
    }
    public IEnumerator CloseScope(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The check runs after the delay, so holding the button then keeps the scope open.
        if (Input.GetMouseButton(0) == false)
        {
            cam.fieldOfView = initialFOV;
            transform.rotation = InitialRotation;
            Sniper.SetActive(true);
            gameManager.Day.gameObject.SetActive(true);
            Scope.SetActive(false);
        }
    }
    void addRecoil()
    {
        // Adds 1 to 2 degrees at random on each of the x and y angles.
        Recoil = new Vector3(Random.Range(1f, 2f), Random.Range(1f, 2f), 0);
        transform.localEulerAngles += Recoil;
    }
    public void stopRecoil()
    {
        transform.localEulerAngles = RotationBeforeRecoil;
    }
}
