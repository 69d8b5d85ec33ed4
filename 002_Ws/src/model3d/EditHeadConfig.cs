/*
 * Holds editable head settings as a ScriptableObject and turns them into face and hair model
 * names, and into the asset bundle paths built from those names. The face path puts "ws/3d/3dfa_"
 * before the face name, and the hair path puts "ws/3d/3dha_" before the hair name. The face
 * texture path points into a per-head package only when HeadID is nonzero; otherwise it uses the
 * common path.
 */
namespace model3d
{
	using UnityEngine;

	[CreateAssetMenu(fileName = "new - EditHeadConfig", menuName = "Wscs/Model3D/設定/エディット頭")]
	internal class EditHeadConfig : Model3DConfig
	{
		public string Montage = "111111";
		public string Length = "lg";
		public string Shape = "af";
		public string BangsShape = "bk";
		public int Parting = 0;
		public string ForeheadWidth = "NM";
		public string SpecialType = string.Empty;
		public bool Accessory = true;
		public string HairType = string.Empty;
		public string HairLine = string.Empty;
		public string SideShape = string.Empty;
		public string CutShort = string.Empty;
		public Color HairColor = new Color(1.0f, 0.0f, 0.0f);
		public Color AccessoryColor = new Color(0.0f, 1.0f, 0.0f);
		public Vector3 Scaling = Vector3.one;
		public int SkinID = 2;
		public uint HeadID;
		public string HeadPackageID;

		public string GetFaceModelName()
		{
			return "mon" + this.Montage.ToLower();
		}

		/// <summary>
		/// Builds the hair name from Length, Shape, BangsShape, Parting and the lower-cased
		/// ForeheadWidth. With the defaults it gives "lg_af_bk_nm". A Shape outside the four listed
		/// ones, say "xx" with Parting 3, adds a two-digit part and gives "lg_xx_bk_03_nm". When
		/// Length is "sh" or Shape is empty, only ForeheadWidth is used.
		/// </summary>
		public string GetHairModelName()
		{
			if (this.Length == "sh") {
				return "sh_" + this.ForeheadWidth.ToLower();
			} else {
				switch (this.Shape) {
				case "sp":
					return "sp_" + this.SpecialType;
				case "":
					return "sh_" + this.ForeheadWidth.ToLower();
				case "mh":
				case "af":
				case "dd":
				case "cr":
					return Length + "_" + Shape + "_" + BangsShape + "_" + ForeheadWidth.ToLower();
				default:
					return Length + "_" + Shape + "_" + BangsShape + "_" + Parting.ToString("00") + "_" + ForeheadWidth.ToLower();
				}
			}
		}

		public string GetFaceAssetBundlePath()
		{
			string fa_name = GetFaceModelName();
			string ret = string.Format("ws/3d/3dfa_{0}", fa_name);
			return ret;
		}

		public string GetHairAssetBundlePath()
		{
			string ha_name = GetHairModelName();
			string ret = string.Format("ws/3d/3dha_{0}", ha_name);
			return ret;
		}

		public string GetFaceTextureAssetBundlePath()
		{
			if (this.HeadID != 0) {
				// HeadPackageID fills both placeholders, so an ID of "p1" yields
				// "ws/3d/p1/3dftp1".
				return string.Format("ws/3d/{0}/3dft{0}", this.HeadPackageID);
			} else {
				return GetCommonFaceTextureAssetBundlePath();
			}
		}

		public string GetCommonFaceTextureAssetBundlePath()
		{
			return "ws/3d/3dft";
		}
	}
}
