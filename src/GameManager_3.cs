/*
 * Runs the third scene, where PickLosers picks characters over time. TapToStart starts the picking
 * coroutine. Update declares success once PickLosers has no children left, nothing has failed, and
 * no loser is pending. ShowMenu then shows the result after 1.5 s, using the same shared ad
 * counter as the other managers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager_3 : MonoBehaviour
{
    public bool GameStart;

    public PickLosers pickLosers;
    

    public AudioSource AS;

    public int LosersCount;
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
        GameManager.menuInsertCount = 0;
        Day.text = "第 " + (PlayerPrefs.GetInt("Day") + 1).ToString() + "天";
    }

    // Update is called once per frame
    void Update()
    {
        // Children leave PickLosers when Character_Gameplay_3 moves marked characters under this
        // manager. LosersCount must also be zero, so picked losers still waiting to be handled
        // block success.
        if (pickLosers.gameObject.transform.childCount == 0 && !Failed && LosersCount == 0)
        {
            Succes = true;
        }

        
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
            // On success, this manager writes LEVEL as 1, where the other two managers write level
            // + 1.
            PlayerPrefs.SetInt("LEVEL", 1);
            SuccesMenu.SetActive(true);
            if (GameManager.menuInsertCount == 0)
            {
                ADManager._instance.showInsert();
                GameManager.menuInsertCount += 1;
            }
        }
    }
    /// <summary>
    /// Sets GameStart first, so Character_Gameplay_3.Update will react to the flags PickOne is
    /// about to set.
    /// </summary>
    public void TapToStart()
    {
        GameStart = true;
        StartCoroutine(pickLosers.PickOne());
    }
}
