/*
 * Rewrites the project's Android manifest and ProjectSettings.asset as plain text lines. A lazily
 * created singleton copies its settings from AndroidMainfestConfig. init_pkg_value edits the
 * manifest through ReplaceValue, and replace puts new text between two delimiters. init_pkg_value1
 * edits project settings through ReplaceValue1, which splits each matching line on ": ". Each file
 * is read in full, changed line by line and written back, and a missing file is left untouched.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;


public class AndroidMainfestScript
{
    /// <summary>
    /// Copied once, when the singleton is built; later changes to AndroidMainfestConfig do not
    /// reach an existing instance.
    /// </summary>
    public bool islandscape = AndroidMainfestConfig.islandscape;

    public string companeName = AndroidMainfestConfig.companeName;

    public string productName = AndroidMainfestConfig.productName;

    public string packageName = AndroidMainfestConfig.packageName;

    public string umentKey = AndroidMainfestConfig.umentKey;
    public string chinese_productName = AndroidMainfestConfig.chinese_productName;

    public string chinese_packageName = AndroidMainfestConfig.chinese_packageName;

    public string chinese_umentKey = AndroidMainfestConfig.chinese_umentKey;
    private static AndroidMainfestScript _instance;
    public static AndroidMainfestScript getInstance()
    {
        if (_instance == null)
        {
            _instance = new AndroidMainfestScript();
        }

        return _instance;
    }
    /// <summary>
    /// Both paths are resolved against the process's current directory.
    /// </summary>
    string manifestPath = Path.Combine(System.Environment.CurrentDirectory, "Assets", "Plugins", "Android", "AndroidManifest.xml");

    string settingsPath = Path.Combine(System.Environment.CurrentDirectory, "ProjectSettings", "ProjectSettings.asset");
    public void Start()
    {
    }
    /// <summary>
    ///  &lt;meta-data android:name="UMENG_APPKEY"
    ///     android:value = "YOUR_UMENG_APPKEY"/&gt;
    ///   &lt;string name = "Take a test">Take a test&lt;/string&gt;
    ///    
    /// </summary>
    /// <param name="packageName"></param>
    /// <param name="umentKey"></param>
    public void init_pkg_value(string packageName, string umentKey)
    {
        // Example: on a line holding Package_Name, the text after the first android:value=" and up
        // to the next quote becomes packageName.
        ReplaceValue(manifestPath, "Package_Name", "android:value=\"", "\"", packageName);

        ReplaceValue(manifestPath, "UMENG_APPKEY", "android:value=\"", "\"", umentKey);

        if (islandscape)
        {
            // Here the first quote after the key opens the value, so orientation="portrait"
            // becomes orientation="landscape".
            ReplaceValue(manifestPath, "android:screenOrientation", "\"", "\"", "landscape");
        }
        else
        {
            ReplaceValue(manifestPath, "android:screenOrientation", "\"", "\"", "portrait");
        }
    }

    public void init_pkg_value1(string gamename, string company, string packageName)
    {
        // Example: "  companyName: Old" splits on ": " into "  companyName" and "Old", and "Old"
        // is replaced with company.
        ReplaceValue1(settingsPath, "companyName", ": ", company);

        ReplaceValue1(settingsPath, "productName", ": ", gamename);
        // The four leading spaces make this match the Android entry under applicationIdentifier;
        // ReplaceValue1 leaves other Android entries alone.
        ReplaceValue1(settingsPath, "    Android:", ": ", packageName);

        // Resets the version to 1.0 and the version code to 1 every time this runs.
        ReplaceValue1(settingsPath, "bundleVersion", ": ", "1.0");

        ReplaceValue1(settingsPath, "AndroidBundleVersionCode", ": ", "1");
    }

    ///  &lt;meta-data android:name="UMENG_APPKEY"
    ///     android:value = "YOUR_UMENG_APPKEY"/&gt;  
    ///   &lt;string name = "Take a test">Take a test&lt;/string&gt;  
    public void ReplaceValue(string fpath, string bjStr, string bfStr, string afStr, string rpcontent)
    {
        MonoBehaviour.print(rpcontent);
        // Every line that contains bjStr is rewritten, not just the first.
        if (File.Exists(fpath))
        {
            string[] lines = File.ReadAllLines(fpath);
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Contains(bjStr))
                {
                    lines[i] = replace(lines[i], bjStr, bfStr, afStr, rpcontent);
                }
            }
            File.WriteAllLines(fpath, lines);
        }
    }



    public void ReplaceValue1(string fpath, string bjStr, string fgf, string rpcontent)
    {
        MonoBehaviour.print(rpcontent);
        // Holds the previous line, so an Android entry counts as the package id only when the line
        // just before it contains applicationIdentifier.
        string lastContainer = "";
        if (File.Exists(fpath))
        {
            string[] lines = File.ReadAllLines(fpath);
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Contains(bjStr))
                {
                    // fgf is used as a regex pattern. Only the second part is replaced, and
                    // String.Replace changes every occurrence of it in the line.
                    string[] sp = Regex.Split(lines[i], fgf, RegexOptions.IgnoreCase);

                    if (sp.Length > 1)
                    {
                        // An Android entry directly under applicationIdentifier is the package id;
                        // other Android entries are left alone, other matches use the same replace.
                        if (sp[0].Equals("    Android") && lastContainer.Contains("applicationIdentifier"))
                        {
                            lines[i] = lines[i].Replace(sp[1], rpcontent);
                        }
                        else if (!sp[0].Trim().Equals("Android"))
                        {
                            if (lines[i] != "")
                            {
                                lines[i] = lines[i].Replace(sp[1], rpcontent);
                            }
                        }
                    }

                }
                lastContainer = lines[i];
            }

            File.WriteAllLines(fpath, lines);
        }
    }



    public string replace(string totalStr, string bjStr, string bfStr, string afStr, string rpcontent)
    {
        // The line is cut at bjStr, then after the next bfStr, then at the next afStr. Callers
        // pass only lines that contain bjStr.
        int startindex = totalStr.IndexOf(bjStr);
        string totalStrBf = totalStr.Substring(0, startindex);
        string topackage = totalStr.Substring(startindex, totalStr.Length - startindex);

        int startbfindx = topackage.IndexOf(bfStr);
        string bfstr = topackage.Substring(0, startbfindx + bfStr.Length);
        string topackage1 = topackage.Substring(startbfindx + bfStr.Length, topackage.Length - (startbfindx + bfStr.Length));
        int startafindx = topackage1.IndexOf(afStr);
        string reststr = topackage1.Substring(startafindx, topackage1.Length - startafindx);
        // Only the text between the delimiters changes; everything before and after is kept.
        return totalStrBf + bfstr + rpcontent + reststr;
    }




}
