/*
 * Defines a disposable stage with Init and Quit, a settable back-key flag, and a Start method that
 * returns an object enumerator from a MatchStageDeltaTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using match.replay;
namespace match.stage
{
    interface IStage : IDisposable
    {
        void Init();

        IEnumerator<object> Start(MatchStageDeltaTime time);

        void Quit();

        bool EnableBackKey { get; set; }
    }
}
