/*
 * Stores the settings for one edited uniform: the ordered texture layers, font numbers, LOD and
 * several colors, plus a signature string built from the layers.
 */
namespace model3d
{
	using UnityEngine;

	[CreateAssetMenu(fileName = "new - EditUniformConfig", menuName = "Wscs/Model3D/設定/エディットユニフォーム")]
	internal class EditUniformConfig : Model3DConfig
	{
		public EditUniformLayerConfig[] Layers = new EditUniformLayerConfig[0];
		public int NameFont = 1;
		public int NumberFont = 1;
		public Color NameColor;
		public Color BackNumberColor;
		public Color ChestNumberColor;
		public Color LeftLegNumberColor;
		public Color RightLegNumberColor;
		public Color BibColor;
		public bool Bib;
		public int LOD;
		
		/// <summary>
		/// Each layer appends kind:number:r:g:b:a and then a slash, in layer order, and an empty
		/// Layers array gives an empty string. EditUniformHandle uses the result as its cache key,
		/// so fonts, LOD and the other colors do not change the key.
		/// </summary>
		public string Signature()
		{
			System.Text.StringBuilder ss = new System.Text.StringBuilder();

			foreach (var layer in this.Layers) {
				ss.Append((int)layer.PartsKind);
				ss.Append(':');
				ss.Append(layer.PartsNo);
				ss.Append(':');
				ss.Append(layer.EditColor.r);
				ss.Append(':');
				ss.Append(layer.EditColor.g);
				ss.Append(':');
				ss.Append(layer.EditColor.b);
				ss.Append(':');
				ss.Append(layer.EditColor.a);
				ss.Append('/');
			}

			return ss.ToString();
		}
	}
}
