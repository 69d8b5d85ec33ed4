/*
 * Declares a minimal player contract whose implementers supply enable, per-update and render hooks
 * that take no arguments and return nothing.
 */
using ArrayList = System.Collections.ArrayList;
using Dictionary = System.Collections.Generic.Dictionary<string, object>;
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections;


namespace RenderHeads.Media.AVProVideo
{
    public interface IMediaPlayer
    {
        void OnEnable();
        void Update();
        void Render();
    }
}
