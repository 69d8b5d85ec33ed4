/*
 * Shows a player's cut-in image when a skill fires, mirroring the panel for players not on our
 * side. SetSkill picks the mirror state and applies it through updateMirror. It then looks up the
 * player's card image in the shared match data and shows or hides the image and the background
 * together.
 */
using UnityEngine;
using UnityEngine.UI;
using match.defines;
using match.data;

namespace match.effect {
    internal class MatchEffectSkillCutInComponent : MonoBehaviour {
        public Image Image; //选手カットイン画像 
        public Image BG; //选手カットインの背景画像

        public RectMask2D Mask;
        public RectTransform[] ExcludeTransforms;

        [SerializeField] private bool Mirror; //是否反向（左右） 
        private bool m_mirrored;

        public void SetSkill(SkillID skillId, PlayerID playerId) {
            if (Image == null) {
                setShow( false );
                return;
            }

            // Players on the side that TeamTarget.Our maps to are unmirrored; any other side is
            // mirrored.
            if (playerId.Side == TeamTargetEx.GetSide( TeamTarget.Our ))
                Mirror = false;
            else
                Mirror = true;

            // Mirroring is applied before the early returns below, so the transform is flipped
            // even when the image ends up hidden.
            updateMirror();

            var common = MatchCommon.Common;
            if (common == null) {
                setShow( false );
                return;
            }

            MatchPlayerData playerData = common.Data.GetPlayerData( playerId );

            if (playerData.CardData.CutinImage == null) {
                setShow( false );
                return;
            }
            Image.sprite = playerData.CardData.CutinImage;
            setShow( true );
        }

        private void setShow(bool show) {
            if (Image != null)
                Image.enabled = show;
            if (BG != null)
                BG.enabled = show;
        }

        private void updateMirror() {
            Vector3 scale;
            if (Mirror)
                scale = new Vector3( -1, 1, 1 );
            else
                scale = new Vector3( 1, 1, 1 );

            // Position x flips only when the requested state differs from the applied one; e.g. x
            // 200 becomes -200 on the first mirrored call and stays -200 on repeats.
            if (Mirror ^ m_mirrored) {
                m_mirrored = !m_mirrored;

                Vector3 pos = transform.localPosition;
                pos.x *= -1;
                transform.localPosition = pos;
            }

            transform.localScale = scale;
            foreach (var trans in ExcludeTransforms) {
                trans.localScale = scale;
            }

            if (Mask != null) {
                var trans = (RectTransform)Mask.transform;
                var size = trans.sizeDelta;
                // Taking the absolute value first means repeated calls do not accumulate: a width
                // of 300 becomes -300 when mirrored and 300 otherwise.
                size.x = Mathf.Abs( size.x );
                if (Mirror)
                    size.x *= -1;
                trans.sizeDelta = size;
            }
        }
    }
}
