/*
 * Lives on the object that parents the third scene's characters. It picks them at random as losers
 * and sometimes as winners. PickOne runs for as long as children remain. Each pick may start a
 * delayed PickWinner. Marked characters leave this object once Character_Gameplay_3 moves them
 * under GameManager_3, which ends the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickLosers : MonoBehaviour
{

    int WinnersCount;
    int CountIndex;
    GameManager_3 gameManager;

    // Start is called before the first frame update
    void Start()
    {
        // The int Random.Range gives 4, 5 or 6.
        WinnersCount = Random.Range(4, 7);
        gameManager = FindObjectOfType<GameManager_3>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public IEnumerator PickOne()
    {
        // The first pick comes after 4–6 s, and later picks every 7–11 s while anyone is left
        // to pick.
        yield return new WaitForSeconds(Random.Range(4f, 6f));
        while (transform.childCount > 0)
        {
            int r = Random.Range(0, transform.childCount);
            print("====transform.childCount====" + transform.childCount);
            // The picked character is still a child at this point. It moves away on its next
            // Update, well before the 7–11 s wait ends, so it is not drawn again.
            transform.GetChild(r).gameObject.GetComponent<Character_Gameplay_3>().Loser = true;
            transform.GetChild(r).gameObject.GetComponent<Character_Gameplay_3>().outLine.enabled = true;
            gameManager.LosersCount++;
            // About half of the loser picks also schedule a winner pick.
            if (Random.Range(0, 2) == 0)
                StartCoroutine(PickWinner());

            yield return new WaitForSeconds(Random.Range(7f, 11f));
        }
    }

    public IEnumerator PickWinner()
    {
        yield return new WaitForSeconds(Random.Range(14f, 20f));
        // CountIndex starts at 0 and the test is <=, so WinnersCount 4 lets five winner picks
        // through: indexes 0 to 4.
        if (CountIndex <= WinnersCount && transform.childCount > 0)
        {
            int r = Random.Range(0, transform.childCount);
            transform.GetChild(r).gameObject.GetComponent<Character_Gameplay_3>().Winner = true;
            transform.GetChild(r).gameObject.GetComponent<Character_Gameplay_3>().outLine_2.enabled = true;
            CountIndex++;
        }
    }
}
