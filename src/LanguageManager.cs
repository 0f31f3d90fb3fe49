using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The scene's language settings: isChinese is the language its texts are written in, font the
/// replacement font. With printTextArrr set, Start collects the scene's texts through FileManager.
/// </summary>
public class LanguageManager : MonoBehaviour
{
    public enum languageType
    {
        chinese,
        english
    }
    public static LanguageManager _instance;

    [Tooltip("场景文字是否为中文")]
    public bool isChinese = true;
    [Tooltip("勾选后收集场景文字到文件")]
    public bool printTextArrr;
    public Font font;

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        if (printTextArrr)
        {
            // The file is cleared only once per run, before anything is collected.
            if (FileManager.addht.Count == 0)
            {
                FileManager.addRootText(gameObject);
            }
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                FileManager.partText(root);
            }
        }
    }

    /// <summary>
    /// Chinese for any Chinese device language, else English.
    /// </summary>
    public static int getLanguageType()
    {
        SystemLanguage sl = Application.systemLanguage;
        if (sl == SystemLanguage.Chinese || sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.ChineseTraditional)
        {
            return (int)languageType.chinese;
        }
        return (int)languageType.english;
    }
}
