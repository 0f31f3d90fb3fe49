/*
 * Picks one of a bridge step's two glass children as correct, then briefly shows that choice. Once
 * GameStart is set, the correct glass turns green for a second and then gets a semi-transparent
 * color. RacerController compares landings against rightGlass and moves WrongGlass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomGlass : MonoBehaviour
{
    public GameObject rightGlass;
    public GameObject WrongGlass;

    bool ShowIt = true;
    GameManager_2 gameManager;
    void Start()
    {
        // A coin flip: Random.Range(0, 2) returns 0 or 1. Each outcome assigns the two children
        // the other way round.
        if (Random.Range(0, 2) == 0)
        {
            rightGlass = transform.GetChild(0).gameObject;
            WrongGlass = transform.GetChild(1).gameObject;
        }
           
      
        else
        {
            rightGlass = transform.GetChild(1).gameObject;
            WrongGlass = transform.GetChild(0).gameObject;
        }

        gameManager = FindObjectOfType<GameManager_2>();
    }

    private void Update()
    {
        // ShowIt stays true until the first TurnToTransparent finishes. Until then, a new
        // coroutine starts every frame.
        if (gameManager.GameStart && ShowIt)
        {
            rightGlass.GetComponent<Renderer>().material.color = Color.green;
            StartCoroutine(TurnToTransparent());
        }
    }

    IEnumerator TurnToTransparent()
    {
        yield return new WaitForSeconds(1);
        rightGlass.GetComponent<Renderer>().material.color = Color.white;
        // Copies child 0's _Color, sets alpha to 120 out of 255, and applies it to the correct
        // glass.
        Color32 color = transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().material.GetColor("_Color");
        color.a = 120;
        rightGlass.GetComponent<Renderer>().material.SetColor("_Color",color);
        ShowIt = false;
    }
}
