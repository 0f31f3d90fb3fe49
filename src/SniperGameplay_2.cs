/*
 * Runs the sniper in the glass-bridge scene. Holding the left button opens the scope and steers it
 * by touch drag. Releasing fires a ray. Shooting a loser lowers GameManager_2.LosersCount and lets
 * the queued racers go on. Shooting anyone else, or missing, sets Failed. Every fifth loser shot
 * shows the wangmei object and schedules ad. Input is ignored while wangmei is active. yinchang
 * hides it and resumes time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SniperGameplay_2 : MonoBehaviour
{
    public LayerMask CharacterLayer;
    public TouchArea fixedtouch;
    public GameObject Sniper;

    [Range(0f, 5f)]
    public float Sensitivity;

    float lookVer;
    float lookHor;
    public GameManager_2 gameManager;
    public GameObject Scope;
    public Camera cam;
    public GameObject wangmei;
    /// <summary>
    /// Counts loser hits since the last reset. It goes back to 0 each time it reaches 5.
    /// </summary>
    int count;

    float initialFOV;
    Quaternion InitialRotation;

    public Vector3 Recoil;
    /// <summary>
    /// Holds the rotation from just before a shot, so stopRecoil can undo the recoil kick.
    /// </summary>
    private Vector3 RotationBeforeRecoil;
    private bool isUI;

    void Start()
    {
       
        initialFOV = cam.fieldOfView;
        InitialRotation = transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {

        if (gameManager.GameStart)
        {
            // isUI follows wangmei.activeSelf each frame. While it is true, Update returns before
            // any scope or shot handling.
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

            if (gameManager.Succes || gameManager.Failed)
            {
                // Keeps closing the scope after the game ends. CloseScope leaves it open while the
                // button is still held.
                StartCoroutine(CloseScope(0));
            }

            if (Input.GetMouseButton(0) && !gameManager.Failed && !gameManager.Succes)
            {
               
                cam.fieldOfView = 30;
                Scope.SetActive(true);
                Sniper.SetActive(false);
                gameManager.Day.gameObject.SetActive(false);
                LookUp();
            }
        

            // A field of view below 50 means the scope is zoomed, since holding sets it to 30.
            // Firing also needs the game to still be running.
            if (Input.GetMouseButtonUp(0) && cam.fieldOfView < 50 && !gameManager.Failed && !gameManager.Succes)
            {
                gameManager.AS.Play();
                // Saved before the ray and before addRecoil, so stopRecoil can return the aim here
                // 0.05 s later.
                RotationBeforeRecoil = transform.localEulerAngles;
                RaycastHit hit;
                if (Physics.Raycast(transform.position, transform.forward, out hit, Mathf.Infinity, CharacterLayer))
                {
                    if (hit.transform.gameObject != null)
                    {
                        // Moving the racer under the manager takes it out of its line of racers.
                        // Turning off the main collider, enabling BodeyCol and freeing the
                        // rigidbody lets the body fall.
                        hit.transform.gameObject.transform.SetParent(gameManager.transform);
                        hit.transform.gameObject.GetComponent<RacerController>().hitEffect.Play();
                        hit.transform.gameObject.GetComponent<RacerController>().outline.enabled = false;
                        // Dead makes RacerController.OnCollisionEnter skip glass judging for this
                        // body.
                        hit.transform.gameObject.GetComponent<RacerController>().Dead = true;
                        hit.transform.gameObject.GetComponent<RacerController>().animator.SetBool("Dying", true);
                        hit.transform.gameObject.transform.tag = "Player";
                        hit.transform.gameObject.GetComponent<RacerController>().BodeyCol.enabled = true;

                        hit.transform.gameObject.GetComponent<Collider>().enabled = false;
                        hit.transform.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                        hit.transform.gameObject.GetComponent<Rigidbody>().isKinematic = false;


                        if (hit.transform.gameObject.GetComponent<RacerController>().Loser)
                        {
                          
                            count++;
                            // When this reaches zero, waiting racers leave the WaitUntil in
                            // RacerController.Jump.
                            gameManager.LosersCount -= 1;
                            // Runs at most once per hit, because count is set to 0 inside. So
                            // every fifth loser shot shows wangmei, and ad runs 1.5 s later.
                            while (count == 5)
                            {
                                print("完美");
                                wangmei.SetActive(true);
                                
                                Invoke("ad",1.5f);
                                count = 0;
                            }
                        }
                        else
                        {
                            gameManager.Failed = true;
                            Debug.Log("Failed");
                        }
                        // Closes the scope after one second, unless the button is held again by
                        // then.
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
           

                    if (!isUI)
                    {
                        // A miss ends the game as failed.
                        StartCoroutine(CloseScope(0.1f));
                        gameManager.Failed = true;
                        print("打空");
                        Debug.Log("Failed");
                    }
                 
                }

                addRecoil();
                Invoke("stopRecoil", 0.05f);
            }
        }
    }



    /// <summary>
    /// Undoes what the fifth-loser reward set up. It cancels a pending ad, hides wangmei so Update
    /// handles input again, and sets the time scale back to 1 after ad has paused it.
    /// </summary>
    public void yinchang()
    {
        CancelInvoke("ad");
        wangmei.SetActive(false);
        isUI = false;
        print("===isui 222==="+isUI);
        Time.timeScale = 1;

    }
    private void ad()
    {
        ADManager._instance.showInsert();
        // Pauses the game; yinchang resumes it.
        Time.timeScale = 0;
    }
    /// <summary>
    /// Adds the drag times Sensitivity to the local angles, with x decreased and y increased. A
    /// touchDist of (4, 10) with Sensitivity 0.5 lowers x by 5 and raises y by 2.
    /// </summary>
    void LookUp()
    {
        lookVer = fixedtouch.touchDist.y * Sensitivity;
        lookHor = fixedtouch.touchDist.x * Sensitivity;
        transform.localEulerAngles -= new Vector3(lookVer, -lookHor, 0);
    }

    /// <summary>
    /// The delay runs in scaled time. The view resets only if the left button is up when the delay
    /// ends, so a new hold keeps the scope open.
    /// </summary>
    public IEnumerator CloseScope(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (!Input.GetMouseButton(0))
        {
            cam.fieldOfView = initialFOV;
            transform.rotation = InitialRotation;
            Sniper.SetActive(true);
            gameManager.Day.gameObject.SetActive(true);
            Scope.SetActive(false);
        }
    }

    private void addRecoil()
    {
        // Kicks pitch and yaw by 1 to 2 degrees each. stopRecoil restores the saved angles 0.05 s
        // later.
        Recoil = new Vector3(Random.Range(1f, 2f), Random.Range(1f, 2f), 0);
        transform.localEulerAngles += Recoil;

    }

    public void stopRecoil()
    {
        transform.localEulerAngles = RotationBeforeRecoil;

    }
}
