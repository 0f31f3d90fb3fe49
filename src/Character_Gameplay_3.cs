/*
 * Runs one character in the third gameplay scene. At start it shows a random body and gives the
 * character its own animation speed and facing. Outside code sets Loser or Winner. Once
 * GameManager_3 has started, either flag moves the character under the manager and sets the
 * matching animator bool.
 */
using HighlightPlus;
using System.Collections.Generic;
using UnityEngine;

public class Character_Gameplay_3 : MonoBehaviour
{
    /// <summary>
    /// Only one of these bodies stays active. The int Random.Range excludes its upper bound, so
    /// every index from 0 to Count - 1 can be picked.
    /// </summary>
    public List<GameObject> RacerBodeys;
    public Animator animator;
    public HighlightEffect outLine;
    public HighlightEffect outLine_2;
    bool ApplyFunc = true;
    public bool Loser;
    public bool Winner;
    public bool Dead;
    public ParticleSystem hitEffect;
    GameManager_3 gameManager;
    void Start()
    {
        gameManager = FindObjectOfType<GameManager_3>();
        for (int i = 0; i < RacerBodeys.Count; i++)
        {
            RacerBodeys[i].gameObject.SetActive(false);
        }
        int r = Random.Range(0, RacerBodeys.Count);
        RacerBodeys[r].gameObject.SetActive(true);

        animator.speed = Random.Range(0.9f, 1.1f);
        transform.rotation = Quaternion.Euler(0, Random.Range(-180f, 180f), 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (gameManager.GameStart)
        {
            if (Loser && ApplyFunc)
            {
                // Moving the character under the manager takes it out of PickLosers' children.
                // That is how PickLosers' childCount goes down, and how GameManager_3 can later
                // find it empty.
                transform.SetParent(gameManager.transform);
                animator.SetBool("Cry", true);
            }

            if (Winner)
            {
                transform.SetParent(gameManager.transform);
                animator.SetBool("Vectory", true);
            }
        }
    }
}
