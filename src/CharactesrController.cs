/*
 * Drives one runner that may move only while GameManager's GreenLight is set: Start shows one
 * random model from Players, and Update reads GameStart and GreenLight each frame. On green the
 * runner runs forward; on red a normal runner freezes in a randomly picked idle override, while a
 * Loser keeps running until DelayToStop, after 0.3 to 0.5 seconds, draws the laser to the doll
 * head and freezes it. FpsCamera sets Dead on a hit, and reaching the Finish trigger ends normal
 * movement, after which non-losers glide toward z = -75.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharactesrController : MonoBehaviour
{
    public List<GameObject> Players;
    public List<AnimatorOverrideController> overrideControllers;
    public LineRenderer Leaser;
    public ParticleSystem hitEffect;
    public Rigidbody rb;
    public Animator animator;
    public HighlightPlus.HighlightEffect outline;
    GameManager gameManager;
    public float speed;
    public bool Loser;
    public bool Dead;
    /// <summary>
    /// True while a fresh idle override must be picked; green frames set it and the first red pick
    /// clears it, so one red phase keeps a single pose instead of a new one every frame.
    /// </summary>
    bool ChangeOverr = true;
    bool stop;
    int randomOverr;
    public bool Finish;
    // Start is called before the first frame update
    void Start()
    {
        // Varies playback by up to 10% either way, so runners' animations drift apart.
        animator.speed = Random.Range(0.9f, 1.1f);
        gameManager = FindObjectOfType<GameManager>();
        for (int i = 0; i < Players.Count; i++)
        {
            Players[i].gameObject.SetActive(false);
        }
        // Integer Random.Range excludes the maximum, so ran is always a valid index when Players
        // is not empty.
        int ran = Random.Range(0,Players.Count);
        Players[ran].gameObject.SetActive(true);
      
    }

    // Update is called once per frame
    void Update()
    {
        if (gameManager.GameStart)
        {
            if (!Dead && !Finish)
            {
                if (gameManager.GreenLight)
                {
                    animator.enabled = true;
                    animator.SetBool("Run", true);
                    animator.SetBool("Idle", false);
                    transform.Translate(Vector3.forward * speed * Time.deltaTime);
                    ChangeOverr= true;
                    
                }
                else if (!gameManager.GreenLight && !Loser )
                {
                    if (ChangeOverr)
                    {
                        randomOverr = Random.Range(0, overrideControllers.Count);
                        ChangeOverr = false;
                    }
                        
                    
                    animator.SetBool("Idle", true);
                    animator.SetBool("Run", false);
                    // Reassigned on every red frame, but randomOverr stays fixed for the phase, so
                    // the same override is applied repeatedly.
                    animator.runtimeAnimatorController = overrideControllers[randomOverr];
                }
                else if (Loser && !gameManager.GreenLight && !stop)
                {
                    animator.enabled = true;
                    animator.SetBool("Run", true);
                    transform.Translate(Vector3.forward * speed * Time.deltaTime);
                    // Called every frame until the first coroutine sets stop after its delay, so
                    // several DelayToStop coroutines can start, each repeating the same laser and
                    // idle setup.
                    StartCoroutine(DelayToStop());
                }
            }
            // Placed outside the Dead and Finish check so finished non-losers keep moving;
            // MoveTowards at 25 units per second keeps x and y and stops exactly at z = -75.
            if (Finish&&!Loser)
            {
                transform.position = Vector3.MoveTowards(transform.position,new Vector3(transform.position.x,transform.position.y,-75),25f*Time.deltaTime);
            }
        }
    }
    IEnumerator DelayToStop()
    {
        yield return new WaitForSeconds(Random.Range(0.3f,0.5f));
        // The laser runs from 5 units above the runner to the doll head; FpsCamera turns it off
        // when this runner is shot.
        Leaser.SetPosition(0, new Vector3(transform.position.x, transform.position.y + 5, transform.position.z));
        Leaser.SetPosition(1, gameManager.DollHead.transform.position);
        Leaser.enabled = true;
        // If Update already picked this phase's override, ChangeOverr is false and that choice is
        // kept.
        if (ChangeOverr)
        {
            randomOverr = Random.Range(0, overrideControllers.Count);
            ChangeOverr = false;
        }
        animator.SetBool("Idle", true);
        animator.SetBool("Run", false);
        animator.runtimeAnimatorController = overrideControllers[randomOverr];
        // stop is never cleared, so the Loser branch in Update runs in only one red phase, and
        // later red frames run neither red branch for this runner.
        stop = true;
    }
    private void OnTriggerEnter(Collider other)
    {
        // Losers that reach the finish only drop to idle, while non-losers also start the victory
        // animation and, through Finish, the glide in Update.
        if (other.gameObject.CompareTag("Finish"))
        {
            if (!Loser)
            {
                animator.SetBool("Vectory", true);
                Finish = true;
                // Reparenting under eliminatedTarget and retagging as Player match what FpsCamera
                // does to runners it shoots.
                transform.SetParent(gameManager.eliminatedTarget.transform);
                transform.tag = "Player";
                
            }
            else
            {
                animator.SetBool("Vectory", false);
                animator.SetBool("Idle", true);
                Finish = true;
            }
            
        }
    }
}
