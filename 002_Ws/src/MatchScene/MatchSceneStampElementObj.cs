/*
 * A single stamp button. SetUp loads the stamp's sprite by id and waits for the callback before
 * assigning it, and a click raises the stamp-tapped event carrying that id.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ws;

namespace MatchScene
{
    public class MatchSceneStampElementObj : MatchSceneObj
    {
        [SerializeField]
        private Image _Image = null;

        /// <summary>
        /// Stays 0 until SetUp runs, so a click before setup reports id 0.
        /// </summary>
        private uint _StampId;

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="stampId"></param>
        /// <returns></returns>
        public IEnumerator SetUp(uint stampId)
        {
            _StampId = stampId;

            // スタンプのテクスチャ読み込み
            Sprite loadTexture = null;
            bool isLoadEnd = false;
            // The callback sets both the sprite and the done flag, and the wait below ends only
            // once it has run.
            TextureLoader.StampAgent.ExecSprite(tex => {
                loadTexture = tex;
                isLoadEnd = true;
            }, _StampId);
            yield return new WaitWhile(() => !isLoadEnd);
            _Image.sprite = loadTexture;
        }

        /// <summary>
        /// クリックされた場合
        /// </summary>
        public void OnClickStamp()
        {
            USnd.AudioManager.Play(SoundManager.SE_OK);
            // Listeners identify which stamp was chosen only through this id.
            EventManager.GetInstance().InvokeStampTapped(_StampId);
        }
    }
}
