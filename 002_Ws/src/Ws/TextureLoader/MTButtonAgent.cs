/*
 * Loads match-menu button textures by color. Exec and ExecSprite pass the request to AgentBase
 * with category NONE and the color as a uint. The loadTextureProc override turns _sub1 back into a
 * BUTTON_COLOR, builds the bundle path and a numbered asset name, and loads the texture from the
 * asset bundle. GetStringColor separately picks a text color to go with each button color.
 */
using System.Collections;
using System;
using UnityEngine;

namespace Ws.TextureLoader {
	public class MTButtonAgent : AgentBase {

		public enum BUTTON_COLOR {
			BLUE,
			SILVER,
			GOLD,
			SEPIA
		}

		// 共通ボタンのバンドルパス
		private readonly string BUNDLE_PATH_BASE = MTDataManager.BUNDLE_PATH_MT_BASE;
		private readonly string BUNDLE_PATH_SUB = MTDataManager.BUNDLE_PATH_MT_SUB;
		// 共通ボタンのアセット名
		private readonly string ASSET_NAME_BASE = "match_button_{0:d3}";

		public static void Exec(Action<Texture2D> proc, BUTTON_COLOR buttonColor) {
			Exec<MTButtonAgent>(proc, CSDEF.REWARD.CATE.NONE, (uint)buttonColor);
		}
		public static void ExecSprite(Action<Sprite> proc, BUTTON_COLOR buttonColor) {
			ExecSprite<MTButtonAgent>(proc, CSDEF.REWARD.CATE.NONE, (uint)buttonColor);
		}
		// ボタン色によって文字色を変化させる
		public static Color GetStringColor(BUTTON_COLOR buttonColor) {
			// Values outside the enum fall to default and keep this opaque white. The RGB values
			// are white for blue, black for silver, 0.5, 0, 0 for gold and 0.25, 0.25, 0 for
			// sepia.
			Color color = new Color(1f, 1f, 1f, 1f);
			switch (buttonColor) {
				case BUTTON_COLOR.BLUE:
					color = new Color(1f, 1f, 1f, 1f);
					break;
				case BUTTON_COLOR.SILVER:
					color = new Color(0f, 0f, 0f, 1f);
					break;
				case BUTTON_COLOR.GOLD:
					color = new Color(0.5f, 0f, 0f, 1f);
					break;
				case BUTTON_COLOR.SEPIA:
					color = new Color(0.25f, 0.25f, 0f, 1f);
					break;
				default:
					break;
			}
			return color;
		}

		/// <summary>
		/// Returns the base bundle path whatever the color.
		/// </summary>
		private string GetBundlePath(MTButtonAgent.BUTTON_COLOR buttonColor) {
			string ret = BUNDLE_PATH_BASE;
			return ret;
		}

		private string GetAssetName(MTButtonAgent.BUTTON_COLOR buttonColor) {
			string fmt = this.ASSET_NAME_BASE;
			uint num = (uint)buttonColor;
			// d3 pads the enum value to three digits: GOLD is 2, giving "match_button_002".
			string ret = string.Format(fmt, num);
			return ret;
		}


		/// <summary>
		/// テクスチャの読み込み
		/// </summary>
		/// <returns></returns>
		protected override IEnumerator loadTextureProc() {
			CSDEF.REWARD.CATE cate = _cate;
			MTButtonAgent.BUTTON_COLOR buttonColor = (MTButtonAgent.BUTTON_COLOR)_sub1;
			string bundlePath = this.GetBundlePath(buttonColor);
			string assetName = this.GetAssetName(buttonColor);
			// Loading is skipped if either string is null or empty.
			if(!string.IsNullOrEmpty(bundlePath) && !string.IsNullOrEmpty(assetName)) {
				yield return loadTextureFromAssetBundle(bundlePath, assetName);
			}
		}
	}
}
