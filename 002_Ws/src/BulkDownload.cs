/*
 * Holds static flags shared with the bulk download screen: a settable reserve flag, a request to
 * return to the previous scene that only holds in debug builds, and a mode that plays the movie
 * without downloading.
 */
using UnityEngine;

public static class BulkDownload
{
    private static bool _execReserved = false;

    public static bool IsExecReserved()
    {
        return _execReserved;
    }

    public static void SetExecReserved(bool exec)
    {
        _execReserved = exec;
    }

    public static void ClearExecReserved()
    {
        SetExecReserved(false);
    }

    private static bool _debugBackScene = false;
    public static bool DebugBackScene
    {
        get { return Debug.isDebugBuild && _debugBackScene; }
        // Assigning true outside a debug build stores false, so the getter reports false there.
        set { _debugBackScene = Debug.isDebugBuild && value; }
    }

    private static bool _movieOnlyMode = false;
    public static bool MovieOnlyMode
    {
        get { return _movieOnlyMode; }
        set { _movieOnlyMode = value; }
    }
}
