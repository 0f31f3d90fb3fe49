/*
 * Checks three tools: menus switching language with LANG, the text collector that writes
 * languageconfig.txt, and AndroidMainfestScript, which rewrites Android manifest and project
 * settings files. Each test builds its own files or environment before acting. The tests then
 * compare the results line for line, so any change in format shows up as a failure.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Language switch, text collection and the manifest tool.</summary>
public class ToolTests : Play
{
    [Theory]
    [InlineData("zh_CN.UTF-8", "Title", "Title EN", "失败", "再试一次")]
    [InlineData("en_US.UTF-8", "Title EN", "Title", "Failed", "Try again")]
    public void MenusFollowTheDeviceLanguage(string lang, string shown, string hidden, string title, string button)
    {
        // LANG is read at launch, so it must be set before Launch().
        Environment.SetEnvironmentVariable("LANG", lang);
        Launch();
        Miss();
        Command("wait 1.6");
        // Exactly one of the two title objects is visible; the other is expected to be hidden.
        Assert.Equal(title, GameObject.Find(shown).GetComponent<Text>().text);
        Assert.False(Shows(hidden));
        Text label = GameObject.Find("Button").GetComponent<Text>();
        Assert.Equal(button, label.text);
        // Only the English case uses LanguageManager._instance.font, so the font check flips with
        // the language.
        Assert.Equal(lang.StartsWith("en"), label.font == LanguageManager._instance.font);
    }

    [Fact]
    public void TextsAreCollectedOnceWithoutNumbers()
    {
        // Without drive letters, "E:/languageconfig.txt" is a relative path, so a directory named
        // E: has to exist first.
        Directory.CreateDirectory(Path.Combine(Folder(), "E:"));
        File.WriteAllText("E:/languageconfig.txt", "old\n");
        // FileManager.addht is static and shared, so it is cleared to stop earlier runs from
        // affecting this one.
        FileManager.addht.Clear();
        Launch(collectText: true);
        string[] lines = File.ReadAllLines("E:/languageconfig.txt");
        Assert.DoesNotContain("old", lines);
        Assert.Single(lines, "{\"1.0\",\"\",\"成功\"},");
        Assert.Single(lines, "{\"1.0\",\"\",\"Failed\"},");
        // Pure numbers such as "0" must not be collected.
        Assert.DoesNotContain("{\"1.0\",\"\",\"0\"},", lines);
        // Reloading the scene and stepping twice must leave the file unchanged, so texts are never
        // appended twice.
        SceneManager.LoadScene(0);
        Engine.Step();
        Engine.Step();
        Assert.Equal(lines, File.ReadAllLines("E:/languageconfig.txt"));
    }

    [Fact]
    public void ManifestToolRewritesTheManifestAndProjectSettings()
    {
        Folder();
        string manifest = Path.Combine("Assets", "Plugins", "Android", "AndroidManifest.xml");
        string settings = Path.Combine("ProjectSettings", "ProjectSettings.asset");
        Directory.CreateDirectory(Path.GetDirectoryName(manifest));
        Directory.CreateDirectory("ProjectSettings");
        File.WriteAllLines(manifest, new[]
        {
            "<meta-data android:name=\"Package_Name\" android:value=\"old.name\"/>",
            "<meta-data android:name=\"UMENG_APPKEY\" android:value=\"oldkey\"/>",
            "<activity android:screenOrientation=\"landscape\">",
        });
        File.WriteAllLines(settings, new[]
        {
            "  companyName: OldCompany",
            "  productName: OldProduct",
            "  applicationIdentifier:",
            "    Android: old.name",
            "  bundleVersion: 2.3",
            "  AndroidBundleVersionCode: 7",
            "  scriptingBackend:",
            "    Android: 1",
        });
        Command("manifest");
        Assert.Equal(new[]
        {
            "<meta-data android:name=\"Package_Name\" android:value=\"com.misatra.fyss\"/>",
            "<meta-data android:name=\"UMENG_APPKEY\" android:value=\"aaaaaaaaaaa\"/>",
            "<activity android:screenOrientation=\"portrait\">",
        }, File.ReadAllLines(manifest));
        // The version resets to 1.0 and code 1, while the scriptingBackend lines must stay
        // untouched.
        Assert.Equal(new[]
        {
            "  companyName: aaaaaaaaaaa",
            "  productName: aaaaaaaaaaa",
            "  applicationIdentifier:",
            "    Android: com.misatra.fyss",
            "  bundleVersion: 1.0",
            "  AndroidBundleVersionCode: 1",
            "  scriptingBackend:",
            "    Android: 1",
        }, File.ReadAllLines(settings));
    }

    [Fact]
    public void TheManifestToolLeavesMissingFilesAlone()
    {
        string folder = Folder();
        // With neither file present, both calls must create nothing in the empty folder.
        AndroidMainfestScript tool = new AndroidMainfestScript();
        tool.init_pkg_value("a.b", "key");
        tool.init_pkg_value1("product", "company", "a.b");
        Assert.Empty(Directory.GetFileSystemEntries(folder));
    }
}
