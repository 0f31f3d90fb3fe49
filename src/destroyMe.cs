using UnityEngine;

public class destroyMe : MonoBehaviour
{
    public float deathtimer = 10f;
    private float timer;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Counts scaled time, so a timeScale of 0 holds the object alive.
        timer += Time.deltaTime;
        if (timer >= deathtimer)
        {
            Destroy(this.gameObject);
        }
    }
}
