/*
 * Builds a card knack's display text by filling its Desc format string with up to five target
 * parameter values. Each parameter whose category is not NONE is turned into text by
 * ParamElm.ToString and added in order. The placeholders {0}, {1} and so on in Desc therefore
 * follow only the non-NONE parameters: if parameter 2 is NONE, parameter 3 fills {1}.
 */
using static Constants;
using UnityEngine;
using Ws;

internal static class ExMasterCardKnack
{
	/// <summary>
	/// KNACKの説明文を取得
	/// </summary>
	public static string GetKnackDesc(this MasterCardKnack knack)
	{
		ParamElm[] vals = {
			new ParamElm(){ cate = knack.TargetParam1ValueCat, value = knack.TargetParam1Value },
			new ParamElm(){ cate = knack.TargetParam2ValueCat, value = knack.TargetParam2Value },
			new ParamElm(){ cate = knack.TargetParam3ValueCat, value = knack.TargetParam3Value },
			new ParamElm(){ cate = knack.TargetParam4ValueCat, value = knack.TargetParam4Value },
			new ParamElm(){ cate = knack.TargetParam5ValueCat, value = knack.TargetParam5Value },
		};

		var lst = new System.Collections.Generic.List<string>();

		foreach( var p in vals ){
			if(p.cate != CSDEF.KNACK.TARGET_PARAM_VALUE_CAT.NONE) {
				lst.Add(p.ToString());
			}
		}

		// With no parameters, Desc is returned untouched and never passed through string.Format.
		if( lst.Count > 0 ){
			return string.Format(knack.Desc, lst.ToArray() );
		}else{
			return knack.Desc;
		}
	}

	private class ParamElm
	{
		public CSDEF.KNACK.TARGET_PARAM_VALUE_CAT cate { get; set; }
		public int value { get; set; }

		public override string ToString()
		{
			string val = string.Empty;

			switch( cate ){

				case CSDEF.KNACK.TARGET_PARAM_VALUE_CAT.FIXED_VALUE:
				case CSDEF.KNACK.TARGET_PARAM_VALUE_CAT.FIXED_VALUE_BY_SCORE_DIFF:
					val = value.ToString();
					break;

				case CSDEF.KNACK.TARGET_PARAM_VALUE_CAT.RATE:
				case CSDEF.KNACK.TARGET_PARAM_VALUE_CAT.RATE_BY_SCORE_DIFF:

					// Rate values are stored in tenths: 125 gives "12.5" and 120 gives "12"; for
					// -15, left is -1 and right is -5, shown as "-1.5" through Abs.
					int left = value / 10;
					int right = value % 10;

					val = left.ToString();
					if( right != 0 ){
						val += ( "." + Mathf.Abs(right).ToString() );
					}

					break;
			}

			return val;
		}
	}
}
