/*
 * Drives the match option panel, where each setting is shown as a pair of buttons and copied into
 * the shared local save data. Stamp and playback speed also go into config, the stamp display
 * event and the stage speed. Init must run first: it records the default playback speed and the
 * current save data as the restore point, then replays every saved value through the click
 * handlers. Return saves the current data and makes it the new restore point, while Cancel puts
 * the restore point back and reapplies it. When their server config flags are off, the stamp and
 * speed items are locked with both disabled buttons showing.
 */
using UnityEngine;

namespace match.panel
{
    /// <summary>
    /// オプション設定用Component.
    /// </summary>
    internal class MatchPanelOptionComponent : MonoBehaviour
    {
        /// <summary>
        /// オプションの種類.
        /// </summary>
        private enum Option
        {
            /// <summary>
            /// Each value is used as an index into Items, so the inspector array must list its
            /// entries in this order and hold at least six of them.
            /// </summary>
            BGM,
            SE,
            Voice,
            StadiumSound,
            Stamp,
            PlaybackSpeed,
        }

        /// <summary>
        /// オプションのアイテム.
        /// </summary>
        [System.Serializable]
        public struct Item
        {
            /// <summary>
            /// Off.
            /// </summary>
            public GameObject Button1Disabled;

            /// <summary>
            /// On.
            /// </summary>
            public GameObject Button1Enabled;

            /// <summary>
            /// Off.
            /// </summary>
            public GameObject Button2Disabled;

            /// <summary>
            /// On.
            /// </summary>
            public GameObject Button2Enabled;

            /// <summary>
            /// 項目名.
            /// </summary>
            public GameObject Name;
        }

        /// <summary>
        /// One entry per Option, indexed by the enum value; Button1 is shown lit when the setting
        /// is on and Button2 when it is off, and for playback speed "on" means normal speed.
        /// </summary>
        public Item[] Items;

        public TextReplace RetireText;
        public string RetireButtonLabel;
        public string WatchRetireButtonLabel;
        /// <summary>
        /// Restore point used by OnCancelClicked; it is set by Init and by OnReturnClicked.
        /// </summary>
        private MatchLocalSaveData m_prevLocalSaveData;
        /// <summary>
        /// Normal playback speed captured in Init and doubled for double speed; it stays 0 until
        /// Init runs, so a speed click before Init would set the stage speed to 0.
        /// </summary>
        private float m_defaultSpeed;


        /// <exclude/>
        void OnDestroy()
        {
        }

        /// <exclude/>
        void Start()
        {
            // In watch mode the retire button shows a different label key.
            if (match.playback.MatchPlaybackManager.WatchMode)
            {
                RetireText.TextKey = WatchRetireButtonLabel;
            }
            else
            {
                RetireText.TextKey = RetireButtonLabel;
            }
        }

        /// <summary>
        /// オプションの初期化処理.
        /// </summary>
        public void Init()
        {
            // 1.0f でのスピードを保存
            m_defaultSpeed = match.playback.MatchPlaybackManager.DefaultPlaybackSpeed;

            // セーブデータを取得してオプションの状態を設定
            MatchLocalSaveData saveData = MatchCommon.Common.LocalSaveData;
            // Remembered before the values are applied, so Cancel can return to them.
            m_prevLocalSaveData = saveData;
            applySaveDataState(saveData);
        }

        /// <summary>
        /// セーブデータの状態をオプションに反映.
        /// </summary>
        /// <param name="localSaveData">適用するセーブデータです.</param>
        private void applySaveDataState(MatchLocalSaveData localSaveData)
        {
            // セーブデータを元に状態を変更
            OnBGMClicked(localSaveData.EnableBGM);
            OnSEClicked(localSaveData.EnableSE);
            OnCommentaryClicked(localSaveData.EnableVoice);
            OnBGSEClicked(localSaveData.EnableStadiumSound);
            OnStampClicked(localSaveData.EnableStamp);
            // The save flag means double speed while the handler takes "same speed", hence the
            // negation: EnableDoubleSpeedPlayback true passes false and sets Speed to twice the
            // default.
            OnPlaybackSpeedClicked(!localSaveData.EnableDoubleSpeedPlayback);

            // サーバ設定が必要な項目で サーバ設定がOFFの場合は設定を変更できない様にする
            if (!MatchCommon.Common.Config.GetBool(true, "match/panel/StampSender/enable"))
            {
                // Runs after the handlers above, so the saved stamp value is still written to save
                // data and config while both buttons appear off and cannot be pressed.
                Item item = Items[(int)Option.Stamp];
                item.Button1Disabled.GetComponent<UnityEngine.UI.Button>().interactable = false;
                item.Button2Disabled.GetComponent<UnityEngine.UI.Button>().interactable = false;
                item.Button1Enabled.SetActive(false);
                item.Button2Enabled.SetActive(false);
                item.Button1Disabled.SetActive(true);
                item.Button2Disabled.SetActive(true);
            }

            // Same lock for the speed control; the stage speed already set by
            // OnPlaybackSpeedClicked above stays in effect.
            if (!MatchCommon.Common.Config.GetBool(true, "match/panel/SpeedCtrl/enable"))
            {
                Item item = Items[(int)Option.PlaybackSpeed];
                item.Button1Disabled.GetComponent<UnityEngine.UI.Button>().interactable = false;
                item.Button2Disabled.GetComponent<UnityEngine.UI.Button>().interactable = false;
                item.Button1Enabled.SetActive(false);
                item.Button2Enabled.SetActive(false);
                item.Button1Disabled.SetActive(true);
                item.Button2Disabled.SetActive(true);
            }
        }

        /// <summary>
        /// オプションの表示状態を設定.
        /// </summary>
        /// <param name="option">オプション.</param>
        /// <param name="enable">ONならtrue.</param>
        private void setSelected(Option option, bool enable)
        {
            // The two buttons of a pair are driven in opposite states; for example, enable false
            // hides Button1Enabled and Button2Disabled and shows Button1Disabled and
            // Button2Enabled.
            Item item = Items[(int)option];
            item.Button1Enabled.SetActive(enable);
            item.Button1Disabled.SetActive(!enable);
            item.Button2Enabled.SetActive(!enable);
            item.Button2Disabled.SetActive(enable);
        }

        /// <summary>
        /// SEを再生.
        /// </summary>
        public void OnPlaySE(string label)
        {
            // Passes the label unchanged to the system SE player.
            match.sound.MatchSoundMan.PlaySystemSE(label);
        }

        /// <summary>
        /// オプションの設定を保存して戻る処理.
        /// </summary>
        public void OnReturnClicked()
        {
            // Unity's overloaded == makes a destroyed component compare equal to null, so a button
            // callback that arrives after destruction returns before it touches gameObject.
            if (this == null)
            {
                return;
            }

            //オプションパネル閉じる
            gameObject.SetActive(false);

            // 今現在の設定を保存
            MatchCommon.Common.LocalSaveData.Save();
            // The data just saved becomes the restore point for a later Cancel.
            m_prevLocalSaveData = MatchCommon.Common.LocalSaveData;
        }

        public void OnCancelClicked()
        {
            if (this == null)
            {
                return;
            }

            // オプションパネル閉じる
            gameObject.SetActive(false);

            // 保存されていた設定をロード
            MatchLocalSaveData data = m_prevLocalSaveData;
            // Puts the restore point back as the shared save data and replays it through the click
            // handlers.
            MatchCommon.Common.LocalSaveData = data;
            applySaveDataState(data);
            // Config, the stamp display and the stage speed are written again from the restored
            // values.
            MatchCommon.Common.Config.Set(data.EnableStamp, "match/option/EnableStamp");
            MatchCommon.Common.Config.Set(data.EnableDoubleSpeedPlayback, "match/option/EnableDoubleSpeedPlayback");
            MatchEventMan.GetInstance().InvokeStampDispChange(data.EnableStamp);

            // 倍速設定を戻す
            if (!data.EnableDoubleSpeedPlayback)
            {
                // With a default speed of 1.0 this gives 1.0; the else branch gives 2.0.
                match.stage.MatchStageMan.Speed = m_defaultSpeed;
            }
            else
            {
                match.stage.MatchStageMan.Speed = m_defaultSpeed * 2.0f;
            }

            // 試合中断ダイアログを閉じる
            Util.ForcedCloseDialog();
        }

        /// <summary>
        /// 途中退場処理.
        /// </summary>
        public void OnRetireClicked()
        {
            if (this == null)
            {
                return;
            }

            // 試合中断ダイアログ起動
            match.stage.MatchStageMan.ShowRetireDialog();
        }

        /// <summary>
        /// BGM設定処理.
        /// </summary>
        /// <param name="isOn">ONならtrue.</param>
        public void OnBGMClicked(bool isOn)
        {
            if (this == null)
            {
                return;
            }

            setSelected(Option.BGM, isOn);
            MatchCommon.Common.LocalSaveData.EnableBGM = isOn;
        }

        /// <summary>
        /// SE設定処理.
        /// </summary>
        /// <param name="isOn">ONならtrue.</param>
        public void OnSEClicked(bool isOn)
        {
            if (this == null)
            {
                return;
            }

            setSelected(Option.SE, isOn);
            MatchCommon.Common.LocalSaveData.EnableSE = isOn;
        }

        /// <summary>
        /// 実況設定処理.
        /// </summary>
        /// <param name="isOn">ONならtrue.</param>
        public void OnCommentaryClicked(bool isOn)
        {
            if (this == null)
            {
                return;
            }

            setSelected(Option.Voice, isOn);
            MatchCommon.Common.LocalSaveData.EnableVoice = isOn;
        }

        /// <summary>
        /// スタジアム音設定処理.
        /// </summary>
        /// <param name="isOn">ONならtrue. </param>
        public void OnBGSEClicked(bool isOn)
        {
            if (this == null)
            {
                return;
            }

            setSelected(Option.StadiumSound, isOn);
            MatchCommon.Common.LocalSaveData.EnableStadiumSound = isOn;
        }

        /// <summary>
        /// スタンプ設定処理.
        /// </summary>
        /// <param name="isOn">ONならtrue. </param>
        public void OnStampClicked(bool isOn)
        {
            if (this == null)
            {
                return;
            }

            // Stamp changes go to save data and config, and the event manager passes them on to
            // its stamp display listeners.
            MatchCommon.Common.LocalSaveData.EnableStamp = isOn;
            MatchCommon.Common.Config.Set(isOn, "match/option/EnableStamp");
            setSelected(Option.Stamp, isOn);
            MatchEventMan.GetInstance().InvokeStampDispChange(isOn);
        }

        /// <summary>
        /// 倍速設定処理.
        /// </summary>
        /// <param name="isSameSpeed">等倍ならtrue.</param>
        public void OnPlaybackSpeedClicked(bool isSameSpeed)
        {
            if (this == null)
            {
                return;
            }

            // Saved and configured as the inverse flag: isSameSpeed false stores true, meaning
            // double speed.
            MatchCommon.Common.LocalSaveData.EnableDoubleSpeedPlayback = !isSameSpeed;
            MatchCommon.Common.Config.Set(!isSameSpeed, "match/option/EnableDoubleSpeedPlayback");
            setSelected(Option.PlaybackSpeed, isSameSpeed);
            
            // Example: a default speed of 1.5 gives 1.5 at normal speed and 3.0 at double speed.
            if (isSameSpeed)
            {
                // 等倍にセット
                match.stage.MatchStageMan.Speed = m_defaultSpeed;
            }
            else
            {
                // 倍速にセット
                match.stage.MatchStageMan.Speed = m_defaultSpeed * 2.0f;
            }
        }
    };
};
