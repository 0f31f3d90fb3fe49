/*
 * Holds the shared state for the glass-bridge scene. RacerController and SniperGameplay_2 read its
 * JumpingEdge, StepsParent, finalPos and GameStart. Those two classes also write its LosersCount,
 * Succes and Failed. The manager itself only sets GameStart, resets the shared ad counter, shows
 * the day, and opens the result menu once the game ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager_2 : MonoBehaviour
{ 
    public bool GameStart;

    public Transform JumpingEdge;

    /// <summary>
    /// RacerController raises this when a racer lands on the wrong glass. SniperGameplay_2 lowers
    /// it when that racer is shot. Racers waiting to jump hold until it is back to zero.
    /// </summary>
    public int LosersCount;
    public AudioSource AS;

    public Transform finalPos;
    public Transform StepsParent;

    public Camera cam;


    [Space]
    //UI
    public Text Day;
    public GameObject SuccesMenu;
    public GameObject FailedMenu;
   
    public bool Succes;
    public bool Failed;
    int level;

    private void Start()
    {
        level = PlayerPrefs.GetInt("LEVEL");
        print("level===" + level);
        // Resets the counter stored on GameManager, so this scene's menu can call showInsert once.
        GameManager.menuInsertCount = 0;
        Day.text = "第 " + (PlayerPrefs.GetInt("Day") + 1).ToString() + "天";
        print("menuInsertCount====" + GameManager.menuInsertCount);
    }


    private void Update()
    {

        // While the game is over, a new ShowMenu starts every frame. The menuInsertCount check
        // limits showInsert to one call.
        if (Succes || Failed)
        {
            StartCoroutine(ShowMenu());
        }
    }
        

    IEnumerator ShowMenu()
    {
        yield return new WaitForSeconds(1.5f);
        if (Failed)
        {
            FailedMenu.SetActive(true);
            if (GameManager.menuInsertCount == 0)
            {
                ADManager._instance.showInsert();
                GameManager.menuInsertCount += 1;
            }
        }
        else
        {
            // Success stores the level read in Start plus one.
            PlayerPrefs.SetInt("LEVEL", level + 1);
            SuccesMenu.SetActive(true);
            if (GameManager.menuInsertCount == 0)
            {
                ADManager._instance.showInsert();
                GameManager.menuInsertCount += 1;
            }
        }
    }


    public void TapToStart()
    {
        GameStart = true;
    }
}
