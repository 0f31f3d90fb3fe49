/*
 * Collects UI Text strings into a translation list. addRootText deletes the output file. partText
 * walks the Text components under an object and adds each new non-numeric string to the static
 * addht. WriteFile appends each string as a formatted line, but only when a LanguageManager
 * instance exists and its printTextArrr is set.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class FileManager : MonoBehaviour
{
    /// <summary>
    /// A static set that persists across calls, so a string already seen is written only once per
    /// run.
    /// </summary>
    public static Dictionary<string, string> addht = new Dictionary<string, string>();
    public static void addRootText(GameObject gopart)
    {
        string Path = "E:/languageconfig.txt";
        if (File.Exists(Path))
        {
            File.Delete(Path);
        }

    }

    public static void partText(GameObject gopart)
    {
        // Passing true includes inactive children, and the root itself is included too.
        Transform[] ts = gopart.transform.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < ts.Length; i++)
        {
            Text te = ts[i].GetComponent<Text>();
            if (te)
            {
                string valueString = te.text;
                // Example: "12.5", "-3", "." and the empty string all match IsNumeric and are
                // skipped; "Play" is written.
                if (!addht.ContainsKey(valueString) && IsNumeric(valueString) == false)
                {
                    addht.Add(valueString, "");
                    // Each line is written as an initialiser entry with the version "1.0", an
                    // empty translation slot and the source text, escaped as a string literal.
                    string str = "{\"1.0\",\"\",\"" + valueString.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n") + "\"},";
                    WriteFile("E:/languageconfig.txt", str);

                }
            }
        }
    }

    //写文本
    public static void WriteFile(string Path, string Strings)
    {
        if (!LanguageManager._instance || !LanguageManager._instance.printTextArrr)
        {
            return;
        }
        // The file is created first if it does not exist; each call then appends one UTF-8 line.
        if (!File.Exists(Path))
        {
            FileStream fs = File.Create(Path);
            fs.Close();
            fs.Dispose();
        }
        StreamWriter sw = new StreamWriter(Path, true, System.Text.Encoding.UTF8);
        sw.WriteLine(Strings);
        sw.Close();
        sw.Dispose();
    }

    /// <summary> 
    ///  判断一个字符串是否为合法数字(指示是否允许小数点前有符号) 
    /// </summary> 
    /// <param name="value">字符串</param> 
    /// <returns></returns> 
    public static bool IsNumeric(string value)
    {
        return System.Text.RegularExpressions.Regex.IsMatch(value, @"^[+-]?\d*[.]?\d*$");

    }

}
