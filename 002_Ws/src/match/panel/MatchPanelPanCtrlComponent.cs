/*
 * Turns horizontal dragging of Content into camera pan. Each frame Content's local x is clamped to
 * plus or minus MaxValue, and the clamped value times Sensitivity is sent to the playback camera
 * controller when one exists. Enabling the component moves Content back to the origin.
 */
using UnityEngine;

namespace match.panel
{
    /// <summary>
    /// パンコントローラー用Component.
    /// </summary>
    internal class MatchPanelPanCtrlComponent : MonoBehaviour
    {
        /// <summary>ドラッグ用のオブジェクト</summary>
        public GameObject Content;

        /// <summary>感度</summary>
        public float Sensitivity;

        /// <summary>最大値</summary>
        public float MaxValue;


        /// <exclude/>
        private void Start()
        {
            if (Content == null)
            {
                Destroy(this);
                return;
            }
        }

        /// <exclude/>
        private void Update()
        {
            Vector3 localPosition = Content.transform.localPosition;
            // Example: MaxValue 100 and x 130 clamp to 100; with Sensitivity 0.01 the pan sent is
            // 1.0.
            localPosition.x = Mathf.Clamp(localPosition.x, -MaxValue, MaxValue);
            Content.transform.localPosition = localPosition;
            match.playback.MatchPlaybackManager playlbackMan = MatchCommon.Common.PlaybackManager;
            match.playback.CameraController cameraCtrl = playlbackMan.GetCameraCtrl();
            if (cameraCtrl != null)
            {
                cameraCtrl.SetPanCtrl(localPosition.x*Sensitivity);
            }
        }

        /// <exclude/>
        private void OnEnable()
        {
            Content.transform.localPosition = Vector3.zero;
        }
    };
};
