/*
 * Defines a config asset holding a cursor prefab, and a panel that places a copy of that prefab
 * under the scene object of the local account's player so it moves with that player. If the player
 * object or the prefab is missing, construction leaves the panel without a cursor and with Enable
 * false. Enable is a plain flag, and the per-frame update does nothing.
 */
using UnityEngine;

namespace match.panel
{
    /// <summary>
    /// プレイヤーカーソルの設定.
    /// </summary>
    [CreateAssetMenu(fileName = "new - MatchPanelPlayerCursorConfig",
                     menuName = "Wscs/Match/パネルの設定/選手のカーソル")]
    internal class MatchPanelPlayerCursorConfig : MatchPanelConfig
    {
        /// <summary>
        /// カーソルに使用するゲームオブジェクト.
        /// </summary>
        public GameObject Cursor;
    };

    /// <summary>
    /// プレイヤーカーソルパネル.
    /// </summary>
    internal class PlayerCursorPanel : IPanel
    {
        private GameObject m_cursor;

        /// <summary>
        /// プレイヤーカーソルパネルのインスタンスを生成.
        /// </summary>
        /// <param name="config">プレイヤーカーソルパネル用設定.</param>
        public PlayerCursorPanel(MatchPanelPlayerCursorConfig config)
        {
            // Looks up the player's scene object by the name built from the account's PlayerID.
            Transform player = MatchCommon.Common.Stats.FindNamedObject(Util.PlayerName(MatchCommon.Common.Data.MyAccountData.PlayerID));
            if (player == null)
            {
                return;
            }
            if (config.Cursor == null)
            {
                return;
            }
            GameObject cursor = (GameObject)Object.Instantiate(config.Cursor);
            // Passing false keeps the prefab's local position, rotation and scale, now relative to
            // the player.
            cursor.transform.SetParent(player, false);
            m_cursor = cursor;

            Enable = true;
        }

        /// <summary>
        /// 破棄.
        /// </summary>
        public void Dispose()
        {
            Util.Dispose(ref m_cursor);
        }


        /// <exclude/>
        public void OnBeforeDisable()
        {
        }

        /// <summary>
        /// フレーム毎の更新.
        /// </summary>
        /// <param name="deltaTime">更新した秒数.</param>
        public void UpdateDelta(float deltaTime)
        {
        }

        /// <summary>
        /// 表示/非表示状態フラグ.
        /// </summary>
        public bool Enable
        {
            get;
            set;
        }
    };
};
