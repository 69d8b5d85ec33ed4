/*
 * Holds two constant name strings and one static, settable version number.
 */
using UnityEngine;

public class S2MatchAIVersion
{
    public const string strDllName1 = "s2match_0001";
    public const string strDllName2 = "s2match_0002";

    /// <summary>
    /// Static, so one shared value; reads 0 until assigned.
    /// </summary>
    public static uint AIVersion { get; set; }
};
