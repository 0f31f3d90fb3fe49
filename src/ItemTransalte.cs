/*
 * At Start, puts in the translated text, font and sprite only when the device language and
 * LanguageManager's isChinese flag disagree; when they agree, the object keeps its authored
 * content.
 */
using UnityEngine;
using UnityEngine.UI;
public class ItemTransalte : MonoBehaviour
{
    public string transstr;

    public Sprite trancsprite;
    void Start()
    {
        if (LanguageManager.getLanguageType() != (int)LanguageManager.languageType.chinese && !LanguageManager._instance.isChinese)
        {
            return;
        }
        if (LanguageManager.getLanguageType() == (int)LanguageManager.languageType.chinese && LanguageManager._instance.isChinese)
        {
            return;
        }
        if (gameObject.GetComponent<Text>())
        {

            Text te = gameObject.GetComponent<Text>();

            // The font is replaced only when LanguageManager has one set and it differs; the text
            // is replaced either way.
            if (te.font != LanguageManager._instance.font && LanguageManager._instance.font)
            {
                te.font = LanguageManager._instance.font;

            }
            gameObject.GetComponent<Text>().text = transstr;
        }

        // Images change only when a translated sprite is assigned.
        if (gameObject.GetComponent<Image>() && trancsprite)
        {
            gameObject.GetComponent<Image>().sprite = trancsprite;


        }
        if (gameObject.GetComponent<RawImage>() && trancsprite)
        {
            gameObject.GetComponent<RawImage>().texture = trancsprite.texture;
        }
    }


}
