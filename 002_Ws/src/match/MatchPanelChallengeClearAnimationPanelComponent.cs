/*
 * Queues challenge-completed events from the match event manager and plays them on clear-animation
 * tags. One queue serves our team and one serves the rival. Start either destroys the object, when
 * the playback config disables challenges, or sets up every tag and subscribes to the event;
 * OnDestroy unsubscribes. Each UpdateDelta advances all tags. Once more than 0.15 seconds have
 * gathered while anything is queued, it starts the oldest entry of each queue. A team's entry goes
 * to its first tag unless that tag is busy, and then to its second.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using match.data;

namespace match
{
    namespace panel
    {
        internal class MatchPanelChallengeClearAnimationPanelComponent : MonoBehaviour
        {
            /// <summary>
            /// Pending completions in arrival order; index 0 is the next to play.
            /// </summary>
            private List<ChallengeCompleted> _QueueUser = new List<ChallengeCompleted>();
            private List<ChallengeCompleted> _QueueRival = new List<ChallengeCompleted>();

            private class ChallengeCompleted
            {
                public PlayerID playerId;
                public match.defines.Side side;
                public int challengeId;
            }

            public MatchPanelChallengeClearAnimationTagComponenet[] TagUser;
            public MatchPanelChallengeClearAnimationTagComponenet[] TagRival;

            /// <summary>
            /// Time gathered while either queue has entries. It is reset to 0 after each start, so
            /// each team starts at most one entry per 0.15 seconds.
            /// </summary>
            private float _Timer = 0;

            #region MonoBehaviour
            void OnDestroy()
            {
                MatchEventMan matchEventMan = MatchEventMan.GetInstance();
                if (matchEventMan != null)
                {
                    matchEventMan.OnChallengeCompleted -= OnChallengeCompleted;
                }
            }
            #endregion MonoBehaviour

            /// <summary>
            /// セットアップ
            /// </summary>
            void Start()
            {
                MatchPlaybackConfig playbackConfig = MatchCommon.Common.MatchConfig.PlaybackConfig;
                bool active = playbackConfig.GetBool(true, "match/panel/Challenge/enable");
                if (!active)
                {
                    // The event is never subscribed on this path.
                    MonoBehaviour.Destroy(gameObject);
                }
                else
                {

                    if(TagUser.Length > 0)
                    {
						foreach (MatchPanelChallengeClearAnimationTagComponenet item in TagUser)
						{
							item.SetUp();
						}
                    }

                    if(TagRival.Length > 0)
                    {
						foreach (MatchPanelChallengeClearAnimationTagComponenet item in TagRival)
						{
							item.SetUp();
						}
                    }

                    MatchEventMan matchEventMan = MatchEventMan.GetInstance();
                    // Paired with the unsubscribe in OnDestroy, which runs when this object is
                    // destroyed.
                    matchEventMan.OnChallengeCompleted += OnChallengeCompleted;
                }
            }

            private void OnChallengeCompleted(PlayerID playerId, match.defines.Side side, int challengeId)
            {
	    		// Entries are sorted by the player's own side against our team side, while the
	    		// side argument is only stored and passed on.
	    		if (playerId.Side == MatchCommon.Common.Data.OurTeamSide)
	    		{
	    			_QueueUser.Add(new ChallengeCompleted()
	    				{
	    					playerId = playerId,
	    					side = side,
	    					challengeId = challengeId
	    				});
	    		}
	    		else
	    		{
	    			_QueueRival.Add(new ChallengeCompleted()
	    				{
	    					playerId = playerId,
	    					side = side,
	    					challengeId = challengeId
	    				});
	    		}
            }

            public void OnBeforeDisable()
            {
            }

            public void UpdateDelta(float deltaTime)
            {
                foreach(var item in TagUser)
                {
                    item.UpdateDelta(deltaTime);
                }
                foreach(var item in TagRival)
                {
                    item.UpdateDelta(deltaTime);
                }

                // Example: with the timer at 0 and frames of 0.1 seconds, a new entry starts on
                // the second frame, when the total of 0.2 first exceeds 0.15.
                if( _QueueUser.Count > 0 || _QueueRival.Count > 0)
                {
                    _Timer += deltaTime;
                    if ( _Timer > 0.15f)
                    {
                        if (_QueueUser.Count > 0)
                        {
                            this.PlayAnimation(_QueueUser[0].playerId, _QueueUser[0].side, _QueueUser[0].challengeId);
                            // Removing index 0 shifts the rest down and keeps first-in, first-out
                            // order.
                            _QueueUser.RemoveAt(0);
                        }
                        if (_QueueRival.Count > 0)
                        {
                            this.PlayAnimation(_QueueRival[0].playerId, _QueueRival[0].side, _QueueRival[0].challengeId);
                            _QueueRival.RemoveAt(0);
                        }
                        _Timer = 0;
                    }
                }
            }

            private void PlayAnimation(PlayerID playerId, match.defines.Side side, int challengeId)
            {
                // The team's tags are chosen by the same side test that OnChallengeCompleted uses
                // for queueing, and only the first two tags of each array are used.
                if (playerId.Side == MatchCommon.Common.Data.OurTeamSide)
                {
                    // If both tags are busy, the second tag is started again with the new entry.
                    if (TagUser[0].IsAnimation())
                    {
                        TagUser[1].PlayAnimation(playerId, side, challengeId);
                    }
                    else
                    {
                        TagUser[0].PlayAnimation(playerId, side, challengeId);
                    }
                }
                else
                {
                    if (TagRival[0].IsAnimation())
                    {
                        TagRival[1].PlayAnimation(playerId, side, challengeId);
                    }
                    else
                    {
                        TagRival[0].PlayAnimation(playerId, side, challengeId);
                    }
                }
            }
        }
    }
} // namespace match
