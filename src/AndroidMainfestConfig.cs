/*
 * Static default values that AndroidMainfestScript copies into its fields: the orientation flag,
 * names, package id and app keys, with separate Chinese-market values.
 */
using UnityEngine;

public class AndroidMainfestConfig
{

    public static bool islandscape = false;

    public static string companeName = "aaaaaaaaaaa";

    public static string productName = "aaaaaaaaaaa";

    public static string packageName = "com.misatra.fyss";

    public static string umentKey = "aaaaaaaaaaa";
    public static string chinese_productName = "aaaaaaaaaaa";

    public static string chinese_packageName = "aaaaaaaaaaa";

    public static string chinese_umentKey = "aaaaaaaaaaa";
}
