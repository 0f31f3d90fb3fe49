/*
 * Moves one racer across the glass bridge. Update walks it to JumpingEdge and makes the first
 * launch. OnCollisionEnter judges each glass it lands on. After a correct glass, Jump waits until
 * no loser is pending, wakes the next racer in line, and launches to a random glass on the next
 * step, or to finalPos after the last step. A wrong glass marks the racer as a loser for the
 * sniper. Touching "Finish" sets success.
 */
using HighlightPlus;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RacerController : MonoBehaviour
{
    public List<GameObject> RacerBodeys;
    public GameManager_2 gameManager;
    public Rigidbody rb;
    public Collider BodeyCol;
    public HighlightEffect outline;
    public ParticleSystem hitEffect;
    public Animator animator;
    public Jumping launcher;
    public bool Loser;
    public bool Dead;

    /// <summary>
    /// Holds each correct glass already landed on, so that glass can't trigger another jump.
    /// </summary>
    List<GameObject> UsedGlass = new List<GameObject>();
    bool jumped;
    public int StepIndex;
    /// <summary>
    /// The parent is stored in Start. SniperGameplay_2 later moves shot racers to the manager, but
    /// Jump still finds the racers that queue after this one under this stored parent.
    /// </summary>
    Transform parent;

    // Start is called before the first frame update
    void Start()
    {

        gameManager = FindObjectOfType<GameManager_2>();
        parent = transform.parent;
        for (int i = 0; i < RacerBodeys.Count; i++)
        {
            RacerBodeys[i].gameObject.SetActive(false);
        }
        int r = Random.Range(0, RacerBodeys.Count);
        RacerBodeys[r].gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        // jumped stays true after the first launch, so walking happens only once. Later jumps come
        // from Jump.
        if (gameManager.GameStart && !jumped)
        {
            // Moves at 18 units per second. The 0.1 distance check below decides arrival.
            transform.position = Vector3.MoveTowards(transform.position, gameManager.JumpingEdge.position, 18 * Time.deltaTime);
            animator.SetBool("Walk", true);

            if (Vector3.Distance(transform.position, gameManager.JumpingEdge.position) <= 0.1f)
            {
                // Each step is a child of StepsParent with glass children, and one of them is
                // chosen at random. StepIndex starts on the first step unless set in the
                // Inspector.
                int r = Random.Range(0, gameManager.StepsParent.GetChild(StepIndex).gameObject.transform.childCount);
                launcher.target = gameManager.StepsParent.GetChild(StepIndex).gameObject.transform.GetChild(r).gameObject.transform;
                launcher.Launch();
                animator.SetBool("Walk", false);
                animator.SetBool("Jump", true);
          
                jumped = true;
            }
        }
       
    }



    /// <summary>
    /// Called only after a correct landing. It waits until LosersCount is zero, so a racer can't go
    /// on while a wrong-glass loser is still unshot.
    /// </summary>
    IEnumerator Jump(float Delay)
    {
        yield return new WaitForSeconds(Delay);
        yield return new WaitUntil(() => gameManager.LosersCount == 0);
        // The rigidbody is made kinematic on landing and dynamic again here, before the launch.
        rb.isKinematic = false;

        // Turns on the next racer under the same parent, so racers enter one after another.
        if (transform.GetSiblingIndex() < parent.childCount - 1)
        {
            parent.GetChild(transform.GetSiblingIndex() + 1).gameObject.SetActive(true);
        }
       
        // With five steps, StepIndex values 0 to 3 move on to the next step. At 4 the racer aims
        // at finalPos instead, with launcher.h set to 6.
        if (StepIndex < gameManager.StepsParent.childCount - 1)
        {
            StepIndex += 1;

            int r = Random.Range(0, gameManager.StepsParent.GetChild(StepIndex).gameObject.transform.childCount);
            launcher.target = gameManager.StepsParent.GetChild(StepIndex).gameObject.transform.GetChild(r).gameObject.transform;
        }
        else if (StepIndex >= gameManager.StepsParent.childCount - 1)
        {
            launcher.h = 6;
            launcher.target = gameManager.finalPos;
        }
        animator.SetBool("Jump", true);
        animator.SetBool("Idle", false);
        launcher.Launch();
    }



    private void OnCollisionEnter(Collision collision)
    {
        // Dead racers and finished games skip the judging. Reused glass is skipped as well.
        if (collision.gameObject.CompareTag("Glass") && !UsedGlass.Contains(collision.gameObject) && !Dead && !gameManager.Succes && !gameManager.Failed)
        {
            // Freezes the racer on landing, whichever glass it is.
            rb.isKinematic = true;


            if (collision.gameObject == gameManager.StepsParent.GetChild(StepIndex).gameObject.GetComponent<RandomGlass>().rightGlass)
            {
                // Moves the step's wrong glass under the manager, taking it out of the step.
                gameManager.StepsParent.GetChild(StepIndex).gameObject.GetComponent<RandomGlass>().WrongGlass.gameObject.transform.SetParent(gameManager.transform);
                UsedGlass.Add(collision.gameObject);
                StartCoroutine(Jump(Random.Range(0.75f, 1f)));
            }
            else
            {
                // The hit wrong glass is moved under the manager as well, so it leaves its step.
                collision.gameObject.transform.SetParent(gameManager.transform);
                Loser = true;
                gameManager.LosersCount += 1;
                outline.enabled = true;
            }
        }

        // After success, a racer landing on any glass plays the victory pose.
        if (collision.gameObject.CompareTag("Glass") && gameManager.Succes)
        {
            rb.isKinematic = true;
            animator.SetBool("Jump", false);
            animator.SetBool("Idle", false);
            animator.SetBool("Vectory", true);
        }

        // The first racer to reach the finish sets success for the whole scene.
        if(collision.gameObject.CompareTag("Finish"))
        {
            rb.isKinematic = true;
            gameManager.Succes = true;
            animator.SetBool("Jump", false);
            animator.SetBool("Idle", false);
            animator.SetBool("Vectory", true);
        }
    }
}
