/*
 * An argument object that carries a reference to the MatchPlaybackManager.
 */
using UnityEngine;

namespace match.playback.aiparser
{
    class AIMessageArgs
    {
        public MatchPlaybackManager Man;
    }
}
