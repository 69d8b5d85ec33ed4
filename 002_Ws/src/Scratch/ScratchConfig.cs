using UnityEngine;

namespace Scratch
{
    /// <summary>
	/// スクラッチ遊び用の設定
	/// </summary>
    [CreateAssetMenu(fileName = "new-ScratchConfig", menuName = "Wscs/Menu/Scratch/ScratchConfig")]
    public class ScratchConfig : ScriptableObject
    {
        #region アサイン

        /// <summary> アサイン: シート画像 </summary>
        public Sprite Sheet = null;

        #endregion

        /// <summary> 名称 </summary> 
        /// <remarks> マスタ上の名前から抽出するのが望ましい </remarks>
        public string Name = string.Empty;
        /// <summary> マスタ上のタイプ ゆくゆくはscratch系のマスタでマッチさせてできるだけここに名前を持たないように！ </summary>
        public uint Type = 0;
    }
}
