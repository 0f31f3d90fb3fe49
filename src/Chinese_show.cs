/*
 * Shows its game object only when the language reported by LanguageManager fits the chosen
 * showType: chinese_show objects for Chinese, english_show objects for any other language. The
 * check runs at Start and on every enable.
 */
using UnityEngine;

public class Chinese_show : MonoBehaviour
{
    public enum showType
    {
        chinese_show,
        english_show
    };
    public showType chinaShow;

    void Start()
    {
        showorhide();
    }

    private void OnEnable()
    {
        showorhide();
    }
    /// <summary>
    /// An object hidden here gets no further OnEnable until something else activates it; the check
    /// then runs again.
    /// </summary>
    public void showorhide()
    {
        if (chinaShow == showType.chinese_show)
        {
            if (LanguageManager.getLanguageType() == (int)LanguageManager.languageType.chinese)
            {
                this.gameObject.SetActive(true);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
        if (chinaShow == showType.english_show)
        {
            if (LanguageManager.getLanguageType() == (int)LanguageManager.languageType.chinese)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                this.gameObject.SetActive(true);
            }
        }

    }


}
