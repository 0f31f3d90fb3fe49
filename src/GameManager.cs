/*
 * Runs the red-light/green-light scene. TapToStart starts the doll and the first green phase.
 * After each random wait, ChangeLightToGreen turns the doll, picks losers and moves them under
 * eliminatedTarget. Update starts ChangeLightToRed again once LosersCount returns to zero. Update
 * also checks for success and, after success or failure, shows the result menu. The level is
 * stored in PlayerPrefs under "LEVEL". The static menuInsertCount is shared with GameManager_2 and
 * GameManager_3, so a menu in any scene calls showInsert only once per scene load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Declared but never assigned in the code shown.
    /// </summary>
    public static GameManager instance;
    [HideInInspector] public bool GameStart;

    //Sounds
    public AudioSource AS;
    public AudioSource DollSoundAS;
    public GameObject DollHead;
    /// <summary>
    /// RedLight and GreenLight work as a pair: each phase coroutine sets one true and the other
    /// false, and then checks them when it resumes.
    /// </summary>
    public bool RedLight = true;

    //Dot
    public Transform CharactersParent;

    //Light
    public bool GreenLight;
    public Renderer FinishLine;

    //Losers
    public int LosersCount;
    /// <summary>
    /// Created in Start. Picked losers are moved under this object, so they stop counting as
    /// children of CharactersParent.
    /// </summary>
    public GameObject eliminatedTarget;

    [Space]
    //UI
    public Text Day;
    public Text LosersTotal;
    public Text RemainingLosers;
    public GameObject RemainingWindow;
    public GameObject SuccesMenu;
    public GameObject FailedMenu;
    public bool Succes;
    public bool Failed;

    int RandomCount;
    float randomDelay;
    /// <summary>
    /// Static so the other managers can reset and read it. Each manager sets it to 0 in Start, and
    /// ShowMenu raises it to 1 after the first showInsert call.
    /// </summary>
    public static int menuInsertCount;
    int level;
    int savedLevel;

    GameObject[] Racers;

    /// <summary>
    /// Sets LEVEL to 1 on first run. When a stored level is not 1, it loads the build-index scene
    /// one below the level. For example, LEVEL 3 loads build index 2.
    /// </summary>
    private void Awake()
    {
        if (!PlayerPrefs.HasKey("LEVEL"))
        {
            PlayerPrefs.SetInt("LEVEL", 1);
        }

        savedLevel = PlayerPrefs.GetInt("LEVEL");
   
        if (savedLevel != 1)
        {
            SceneManager.LoadScene(savedLevel - 1);
        }
    }


    private void Start()
    {
        level = PlayerPrefs.GetInt("LEVEL");
        print("level====" + level);
        menuInsertCount = 0;
        print("menuInsertCount====" + menuInsertCount);
        eliminatedTarget = new GameObject("eliminate");
        // Shows the stored Day plus one, so a stored 0 shows as day 1.
        Day.text = "第 " + (PlayerPrefs.GetInt("Day") + 1).ToString() + "天";
    }

    /// <summary>
    /// Update runs every frame. While Succes or Failed holds, it starts a new ShowMenu every frame.
    /// The menuInsertCount check keeps showInsert down to one call.
    /// </summary>
    private void Update()
    {
        RemainingLosers.text = LosersCount.ToString();

        // Starts the switch to green only when no picked loser is still pending. Several
        // coroutines may start on consecutive frames, but the first one to resume clears RedLight,
        // so the rest do nothing.
        if (RedLight && !GreenLight && LosersCount == 0)
        {
            StartCoroutine(ChangeLightToRed());
        }

        Racers = GameObject.FindGameObjectsWithTag("Racer");

        // Success needs both conditions: CharactersParent has no children left, and no object
        // tagged "Racer" exists.
        if (CharactersParent.childCount == 0 && Racers.Length == 0)
        {
            Succes = true;
        }
        
        if (Succes || Failed)
        {
            RemainingWindow.SetActive(false);
            StartCoroutine(ShowMenu());
        }
    }

    /// <summary>
    /// Waits 1.5 s, then shows one menu. Success stores level + 1 as the new LEVEL, using the value
    /// read in Start.
    /// </summary>
    IEnumerator ShowMenu()
    {
        yield return new WaitForSeconds(1.5f);
        if (Failed)
        {
            FailedMenu.SetActive(true);
            if (menuInsertCount == 0)
            {
                ADManager._instance.showInsert();
                menuInsertCount += 1;
            }
        }
        else
        {
            SuccesMenu.SetActive(true);
            PlayerPrefs.SetInt("LEVEL", level + 1);
            if (menuInsertCount == 0)
            {
                ADManager._instance.showInsert();
                menuInsertCount += 1;
            }
        }
    }

    /// <summary>
    /// Entry point for the start button. It must run before the doll turns, because it enables the
    /// doll's animator and starts the first green timer.
    /// </summary>
    public void TapToStart()
    {
        DollHead.GetComponent<Animator>().enabled = true;
        DollSoundAS.Play();
        GameStart = true;
        StartCoroutine(ChangeLightToGreen());
    }

    IEnumerator ChangeLightToGreen()
    {
        randomDelay = Random.Range(2.5f, 4f);
        // Matches the doll sound's speed to the wait. A 2.5 s delay gives pitch 1.68; a 4 s delay
        // gives 1.05.
        DollSoundAS.pitch = 4.2f / randomDelay;
        yield return new WaitForSeconds(randomDelay);
        // The coroutine does nothing after the wait unless GreenLight is still set. The game turns
        // red only from a green phase.
        if (GreenLight)
        {
            DollHead.GetComponent<Animator>().SetBool("Forward", true);
            DollHead.GetComponent<Animator>().SetBool("Backward", false);
            if (CharactersParent.childCount > 0)
            {
                // The int Random.Range excludes its upper bound. More than 10 characters gives 2–4
                // losers; otherwise it gives 2–3. It is capped at the characters left.
                if (CharactersParent.childCount > 10)
                {
                    RandomCount = Random.Range(2, 5);
                }
                
                else if (CharactersParent.childCount <= 10)
                {
                    RandomCount = Random.Range(2, 4);
                }
                RandomCount = Mathf.Min(RandomCount, CharactersParent.childCount);
                
                LosersTotal.text = RandomCount.ToString();
                RemainingWindow.SetActive(true);
                Day.gameObject.SetActive(false);

                for (int i = 0; i < RandomCount; i++)
                {
                    LosersCount += 1;
                    // Each pick is moved out of CharactersParent, so childCount drops by one per
                    // pass and no character is picked twice. With 3 left and RandomCount 3, x is
                    // drawn from 3, then 2, then 1 children.
                    int x = Random.Range(0, CharactersParent.childCount);
                    print("======CharactersParent.childCount=====" + CharactersParent.childCount);

                    CharactersParent.GetChild(x).gameObject.GetComponent<CharactesrController>().Loser = true;
                    CharactersParent.GetChild(x).gameObject.GetComponent<CharactesrController>().outline.enabled = true;
                    CharactersParent.GetChild(x).gameObject.transform.SetParent(eliminatedTarget.transform);
                }
            }
   
            FinishLine.material.color = Color.red;
            RedLight = true;
            GreenLight = false;
        }
    }

    /// <summary>
    /// The zero-second wait pushes the check to a later frame. Both the state check and the
    /// childCount check run after it.
    /// </summary>
    IEnumerator ChangeLightToRed()
    {
        yield return new WaitForSeconds(0);

        if (RedLight && CharactersParent.childCount > 0)
        {
            DollHead.GetComponent<Animator>().SetBool("Forward", false);
            DollHead.GetComponent<Animator>().SetBool("Backward", true);
            Day.gameObject.SetActive(true);
            RemainingWindow.SetActive(false);
            // Turns the finish line green and starts the next random green timer. The flags are
            // set afterwards; the new coroutine only reads them after its wait.
            FinishLine.material.color = Color.green;
            DollSoundAS.Play();
            StartCoroutine(ChangeLightToGreen());
            GreenLight = true;
            RedLight = false;
        }
    }
}
