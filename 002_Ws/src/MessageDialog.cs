/*
 * Static helpers for building BasicMessageDialog content. The CreateAddItem overloads load a
 * prefab from Resources, instantiate it and fill it in. They return the new object, or null when
 * the prefab cannot be loaded, so it can be passed to Open as extra content. AlignNaV moves the
 * split between the name column and the value columns. GetDialogSizeFromMessage picks a size class
 * from the line count, and Option holds the layout flags the dialog copies on every Open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class MessageDialog
{
    #region constant

    /// <summary>
    /// 小型画面で表示します行数
    /// </summary>
    const int SMALL_SIZE_LINE_NUM = 3;

    /// <summary>
    /// 大型画面で表示します行数
    /// </summary>
    const int LARGE_SIZE_LINE_NUM = 10;

    /// <summary>
    /// アンカーAlign時 右寄り
    /// </summary>
    const float ALIGN_ANCHOR_X = 0.4f;

    /// <summary>
    /// ダイアログが返すボタンID (Constants.Menu.Common.ButtonId)
    /// </summary>
    public enum ButtonIndex
    {
        /// <summary>
        /// Both enums give Ok the same underlying button id, so either one can be compared against
        /// the index the dialog reports.
        /// </summary>
        Ok = (int)Constants.Menu.Common.ButtonId.Ok,
    }
    public enum Button
    {
        Ok = (int)Constants.Menu.Common.ButtonId.Ok,
    }

    #endregion constant



    #region AddContents

	/// <summary>
	/// 名称、更新前、更新後のような表示を追加する
	/// </summary>
	/// <param name="name"></param>
	/// <param name="before"></param>
	/// <param name="after"></param>
	/// <returns></returns>
	public static GameObject CreateAddItem(string name, string before, string after)
	{
		GameObject go = null;
		// The prefab is loaded on every call. The caller owns the returned unparented object until
		// it is handed to the dialog, which parents it and destroys it later.
		var prefab = Resources.Load<GameObject>("UI/BasicMessageDialog/NameBeforeAfterValue");
		if (prefab != null)
		{
			go = GameObject.Instantiate(prefab);
			if (go != null)
			{
				var nbav = go.GetComponent<NameBeforeAfterValue>();
				nbav.NameText.text = name;
				nbav.BeforeValue.text = before;
                nbav.AfterValue.text = after;
			}
		}

		return go;
	}

    /// <summary>
    /// 名称、更新前、更新後のような表示を追加する
    /// (数値版)
    /// </summary>
    /// <param name="name"></param>
    /// <param name="before"></param>
    /// <param name="after"></param>
    /// <returns></returns>
    public static GameObject CreateAddItem(string name, int before, int after)
    {
        // Numeric overloads only convert the values to strings and reuse the string version.
        return CreateAddItem(
            name, 
            before.ToString(), 
            after.ToString());
    }


    /// <summary>
    /// 名称、更新前、更新後のような表示を追加する
    /// (数値版)
    /// </summary>
    /// <param name="name"></param>
    /// <param name="before"></param>
    /// <param name="after"></param>
    /// <returns></returns>
    public static GameObject CreateAddItem(string name, uint before, uint after)
    {
        return CreateAddItem(
            name,
            before.ToString(),
            after.ToString());
    }


    /// <summary>
    /// 名称、更新前、更新後のような表示を
    /// オブジェクトを調整して寄せる
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="anchorX"></param>
    /// <returns></returns>
    public static GameObject AlignNaV(
        GameObject obj,
        float anchorX = MessageDialog.ALIGN_ANCHOR_X)
    {
        var nbav = obj.GetComponent<NameBeforeAfterValue>();
        // An object without NameBeforeAfterValue is returned unchanged.
        if (nbav != null)
        {
            // トランスフォーム調整
            var anchorTf = nbav.NameText.rectTransform;
            // The box holding the values is taken to be the parent of BeforeValue.
            var naBaBox = nbav.BeforeValue.transform.parent.transform as RectTransform;
            if (anchorTf != null && naBaBox != null)
            {
                // The name's right anchor and the value box's left anchor are both set to anchorX.
                // With the default 0.4, the name gets the left 40% of the width and the values get
                // the rest.
                anchorTf.anchorMax = new Vector2(
                    anchorX,
                    anchorTf.anchorMax.y);

                naBaBox.anchorMin = new Vector2(
                    anchorX,
                    naBaBox.anchorMin.y);
            }
        }

        return obj;
    }


    /// <summary>
    /// テキスト（表組でなく、複数行）を追加する
    /// </summary>
    /// <param name="text"></param>
    /// <param name="align"></param>
    /// <returns></returns>
    public static GameObject CreateAddItem(string text, TextAnchor align = TextAnchor.MiddleCenter)
    {
        GameObject go = null;
        var prefab = Resources.Load<GameObject>("UI/BasicMessageDialog/AppendText");
        if (prefab != null)
        {
            go = GameObject.Instantiate(prefab);
            if (go != null)
            {
                var at = go.GetComponent<TextMultiLang>();
                at.text = text;
                at.alignment = align;
            }
        }

        return go;
    }


    /// <summary>
    /// スプライト画像を追加する
    /// スプライト画像のサイズはGameObject任せ
    /// </summary>
    /// <param name="spr"></param>
    /// <returns></returns>
    public static GameObject CreateAddItem(Sprite spr)
    {
        GameObject go = null;
        var prefab = Resources.Load<GameObject>("UI/BasicMessageDialog/AppendImage");
        if (prefab != null)
        {
            go = GameObject.Instantiate(prefab);
            if (go != null)
            {
                var ai = go.GetComponent<Image>();
                ai.SetSpriteAndEnabled(spr);
            }
        }

        return go;
    }


    /// <summary>
    /// 改行空白を追加する
    /// </summary>
    /// <param name="lineSpace"></param>
    /// <returns></returns>
    public static GameObject CreateAddItem(uint lineSpace)
    {
        GameObject go = null;
        var prefab = Resources.Load<GameObject>("UI/BasicMessageDialog/LayoutEmptyLine");
        if (prefab != null)
        {
            go = GameObject.Instantiate(prefab);
            if (go != null)
            {
                var le = go.GetComponent<LayoutElement>();
                // The empty line takes at least lineSpace units of height in the layout; 20 gives
                // a gap of at least 20.
                le.minHeight = lineSpace;
            }
        }

        return go;
    }

    #endregion AddContents



    #region Util

    /// <summary>
    /// ダイアログの推奨サイズを文字数より取得
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    public static Ws.DialogManager.SizeType GetDialogSizeFromMessage(string message)
    {
        // A null or empty message always yields Small.
        if (string.IsNullOrEmpty(message))
            return Ws.DialogManager.SizeType.Small;

        var szType = Ws.DialogManager.SizeType.Default;

        string[] split = new string[] { "\n" };
        // Only "\n" separates lines, and a trailing newline counts as one more line. Three lines
        // or fewer give Small, 4 to 10 give Default, and 11 or more give Large.
        var lines = message.Split(split, StringSplitOptions.None);
        var lineNum = lines.Length;
        if (lineNum <= SMALL_SIZE_LINE_NUM)
            szType = Ws.DialogManager.SizeType.Small;
        else if (lineNum > LARGE_SIZE_LINE_NUM)
            szType = Ws.DialogManager.SizeType.Large;

        return szType;
    }

    #endregion Util

    #region class Option

    /// <summary>
    /// ダイアログ機能拡張用
    /// </summary>
    public class Option
	{
		/// <summary>
		/// 中揃えにする？
		/// </summary>
        public bool valign { get; set; }

		/// <summary>
		/// 左寄せにする？
		/// </summary>
		public bool leftalign { get; set; }

		/// <summary>
		/// 行間の空白設定
		/// デフォルトは1
		/// </summary>
		public float lineSpacing { get; set; }

		/// <summary>
		/// デザインをドレスアップしちゃう？
		/// </summary>
		public bool isTournament { get; set; }

		/// <summary>
		/// The parameterless constructor leaves lineSpacing at 0, whereas Empty and Default both
		/// use 1.
		/// </summary>
		public Option()
		{
		}


		public Option (Option other)
		{
			Set(other);
		}


		public void Set(Option other = null)
		{
			// Passing null copies the values of Empty, so every field returns to its base setting.
			var tmp = (other ?? Empty);
			this.valign = tmp.valign;
			this.leftalign = tmp.leftalign;
			this.lineSpacing = tmp.lineSpacing;
			this.isTournament = tmp.isTournament;
		}

		/// <summary>
		/// 基礎設定（未設定）
		/// </summary>
		public static readonly Option Empty = new Option()
		{
			valign = false,
			leftalign = false,
			lineSpacing = 1f,
			isTournament = false,
		};

		/// <summary>
		/// 基礎設定（上下右左以外）
		/// </summary>
		public static readonly Option Default = new Option()
		{
			valign = true,
			leftalign = false,
			lineSpacing = 1f,
			isTournament = false,
		};
	}
	#endregion class Option
}
