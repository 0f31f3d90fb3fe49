/*
 * Handles scene moves from the menu buttons. It can reload the current scene, or go on to
 * TargetScene by name. Going on adds one to LEVEL, bumps Day when Gameplay3 is set, and calls
 * showInsert or showVideo.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneManagment : MonoBehaviour
{

    public bool Gameplay3;
    public string TargetScene;
    int level;

    public void ReloadScene()
    {
        ADManager._instance.showInsert();
        // Reloads by build index, so it works in whatever scene is active.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void NextScene()
    {
        level = PlayerPrefs.GetInt("LEVEL");
        // This adds to LEVEL as stored at click time. After a manager's ShowMenu has stored level
        // + 1, a stored 3 becomes 4 there, then 5 here.
        PlayerPrefs.SetInt("LEVEL", level+1);
        ADManager._instance.showInsert();
        if (Gameplay3)
        {
            PlayerPrefs.SetInt("Day", PlayerPrefs.GetInt("Day") + 1);
        }
        SceneManager.LoadScene(TargetScene);
    }

    public void NextBtn()
    {
        level = PlayerPrefs.GetInt("LEVEL");
        // LEVEL is written before showVideo. The Day bump and the scene load happen only inside
        // the callback passed to it.
        PlayerPrefs.SetInt("LEVEL", level + 1);
        ADManager._instance.showVideo(() =>
        {
            if (Gameplay3)
            {
                PlayerPrefs.SetInt("Day", PlayerPrefs.GetInt("Day") + 1);
            }
            SceneManager.LoadScene(TargetScene);

        }, null);
    }
}
