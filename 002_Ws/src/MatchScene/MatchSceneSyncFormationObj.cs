/*
 * Plays the formation sync scene for one side. SetUp prepares the team part and then the player
 * part. While the scene plays, _IsPlaying stays true until the player animation finishes, so
 * callers can poll IsPlaying.
 */
using System.Collections;
using UnityEngine;

namespace MatchScene
{
    /// <summary>
    /// フォーメーション同期シーンオブジェクト
    /// </summary>
    public class MatchSceneSyncFormationObj : MatchSceneObj
    {
        #region フィールド

        [SerializeField]
        private MatchSceneSyncFormationTeamObj _Team;

        [SerializeField]
        private MatchSceneSyncFormationPlayerObj _Player;

        private bool _IsPlaying;
        #endregion

        #region メソッド
        public IEnumerator SetUp(CSDEF.TEAM.SIDE side)
        {
            yield return _Team.SetUp(side);
            yield return _Player.SetUp(side);
        }

        public override void Play()
        {
            // Set before base.Play, so a poll right after Play already reads true.
            _IsPlaying = true;
            base.Play();
        }

        protected override IEnumerator PlayScene()
        {
            //再生時間
            yield return base.PlayScene();

            yield return _Player.PlayPlayer();

            _IsPlaying = false;
        }

        public bool IsPlaying()
        {
            return _IsPlaying;
        }
        #endregion
    }
}
