/*
 * Drives the user EXP gauge on the match result. SetDataUser stores the starting EXP, the gained
 * EXP and the level table. Init passes these to ExpGaugeObj, registers UpdateUserExpText as the
 * gauge callback, waits for the gauge's Init and writes the texts once. Play runs the gauge with a
 * looping sound and copies the before and after levels. The calls must come in the order
 * SetDataUser, Init, Play, because Play and UpdateUserExpText use the gauge object found in
 * LoadObj.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Ws;

public class MatchGetExpGaugeUserObj : MonoBehaviour
{
	public GameObject	TXT_NB__00029;
	public GameObject	exp_gauge;
	private ExpGaugeObj _exp_gauge_obj;
	public uint			levelBefore;
	public uint			levelAfter;

	public GameObject		TXT_NB__00030;

	public GameObject		TXT_NB__00046;
	public GameObject		TXT_NB__00048;
	public GameObject		TXT_NB__00050;

	[SerializeField]
	private SwitchRestValue			_restExp;

	//================================================================================
	//表示するデータ
	//================================================================================
	private ulong				_exp_before;//経験値獲得前
	private ulong				_exp_add;	//取得した経験値
	private Dictionary<uint, ulong>	_level_exp_list = new Dictionary<uint, ulong>();

	private int _SELevelGaugeUp;


	//文言
	private TextInfo.List _TextInfoList;
	/// <summary>
	/// The text table is built on first access and binds each text id to its object. The setter
	/// ignores assignments.
	/// </summary>
	private TextInfo.List _textInfoList {
		get{
			if (_TextInfoList == null) {
				// TXT_NB__00029 takes one argument, the level, which starts at 0 and is replaced
				// in UpdateUserExpText.
				_TextInfoList = new TextInfo.List () {
					dic = new Dictionary<string, TextInfo.Replace> () {
						{"TXT_NB__00029",
							new TextInfo.Replace () {
								id = "TXT_NB__00029",
								obj = TXT_NB__00029,
								args = new object[] {
									// レベル値
									0
								}
							}
						},
						{"TXT_NB__00048",
							new TextInfo.Replace () {
								id = "TXT_NB__00048",
								obj = TXT_NB__00048
							}
						},
						{"TXT_NB__00050",
							new TextInfo.Replace () {
								id = "TXT_NB__00050",
								obj = TXT_NB__00050
							}
						}
					}
				};
			}
			return _TextInfoList;
		}
		set{ }
	}

	public void SetDataUser(ulong exp_before, ulong exp_add, Dictionary<uint, ulong> level_exp_list)
	{
		_exp_before = exp_before;
		_exp_add = exp_add;
		_level_exp_list = level_exp_list;
	}

	public IEnumerator Init()
	{
		yield return StartCoroutine(LoadObj());
		UpdateUserExpText();
	}

	public IEnumerator LoadObj()
	{
		if (exp_gauge != null)
		{
			_exp_gauge_obj = exp_gauge.GetComponent<ExpGaugeObj>();
			if (_exp_gauge_obj != null)
			{
				_exp_gauge_obj.SetData(_exp_before, _exp_add, _level_exp_list);
				// Whenever the gauge invokes this callback, the EXP and level texts are refreshed.
				_exp_gauge_obj.SetCallback(() => UpdateUserExpText());
				yield return StartCoroutine(_exp_gauge_obj.Init());
			}
		}
	}

	public IEnumerator Play()
	{
		PlaySELevelGaugeUp();
		yield return _exp_gauge_obj.Play();
		StopSELevelGaugeUp();
		levelBefore  = _exp_gauge_obj.level_exp_manager.levelBefore;
		levelAfter 	 = _exp_gauge_obj.level_exp_manager.levelAfter ;
	}

	private void PlaySELevelGaugeUp()
	{
		// The returned handle is kept so the loop can be stopped, and 0 means nothing to stop.
		_SELevelGaugeUp = USnd.AudioManager.Play(SoundManager.SE_EP_GAUGE_LOOP, -1.0f);
	}

	private void StopSELevelGaugeUp()
	{
		// The handle is reset to 0 after stopping, so a second call does nothing.
		if (_SELevelGaugeUp != 0)
		{
			USnd.AudioManager.Stop(_SELevelGaugeUp, -1.0f);
			_SELevelGaugeUp = 0;
		}
	}

	public void UpdateUserExpText()
	{
		TXT_NB__00030.GetComponent<Text>().text = "+" + _exp_gauge_obj.level_exp_manager.expAddNext.ToString();

		// The remaining EXP is expNext minus expPrevToNow, so 500 and 320 show 180.
		var valText = (_exp_gauge_obj.level_exp_manager.expNext - _exp_gauge_obj.level_exp_manager.expPrevToNow).ToString();
		// _restExp is preferred, TXT_NB__00046 is the fallback, and when both are null the
		// remaining value is not shown.
		if (_restExp != null)
		{
			_restExp.text = valText;
		}
		else if (TXT_NB__00046 != null)
		{
			TXT_NB__00046.GetComponent<Text>().text = valText;
		}

		// The level text always shows levelAfter.
		_textInfoList.SetArgs("TXT_NB__00029", new object[] {
			_exp_gauge_obj.level_exp_manager.levelAfter
		});
		_textInfoList.Set();
	}
}
