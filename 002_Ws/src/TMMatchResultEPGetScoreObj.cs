/*
 * Reads the EP high score result of the last match from Work. Init sets every number and the gauge
 * to zero and waits for each bonus row's own Init. PlayAnimation counts up the team EP while the
 * gauge fills, then plays the bonus rows one after another. It finishes by counting up the total
 * and stopping all count-up sounds. Init must run before PlayAnimation, because the target values
 * are stored there.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ws.WorkData;

/// <summary>
/// 今回の試合で獲得したEP: 自チームのEP、ボーナス(戦力差・連勝・敗戦減)、合計を順に数え上げ、
/// 両チームのEPの割合をゲージで見せる.
/// </summary>
public class TMMatchResultEPGetScoreObj : TMObj
{
	/// <summary>
	/// 自チームと相手チームのEPの割合のゲージ
	/// </summary>
	[Serializable]
	public class EPGauge
	{
		public Image imageGauge;
		public GameObject objParticle;

		public void SetActiveParticle(bool isActive)
		{
			objParticle.SetActive(isActive);
		}
	}

	public EPGauge epGauge = new EPGauge();
	public Text textEP;			// 自チームのEP
	public Text textTotalEP;	// 合計
	public TMMatchResultEPGetScoreBonusObj bonusMatchPowerGap;	// 戦力差ボーナス
	public TMMatchResultEPGetScoreBonusObj bonusWinningStreak;	// 連勝ボーナス
	public TMMatchResultEPGetScoreBonusObj bonusLoseDown;		// 敗戦による減少

	private const float TIME_COUNT = 0.5f;
	private const string FORMAT_LOSE_DOWN = "-{0}";

	private uint _selfEp;
	private uint _totalEp;
	private float _gaugeRate;

	public IEnumerator Init()
	{
		var result = Work.Result.Mode.Tm.EndMatch.EpHiScoreResult;
		_selfEp = result.SelfEp;
		_totalEp = result.TotalEp;
		uint allEp = result.SelfEp + result.RivalEp;
		// Own share of both teams' EP: 300 against 100 gives 300 / 400 = 0.75. With no EP on
		// either side, the gauge stays empty instead of dividing by zero.
		_gaugeRate = (allEp > 0) ? (float)result.SelfEp / allEp : 0f;

		textEP.text = 0.ToString();
		textTotalEP.text = 0.ToString();
		epGauge.imageGauge.fillAmount = 0f;
		epGauge.SetActiveParticle(false);

		// 各行の見出しはプレハブのまま
		yield return bonusMatchPowerGap.Init(bonusMatchPowerGap.textTitle.text, result.MatchPowerGapBonusRate, result.MatchPowerGapBonusEp);
		yield return bonusWinningStreak.Init(bonusWinningStreak.textTitle.text, result.WinningStreakBonusRate, result.WinningStreakBonusEp);
		// The lose-down amount is shown with a leading minus through this format.
		yield return bonusLoseDown.Init(bonusLoseDown.textTitle.text, result.LoseDownRate, result.LoseDownEp, FORMAT_LOSE_DOWN);
	}

	public IEnumerator PlayAnimation()
	{
		// 自チームのEPとゲージ(数え上げの間 EP ゲージの音)
		Coroutine gauge = StartCoroutine(PlayGauge());
		yield return SimpleAnimation.CountUpNumber(SimpleAnimation.EaseType.linear, textEP, TIME_COUNT, 0, _selfEp, null, 0f, true, SimpleAnimation.dicSEAnimEpDefault);
		// The gauge and the count both last TIME_COUNT, and waiting on both keeps the bonus rows
		// from starting early.
		yield return gauge;

		// ボーナスを順に
		yield return bonusMatchPowerGap.PlayAnimation();
		yield return bonusWinningStreak.PlayAnimation();
		yield return bonusLoseDown.PlayAnimation();

		// 合計
		yield return SimpleAnimation.CountUpNumber(SimpleAnimation.EaseType.linear, textTotalEP, TIME_COUNT, 0, _totalEp, null, 0f, true, SimpleAnimation.dicSEAnimLevelDefault);
		SimpleAnimation.StopSEAll();
	}

	private IEnumerator PlayGauge()
	{
		epGauge.SetActiveParticle(true);
		float time = 0f;
		while (time < TIME_COUNT)
		{
			time += Time.deltaTime;
			// The fill ramps linearly up to _gaugeRate. Min keeps the last frame from passing it
			// when deltaTime overshoots.
			epGauge.imageGauge.fillAmount = _gaugeRate * Mathf.Min(time / TIME_COUNT, 1f);
			yield return null;
		}
	}
}
