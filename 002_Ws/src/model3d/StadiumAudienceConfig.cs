/*
 * Serializable pair of an integer Volume and a string Kind for the stadium audience.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using model3d;
namespace model3d
{
    [Serializable]
    struct StadiumAudienceConfig
    {
        public int Volume;

        public string Kind;
    }
}
