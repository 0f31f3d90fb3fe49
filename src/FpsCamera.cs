/*
 * Turns button input into an aim-and-shoot loop: while GameManager reports GameStart and RedLight,
 * holding the button zooms to a 30 degree field of view, shows the scope and rotates the camera by
 * the TouchArea drag, and releasing fires one raycast against CharacterLayer. Hitting a Loser
 * runner kills it, counts it and lowers LosersCount, while hitting any other runner or nothing
 * sets Failed. Each shot then adds a random recoil that stopRecoil undoes 0.05 seconds later, and
 * CloseScope restores the view unless the button is held again. While wangmei is active, all of
 * this input is ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FpsCamera : MonoBehaviour
{
    public LayerMask CharacterLayer;
    public TouchArea fixedtouch;
    public GameObject Sniper;
    [Range(0f, 5f)]
    public float Sensitivity;
    float lookVer;
    float lookHor;
    public GameManager gameManager;
    public GameObject Scope;
    public Camera cam;
    public GameObject wangmei;
    int count;
    float initialFOV;
    Quaternion InitialRotation;
    public Vector3 Recoil;
    private Vector3 RotationBeforeRecoil;
    /// <summary>
    /// Mirrors wangmei's active state each frame; while it is set, Update returns before any aiming
    /// or shooting.
    /// </summary>
    bool isUI=false;
    // Start is called before the first frame update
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
                return;
            }
            // Zooming needs RedLight, but firing only checks that the field of view is below 50,
            // so a release still fires if the light changed while zoomed.
            if (Input.GetMouseButton(0)&& gameManager.RedLight && !gameManager.Failed && !gameManager.Succes)
            {
                cam.fieldOfView = 30f;
                Scope.SetActive(true);
                Sniper.SetActive(false);
                gameManager.Day.gameObject.SetActive(false);
                // Runs only on held frames, adding that frame's drag to the current angles, so the
                // aim accumulates across frames.
                LookUp();
            }
            if (Input.GetMouseButtonUp(0)&& cam.fieldOfView <50f && !gameManager.Failed && !gameManager.Succes)
            {
                gameManager.AS.Play();
                // Captured before addRecoil so stopRecoil can return to the exact aim the shot was
                // taken at.
                RotationBeforeRecoil = transform.localEulerAngles;
                RaycastHit hit;
                // Infinite range, and only colliders on CharacterLayer count, so anything else is
                // treated as a miss.
                if (Physics.Raycast(transform.position, transform.forward, out hit, Mathf.Infinity, CharacterLayer))
                {
                    if (hit.transform.gameObject != null)
                    {
                        print("进入了打中");
                        // Parenting to eliminatedTarget, tagging as Player and disabling the
                        // collider group this runner with finished ones and keep later raycasts
                        // from hitting it again.
                        hit.transform.gameObject.transform.SetParent(gameManager.eliminatedTarget.transform);
                        hit.transform.gameObject.GetComponent<CharactesrController>().Leaser.enabled = false;
                        hit.transform.gameObject.GetComponent<CharactesrController>().hitEffect.Play();
                        hit.transform.gameObject.GetComponent<CharactesrController>().animator.enabled = true;
                        hit.transform.gameObject.GetComponent<CharactesrController>().outline.enabled = false;
                        hit.transform.gameObject.GetComponent<CharactesrController>().Dead = true;
                        hit.transform.gameObject.GetComponent<CharactesrController>().animator.SetBool("Run",false);
                        hit.transform.gameObject.GetComponent<CharactesrController>().animator.SetBool("Dying",true);
                        hit.transform.gameObject.transform.tag = "Player";
                        hit.transform.gameObject.GetComponent<Collider>().enabled = false;
                        if (hit.transform.gameObject.GetComponent<CharactesrController>().Loser)
                        {
                            // count holds correct hits since the last reward and is reset only on
                            // the fifth.
                            count++;
                            print("count====="+count);
                            gameManager.LosersCount--;
                            
                            // Runs at most once per hit because count is zeroed inside: on the
                            // fifth correct hit it shows wangmei and schedules ad() one second
                            // later.
                            while (count ==5)
                            {
                                print("完美"); 
                                wangmei.SetActive(true);
                                Invoke("ad",1);
                                count =0;
                                ADManager._instance.showInsert();
                                
                            }
                        }
                        else
                        {
                            print("打错");
                            gameManager.Failed = true;
                            Debug.Log("Failed");
                        }
                        // Hits close the scope after 1 second and misses after 0.1 seconds, and in
                        // both cases CloseScope changes nothing if the button is down again by
                        // then.
                        StartCoroutine(CloseScope(1f));
                    }
                }
                else
                {
                    print("进入了打空");
                    if (isUI)
                    {
                        print("点到ui");
                        return;
                    }
                    else if (!isUI)
                    {
                        StartCoroutine(CloseScope(0.1f));
                        gameManager.Failed = true;
                        print("打空");
                        Debug.Log("Failed");
                    }
                    
                } 
                // Recoil follows hits and misses alike, and the Invoke puts back the pre-shot
                // angles 0.05 seconds later.
                addRecoil();
                Invoke("stopRecoil", 0.05f);
                
            }
        }
    }
    /// <summary>
    /// Hides wangmei, cancels a pending ad() and resumes the time it paused.
    /// </summary>
    public void yinchang()
    {
        CancelInvoke("ad");
        wangmei.SetActive(false);
        print("===isui 222==="+isUI);
        Time.timeScale = 1;
    }

    void ad()
    {
        // Pausing time also stalls scaled-time waits such as CloseScope's WaitForSeconds until
        // yinchang sets timeScale back to 1.
        Time.timeScale = 0;
        ADManager._instance.showInsert();
    }

    void LookUp()
    {
        // The y of touchDist tilts the camera about its x axis and its x turns it about y; for
        // example touchDist (2, 1) with Sensitivity 2 changes the angles by (-2, +4, 0).
        lookVer = fixedtouch.touchDist.y * Sensitivity;
        lookHor = fixedtouch.touchDist.x * Sensitivity;
        transform.localEulerAngles -= new Vector3(lookVer, -lookHor, 0f);
    }

    public IEnumerator CloseScope(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (!Input.GetMouseButton(0))
        {
            // Restores the field of view and rotation saved in Start, discarding all aim built up
            // by LookUp.
            cam.fieldOfView = initialFOV;
            transform.rotation = InitialRotation;
            Sniper.SetActive(true);
            gameManager.Day.gameObject.SetActive(true);
            Scope.SetActive(false);
            
        }
    }
    void addRecoil()
    {
        // Adds 1 to 2 degrees to both pitch and yaw; stopRecoil later overwrites the angles
        // outright instead of subtracting this amount.
        Recoil = new Vector3(Random.Range(1f, 2f), Random.Range(1f, 2f),0);
        transform.localEulerAngles +=Recoil;
    }
    public void stopRecoil()
    {
        transform.localEulerAngles = RotationBeforeRecoil;
    }
}
