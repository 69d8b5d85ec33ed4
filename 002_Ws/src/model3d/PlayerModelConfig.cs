/*
 * Player model settings that also name the asset bundles PlayerModel mounts; only the uniform
 * paths depend on a field.
 */
using UnityEngine;

namespace model3d
{
	/// <summary>
	/// 選手モデルの設定: ユニフォーム (UniXml が書く)、頭、役割. 読むアセットバンドルの名前もここで決める
	/// </summary>
	[CreateAssetMenu(fileName = "new - PlayerModelConfig", menuName = "Wscs/Model3D/選手の設定")]
	internal sealed class PlayerModelConfig : Model3DConfig
	{
		public string UniformPackageID = string.Empty;
		/// <summary>
		/// ConfigRepeaterSetupper writes this as "u" plus four digits; the default "u0001" gives
		/// "ws/3d/3dun_u0001".
		/// </summary>
		public string UniformID = "u0001";
		public int UniformType = 1;
		public int UniformHalfType;
		public int CollorType = 1;
		public int SleeveType = 1;
		public int PantsType = 1;
		public bool IsKeeper;
		public bool IsCaptain;
		/// <summary>
		/// When this is set, PlayerModel takes the face bundle from it instead of the fixed one.
		/// </summary>
		public EditHeadConfig EditHead;
		public EditUniformConfig EditUniform;

		public static string GetCommonAssetBundlePath()
		{
			return "ws/3d/3dpl";
		}

		public string GetUniformModelAssetBundlePath()
		{
			return string.Format("ws/3d/3dun_{0}", UniformID);
		}

		public string GetUniformLODModelAssetBundlePath()
		{
			// The lower-detail bundle is the full one with "_l" appended, for example
			// "ws/3d/3dun_u0001_l".
			return string.Format("ws/3d/3dun_{0}_l", UniformID);
		}

		public string GetSpikeAssetBundlePath()
		{
			return "ws/3d/3dsp";
		}

		public string GetSpikeLODAssetBundlePath()
		{
			return "ws/3d/3dsp_l";
		}

		public string GetNonEditFaceAssetBundlePath()
		{
			return "ws/3d/3dfa";
		}

		public string GetFaceMaterialAssetBundlePath()
		{
			return "ws/3d/3dfm";
		}

		public string GetHairMaterialAssetBundlePath()
		{
			return "ws/3d/3dhm";
		}
	}
}
