/*
 * Shows one challenge-clear tag. PlayAnimation looks up the challenge and shows the seal stamp
 * whose ID matches, with the challenge's image. It also fills in the team's AP text, toggles the
 * item and rival marks, and starts the child tweens and particle systems. SetUp must run first,
 * because it collects those tweens and particles; before it the arrays are empty and nothing
 * plays. The tag counts as busy for three seconds of UpdateDelta time after a start, or while any
 * collected tween is still moving.
 */
using UnityEngine;
using UnityEngine.UI;
using match.data;

namespace match
{
    namespace panel
    {
        internal class MatchPanelChallengeClearAnimationTagComponenet : MonoBehaviour
        {
            /// <summary>
            /// Seconds after PlayAnimation during which the tag reports itself busy, counted by
            /// UpdateDelta.
            /// </summary>
            private const float TIME_ANIM = 3f;
            private const float DELAY_TIME = 0.15f;

            public GameObject TagRival;
            public Text TextAp;
            public Text TextApItem;
            public GameObject Item;
            [SerializeField]
            public SealStampComponent[] SealSpamps = new SealStampComponent[0];

            [System.Serializable]
            public class SealStampComponent
            {
                public int SealId;
                public GameObject Stamp;
                public Image[] Images = new Image[0];
                public SpriteRenderer[] SpriteRenderers = new SpriteRenderer[0];
            }

            private ParticleSystem[] _ParticleSystems = new ParticleSystem[0];
            private TweenManager[] _TweenManagers = new TweenManager[0];

            private bool _IsAnimation = false;
            private float _Timer = 0;

            public void SetUp()
            {
                // Only children present at this call are collected, so tweens or particles added
                // later never play.
                _TweenManagers = GetComponentsInChildren<TweenManager>();
                _ParticleSystems = GetComponentsInChildren<ParticleSystem>();
            }

            public void PlayAnimation(PlayerID playerId, match.defines.Side side, int challengeId)
            {
                _IsAnimation = true;
                _Timer = 0;

                MatchData data = MatchCommon.Common.Data;

                // The challenge is looked up here and again by SetSprite, using its returned ID.
                MatchChallengeData challenge = data.GetChallengeData(new ChallengeID() { ID = challengeId});
                this.SetSprite(challenge.ID);

                // Team data is indexed by the side value, so the AP shown comes from the given
                // side's team challenge data rather than from the looked-up challenge.
                MatchTeamData teamData = data.TeamsData[(int)side];
                // Exactly one of the two texts gets the "+AP" string: the item text when the
                // team's challenge is an item, otherwise the plain AP text. The other text is
                // emptied.
                TextAp.text = teamData.ChallengeData.IsItem()?string.Empty:"+" + teamData.ChallengeData.GetAp();
                TextApItem.text = teamData.ChallengeData.IsItem()?"+" + teamData.ChallengeData.GetAp():string.Empty;

                Item.SetActive(teamData.ChallengeData.IsItem());
                // The rival mark shows when the given side is not our team side.
                TagRival.SetActive(data.OurTeamSide != side);

                this.PlayEffect();
            }

            private void SetSprite(ChallengeID challengeId)
            {
                MatchData data = MatchCommon.Common.Data;
                MatchChallengeData challenge = data.GetChallengeData(challengeId);

                // Only stamps whose SealId matches stay active and all others are hidden, so
                // several stamps sharing that ID would all show.
                foreach (SealStampComponent tmp in this.SealSpamps)
                {
                    if (tmp.SealId == challenge.SealID)
                    {
                        tmp.Stamp.SetActive(true);
                        foreach (Image tmpImage in tmp.Images)
                        {
                            tmpImage.sprite = challenge.Image1;
                        }
                        foreach (SpriteRenderer tmpImage in tmp.SpriteRenderers)
                        {
                            tmpImage.sprite = challenge.Image1;
                        }
                    }
                    else
                    {
                        tmp.Stamp.SetActive(false);
                    }
                }
            }

            private void PlayEffect()
            {
                if (_TweenManagers.Length > 0)
                {
					foreach (TweenManager item in _TweenManagers)
					{
						// Tweens under inactive objects, such as the hidden item or hidden stamps,
						// are skipped.
						if (item.transform.gameObject.activeInHierarchy)
						{
							item.Run(true);
						}
					}
                }

                if (_ParticleSystems.Length > 0)
                {
                    foreach (ParticleSystem item in _ParticleSystems)
                    {
                        item.Play();
                    }
                }
            }

            public bool IsAnimation()
            {
                // The timer flag is checked first. After the three seconds end, any tween that is
                // still moving keeps the tag busy.
                if (_IsAnimation == true)
                {
                    return _IsAnimation;
                }

                if (_TweenManagers.Length > 0)
                {
                    foreach (TweenManager item in _TweenManagers)
                    {
                        if (item.bMoving)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            public void UpdateDelta(float deltaTime)
            {
                if (_IsAnimation)
                {
                    _Timer += deltaTime;
                    // The test is strictly greater than. With frames of 0.25 seconds, twelve
                    // frames reach exactly 3 and stay busy, and the thirteenth frame, at 3.25,
                    // clears it.
                    if (TIME_ANIM < _Timer)
                    {
                        _Timer = 0f;
                        _IsAnimation = false;
                    }
                }
            }
        }
    }
} // namespace match
