/*
 * Decides whether two teams' uniforms clash and picks goalkeeper colour ids. Colours are compared
 * by converting RGB through linear scaling, a 2.2 gamma curve, an XYZ matrix and CIE Lab, then
 * scoring with a custom Lab distance. IsChangeUniform compares priority colour sets through
 * IsExceedThreshold. The keeper routines map colour ids to coarse COLOR_TYPE buckets and pick a
 * bucket from _ListColorPriority that avoids the outfield colours. Coroutines render a uniform
 * through UniXml to read its actual tints, then snap those tints to the nearest master colour id.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class UniformColorChecker
{
	public enum PRIORITY
	{
		NONE = 0,
		COLOR_1ST = 1,
		COLOR_2ND = 2,
	}

	public class UniformInfo
	{
		public PRIORITY priority = PRIORITY.NONE;
		public ColorInfo color1st = new ColorInfo();
		public ColorInfo color2nd = new ColorInfo();
	}

	public class ColorInfo
	{
		public RGB main = new RGB();
		public RGB sub = new RGB();
	}

	public class RGB
	{
		public float r;
		public float g;
		public float b;
	}

	private class XYZ
	{
		// D65
		public float x;
		public float y;
		public float z;
	}

	private class LAB
	{
		public float l;
		public float a;
		public float b;
	}

	private enum COLOR_TYPE
	{
		YELLOW = 1,
		BLACK  = 2,
		GREEN  = 3,
		PINK   = 4,
		WHITE  = 5,
	}

	/// <summary>
	/// Buckets master colour ids by coarse colour type; the id lists do not overlap, so each id
	/// belongs to at most one type.
	/// </summary>
	private static Dictionary<COLOR_TYPE, List<uint>> _DicColorList = new Dictionary<COLOR_TYPE, List<uint>>()
	{
		{ COLOR_TYPE.YELLOW, new List<uint>(){ 9, 10, 11, 12, 13, 14, 15, 16 } },
		{ COLOR_TYPE.BLACK , new List<uint>(){ 2, 3, 4 } },
		{ COLOR_TYPE.GREEN , new List<uint>(){ 17, 18, 19, 20 } },
		{ COLOR_TYPE.PINK  , new List<uint>(){ 5, 6, 7, 8, 29, 30, 31, 32, 33, 34, 35, 36 } },
		{ COLOR_TYPE.WHITE , new List<uint>(){ 1 } },
	};

	/// <summary>
	/// The single colour id handed back as both main and sub keeper colour for each chosen type.
	/// </summary>
	private static Dictionary<COLOR_TYPE, uint> _DicColorGK = new Dictionary<COLOR_TYPE, uint>()
	{
		{ COLOR_TYPE.YELLOW, 14 },
		{ COLOR_TYPE.BLACK , 4 },
		{ COLOR_TYPE.GREEN , 18 },
		{ COLOR_TYPE.PINK  , 34 },
		{ COLOR_TYPE.WHITE , 1 },
	};

	/// <summary>
	/// Order used for the default keeper type (index 0) and for stepping to the next type, which
	/// wraps from WHITE back to YELLOW.
	/// </summary>
	private static List<COLOR_TYPE> _ListColorPriority = new List<COLOR_TYPE>()
	{
		COLOR_TYPE.YELLOW,
		COLOR_TYPE.BLACK,
		COLOR_TYPE.GREEN,
		COLOR_TYPE.PINK,
		COLOR_TYPE.WHITE,
	};

	/// <summary>
	/// GetLAB treats incoming channels as 0–255 values; dividing by 255 brings them to 0–1 before
	/// gamma is applied.
	/// </summary>
	private static RGB TransRGBLinear(RGB RGB)
	{
		float mr = RGB.r / 255f;
		float mg = RGB.g / 255f;
		float mb = RGB.b / 255f;

		RGB colorRGB = new RGB()
		{
			r = mr,
			g = mg,
			b = mb,
		};

		return colorRGB;
	}

	private static RGB CorrectGamma(RGB RGB)
	{
		// 変換式 C = c^2.2

		float gamma = 2.2f;

		RGB colorRGB = new RGB()
		{
			r = UnityEngine.Mathf.Pow(RGB.r, gamma),
			g = UnityEngine.Mathf.Pow(RGB.g, gamma),
			b = UnityEngine.Mathf.Pow(RGB.b, gamma),
		};

		return colorRGB;
	}

	private static XYZ TransXYZ(RGB RGB)
	{
		// The result is scaled by 100 so that Y lands on the 0–100 range TransLAB divides back
		// out.
		XYZ colorXYZ = new XYZ()
		{
			x = (0.3933f * RGB.r + 0.3651f * RGB.g + 0.1903f * RGB.b) * 100f,
			y = (0.2123f * RGB.r + 0.7010f * RGB.g + 0.0858f * RGB.b) * 100f,
			z = (0.0182f * RGB.r + 0.1117f * RGB.g + 0.9570f * RGB.b) * 100f,
		};

		return colorXYZ;
	}

	private static LAB TransLAB(XYZ XYZ)
	{
		// The divisors 100, 95.045 and 108.892 are the D65 reference white for X, Y and Z.
		LAB colorLAB = new LAB()
		{
			l = 116f * UnityEngine.Mathf.Pow(XYZ.y / 100f, 1f / 3f) - 16f,
			a = 500f * (UnityEngine.Mathf.Pow(XYZ.x / 95.045f, 1f / 3f) - UnityEngine.Mathf.Pow(XYZ.y / 100f, 1f / 3f)),
			b = 200f * (UnityEngine.Mathf.Pow(XYZ.y / 100f, 1f / 3f) - UnityEngine.Mathf.Pow(XYZ.z / 108.892f, 1f / 3f)),
		};

		return colorLAB;
	}

	private static float GetDiffLAB(LAB LAB1, LAB LAB2)
	{
		// Clamps L in place, which mutates the caller's LAB; every caller passes a fresh object
		// from GetLAB.
		if (LAB1.l < 0)
		{
			LAB1.l = 0;
		}

		if (LAB2.l < 0)
		{
			LAB2.l = 0;
		}

		float dL = LAB1.l - LAB2.l;
		float da = LAB1.a - LAB2.a;
		float db = LAB1.b - LAB2.b;
		// Starts from plain Euclidean Lab distance, which the rules below may override or scale
		// down.
		float l = UnityEngine.Mathf.Sqrt(dL * dL + da * da + db * db);

		float d1 = LAB1.a * LAB1.a + LAB1.b * LAB1.b;
		float d2 = LAB2.a * LAB2.a + LAB2.b * LAB2.b;

		// 黒
		if (UnityEngine.Mathf.Abs(dL) <= 10)
		{
			// Two dark colours with similar lightness count as nearly identical: L 10 vs 18 gives
			// dL -8, so the method returns 5 whatever the hue.
			if (LAB1.l <= 14 || LAB2.l <= 14)
			{
				l = 5;
				return l;
			}
		}

		// 彩度を調整
		if (d1 > 100 && d2 > 100 && UnityEngine.Mathf.Abs(dL) < 45)
		{
			float theta1 = UnityEngine.Mathf.Atan2(LAB1.a, LAB1.b);
			float theta2 = UnityEngine.Mathf.Atan2(LAB2.a, LAB2.b);

			float th = 1 - UnityEngine.Mathf.Cos(theta1 - theta2);
			if (th > 1)
			{
				th = 1;
			}

			l *= th;
		}

		// 色味の補正
		if (d1 <= 100 && d2 <= 100)
		{
			float n = UnityEngine.Mathf.Sqrt(db * db + da * da) / 40 + 0.5f;
			if (n > 1)
			{
				n = 1;
			}

			l *= n;
		}

		return l;
	}

	private static LAB GetLAB(RGB RGB)
	{
		// D65
		RGB colorRGB = TransRGBLinear(RGB);
		RGB correctRGB = CorrectGamma(colorRGB);
		XYZ colorXYZ = TransXYZ(correctRGB);
		LAB colorLAB = TransLAB(colorXYZ);

		return colorLAB;
	}

	private const float COLOR_THRESHOLD = 30f;

	/// <summary>
	/// Scores both pairings of main/sub, straight and crossed, and keeps the pairing with the
	/// larger total. Ties go to the crossed pairing. Returns true only when both distances in that
	/// pairing exceed 30. Otherwise each failing distance halves diff: 40 + 20 gives 60, halved to
	/// 30.
	/// </summary>
	private static bool IsExceedThreshold(ColorInfo color1, ColorInfo color2, out float diff)
	{
		// LAB変換
		float mainUserDiff = GetDiffLAB(GetLAB(color1.main), GetLAB(color2.main));
		float subRivalDiff = GetDiffLAB(GetLAB(color1.sub) , GetLAB(color2.sub));
		// クロス
		float mainRivalDiff = GetDiffLAB(GetLAB(color1.main), GetLAB(color2.sub));
		float subUserDiff = GetDiffLAB(GetLAB(color1.sub), GetLAB(color2.main));

		// 同じ色にならない方を採用
		float lowerDiff = mainUserDiff + subRivalDiff;
		float crossDiff = mainRivalDiff + subUserDiff;
		if(lowerDiff > crossDiff)
		{
			diff = lowerDiff;
			if(mainUserDiff > COLOR_THRESHOLD && subRivalDiff > COLOR_THRESHOLD)
			{
				return true;
			}
			if(mainUserDiff <= COLOR_THRESHOLD)
			{
				diff *= 0.5f;
			}
			if(subRivalDiff <= COLOR_THRESHOLD)
			{
				diff *= 0.5f;
			}
		}
		else
		{
			diff = crossDiff;
			if(mainRivalDiff > COLOR_THRESHOLD && subUserDiff > COLOR_THRESHOLD)
			{
				return true;
			}
			if(mainRivalDiff <= COLOR_THRESHOLD)
			{
				diff *= 0.5f;
			}
			if(subUserDiff <= COLOR_THRESHOLD)
			{
				diff *= 0.5f;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns false when the user's priority set already stands apart from the rival's priority
	/// set. It returns true when it stands apart from the rival's other set, or when that other set
	/// scores higher. A PRIORITY of NONE leaves a fresh ColorInfo whose channels default to zero.
	/// </summary>
	public static bool IsChangeUniform(UniformInfo uniUser, UniformInfo uniRival)
	{
		float diffPriorityMain = 0;
		float diffPrioritySub = 0;

		ColorInfo main = new ColorInfo();
		switch (uniUser.priority)
		{
		case PRIORITY.COLOR_1ST:
			main = uniUser.color1st;
			break;
		case PRIORITY.COLOR_2ND:
			main = uniUser.color2nd;
			break;
		}
		ColorInfo sub = new ColorInfo();
		switch (uniRival.priority)
		{
		case PRIORITY.COLOR_1ST:
			sub = uniRival.color1st;
			break;
		case PRIORITY.COLOR_2ND:
			sub = uniRival.color2nd;
			break;
		}

		if (IsExceedThreshold(main, sub, out diffPriorityMain))
		{
			return false;
		}

		// Swaps to the rival's non-priority colour set; with NONE it stays a default ColorInfo.
		sub = new ColorInfo();
		switch (uniRival.priority)
		{
		case PRIORITY.COLOR_1ST:
			sub = uniRival.color2nd;
			break;
		case PRIORITY.COLOR_2ND:
			sub = uniRival.color1st;
			break;
		}

		if (IsExceedThreshold(main, sub, out diffPrioritySub))
		{
			return true;
		}

		if (diffPriorityMain < diffPrioritySub)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Coroutine that builds the uniform with the given colour ids, using the keeper assembly when
	/// isKeeper is set. It waits until UniXml is no longer busy, copies its two sprite tints,
	/// disposes UniXml and reports through callback.
	/// </summary>
	public static IEnumerator SetColorInfo(uint uniformId, uint mainColorId, uint subColorId, System.Action<bool, ColorInfo> callback, bool isKeeper = false)
	{
		var info = new ColorInfo();
		var uniformMaster = Ws.MasterData.Uniform[uniformId];
		using (var uniXml = new model3d.UniXml())
		{
			uniXml.SetChangeUniformCycle(!isKeeper ? uniformMaster.AssemblyFile : uniformMaster.AssemblyFileGk, new model3d.AssemblyInfo(mainColorId, subColorId));
			yield return new UnityEngine.WaitWhile(() => uniXml.IsBusy == true);

			info.main = new RGB()
			{
				r = uniXml.UniformSpriteTint1.r,
				g = uniXml.UniformSpriteTint1.g,
				b = uniXml.UniformSpriteTint1.b
			};
			info.sub = new RGB()
			{
				r = uniXml.UniformSpriteTint2.r,
				g = uniXml.UniformSpriteTint2.g,
				b = uniXml.UniformSpriteTint2.b
			};
		}

		callback(true, info);
	}

	/// <summary>
	/// Non-custom uniforms report id 1. Otherwise the keeper is YELLOW unless the main colour is
	/// also YELLOW, in which case it becomes the next available type. Main id 12 maps to YELLOW, so
	/// BLACK is chosen and callback receives (4, 4).
	/// </summary>
	public static void GetColorIdCustomGK(uint uniformId, uint mainColorId, System.Action<uint, uint> callback)
	{
		// カスタムでないとき返す
		bool flag = Ws.MasterData.Uniform[uniformId].IsCustomUniform;
		if (!flag)
		{
			callback(1, 1);
			return;
		}


		// リストにキーパー色候補をセットする
		List<COLOR_TYPE> listColor = new List<COLOR_TYPE>();
		foreach (var type in _ListColorPriority)
		{
			listColor.Add(type);
		}

		// メインをタイプ化しリストよりはずす
		COLOR_TYPE typeMain = GetColorType(mainColorId);

		// キーパー色を取り出す
		COLOR_TYPE type_tmp = listColor[0];
		listColor = RemoveColorType(type_tmp, listColor);
		if (type_tmp == typeMain)
		{
			type_tmp = GetColorTypeNext(typeMain, listColor);
		}
		listColor = RemoveColorType(typeMain, listColor);

		//キーパー指定していないか色が同じときはキーパー色をだす
		callback(_DicColorGK[type_tmp], _DicColorGK[type_tmp]);
	}
	/// <summary>
	/// Coroutine resolving the user's keeper type so it avoids both main colour types and the rival
	/// keeper. Example with both custom and isUser false: user id 10 (YELLOW) and rival id 3
	/// (BLACK) give the user GREEN and the rival GREEN. The final clash check then moves the user
	/// to PINK, so callback receives (34, 34).
	/// </summary>
	public static IEnumerator GetColorIdCustomGK(uint uniformIdUser, uint uniformIdRival, uint mainColorIdUser, uint mainColorIdRival, bool isUser, System.Action<uint, uint> callback)
	{
		// カスタムでないとき返す
		bool isCustomUser = Ws.MasterData.Uniform[uniformIdUser].IsCustomUniform;
		bool isCustomRival = Ws.MasterData.Uniform[uniformIdRival].IsCustomUniform;
		if (!isCustomUser)
		{
			callback(1, 1);
			yield break;
		}


		//色決めしている可能性があるのでRivalのキーパー色を計算する
		if (!isCustomRival)
		{
			// The lambda writes the matched master id back into the parameter, so GetColorType
			// below buckets the rendered colour instead of the raw id.
			yield return GetColorIdClosest(uniformIdRival, mainColorIdRival, mainColorIdRival, false, (uint main, uint sub) => { mainColorIdRival = main; });
		}

		// リストにキーパー色候補をセットする
		List<COLOR_TYPE> listEnableUser = new List<COLOR_TYPE>();
		List<COLOR_TYPE> listEnableRival = new List<COLOR_TYPE>();
		foreach (var type in _ListColorPriority)
		{
			listEnableUser.Add(type);
			listEnableRival.Add(type);
		}

		// メイン、キーパーをタイプ化しリストよりはずす
		COLOR_TYPE typeUser = GetColorType(mainColorIdUser);
		COLOR_TYPE typeRival = GetColorType(mainColorIdRival);
		COLOR_TYPE typeGKUser = listEnableUser[0];
		COLOR_TYPE typeGKRival = listEnableRival[0];

		listEnableUser = RemoveColorType(typeGKUser, listEnableUser);
		listEnableRival = RemoveColorType(typeGKRival, listEnableRival);

		listEnableUser = RemoveColorType(typeUser, listEnableUser);
		listEnableUser = RemoveColorType(typeRival, listEnableUser);
		listEnableRival = RemoveColorType(typeUser, listEnableRival);
		listEnableRival = RemoveColorType(typeRival, listEnableRival);

		//自身キーパー色が指定していないか重複していたら候補リストの中から変更
		if (typeGKUser == typeUser)
		{
			typeGKUser = GetColorTypeNext(typeUser, listEnableUser);
			listEnableUser = RemoveColorType(typeGKUser, listEnableUser);
		}
		if (typeGKRival == typeRival)
		{
			typeGKRival = GetColorTypeNext(typeRival, listEnableRival);
			listEnableRival = RemoveColorType(typeGKRival, listEnableRival);
		}

		//それぞれの組み合わせが重複しないように整理
		if (typeGKUser == typeRival)
		{
			typeGKUser = listEnableUser.First();
			listEnableUser = RemoveColorType(typeGKUser, listEnableUser);
		}
		if (typeGKRival == typeUser)
		{
			typeGKRival = listEnableRival.First();
			listEnableRival = RemoveColorType(typeGKRival, listEnableRival);
		}


		// 相手がカスタムで決めたキーパー色とランク差分で計算した場合に被った時はユーザーのキーパー色を変える
		if (!isCustomRival)
		{
			// A non-custom rival's keeper type is re-derived from its rendered keeper uniform,
			// replacing the list-based guess above.
			uint colorIdGKRival = 1;
			yield return GetColorIdClosest(uniformIdRival, mainColorIdRival, mainColorIdRival, true, (uint main, uint sub) => { colorIdGKRival = main; });
			typeGKRival = GetColorType(colorIdGKRival);
		}

		// With a custom rival this clash check runs only when isUser is false.
		if ((isCustomRival && !isUser) || (!isCustomRival))
		{
			if (typeGKUser == typeGKRival)
			{
				typeGKUser = listEnableUser.First();
				listEnableUser = RemoveColorType(typeGKUser, listEnableUser);
			}
		}

		//キーパー色を決定する
		callback(_DicColorGK[typeGKUser], _DicColorGK[typeGKUser]);
	}

	/// <summary>
	/// Returns the first bucket whose list holds the id; ids in no list, such as 21–28, fall back
	/// to WHITE.
	/// </summary>
	private static COLOR_TYPE GetColorType(uint id)
	{
		COLOR_TYPE typeRet = COLOR_TYPE.WHITE;

		foreach (var dic in _DicColorList)
		{
			var list = dic.Value;

			if (list.Contains(id))
			{
				typeRet = dic.Key;
				break;
			}
		}

		return typeRet;
	}

	/// <summary>
	/// Takes the type after the given one in priority order, wrapping at the end. If that type is
	/// no longer in listEnable, it falls back to the list's first entry. listEnable must be
	/// non-empty, because First throws on an empty list.
	/// </summary>
	private static COLOR_TYPE GetColorTypeNext(COLOR_TYPE type, List<COLOR_TYPE> listEnable)
	{
		int index = _ListColorPriority.IndexOf(type);
		if (index < _ListColorPriority.Count - 1)
		{
			index++;
		}
		else
		{
			index = 0;
		}

		COLOR_TYPE type_next = _ListColorPriority[index];

		if (!listEnable.Contains(type_next))
		{
			return listEnable.First();
		}

		return type_next;
	}

	/// <summary>
	/// Removes the first occurrence in place and returns the same list instance; it is a no-op when
	/// the type is absent.
	/// </summary>
	private static List<COLOR_TYPE> RemoveColorType(COLOR_TYPE type, List<COLOR_TYPE> listEnable)
	{
		if (listEnable.Contains(type))
		{
			listEnable.RemoveAt(listEnable.IndexOf(type));
		}

		return listEnable;
	}

	/// <summary>
	/// Coroutine that passes custom uniform ids through unchanged. Otherwise it renders the uniform
	/// and returns the master colour ids whose colours have the smallest GetDiffLAB distance to the
	/// rendered main and sub tints.
	/// </summary>
	private static IEnumerator GetColorIdClosest(uint uniformId, uint mainColorId, uint subColorId, bool isKeeper, System.Action<uint, uint> callback)
	{
		var uniformMaster = Ws.MasterData.Uniform[uniformId];

		//カスタムなら入力された値をそのまま返す
		if (uniformMaster.IsCustomUniform)
		{
			callback(mainColorId, subColorId);
			yield break;
		}

		// ユニフォームを変えて色を求める
		var colorInfo = new ColorInfo();
		// Uniforms whose UniformNo is 2 always use the outfield assembly, even when isKeeper is
		// requested.
		yield return SetColorInfo(uniformId, mainColorId, subColorId, (bool flag, ColorInfo info) => { colorInfo = info; }, uniformMaster.UniformNo == 2 ? false : isKeeper);

		// 比較してもっとも近い色を割り出す
		var dicDiffLABMain = new Dictionary<uint, float>();
		var dicDiffLABSub = new Dictionary<uint, float>();
		foreach (int key in Ws.MasterData.UniformColor.GetKeys())
		{
			uint culorId = (uint)key;
			var colorRgb = Ws.MasterData.UniformColor[culorId];

			dicDiffLABMain.Add(culorId, GetDiffLAB(GetLAB(new RGB() { r = colorInfo.main.r, g = colorInfo.main.g, b = colorInfo.main.b }), GetLAB(new RGB() { r = colorRgb.ColorR, g = colorRgb.ColorG, b = colorRgb.ColorB })));
			dicDiffLABSub.Add(culorId, GetDiffLAB(GetLAB(new RGB() { r = colorInfo.sub.r, g = colorInfo.sub.g, b = colorInfo.sub.b }), GetLAB(new RGB() { r = colorRgb.ColorR, g = colorRgb.ColorG, b = colorRgb.ColorB })));
		}

		// OrderBy is stable, so on equal distances the id enumerated first from the master data
		// wins.
		callback(dicDiffLABMain.OrderBy(diffLAB => diffLAB.Value).First().Key, dicDiffLABSub.OrderBy(diffLAB => diffLAB.Value).First().Key);
	}
}
