/*
 * Setup shows the current team from Work.User.Team, then loads user stats and lists each category
 * and value on its own line. Each button sends one change through WebApiManager inside busyProc,
 * which holds IsBusy during the request and redraws the team fields from Work afterwards. The
 * emblem, uniform and country buttons step to the next owned or listed id, wrapping to the first.
 * The team name is checked for NG words before it is sent. IsBusy also makes the controller's back
 * key refuse.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using Ws.Net;
using Ws.Net.User;
using Ws.WorkData;

/// <summary>
/// ユーザー情報画面
/// チーム名・エンブレム・ユニフォーム・国を変更して送り、プレイヤー統計を表示する
/// </summary>
public class UserInfoMainBaseObj : MonoBehaviour
{
	[SerializeField] private InputField	_ipTeamName;
	[SerializeField] private InputField	_ipShortTeamName;
	[SerializeField] private Text		_txtTeamNameError;
	[SerializeField] private Text		_txtEmblemId;
	[SerializeField] private Text		_txtUniformId;
	[SerializeField] private Text		_txtCountry;
	[SerializeField] private Text		_txtStats;

	public bool IsBusy { get; private set; }

	/// <summary>
	/// 統計を取得して表示
	/// </summary>
	public IEnumerator Setup()
	{
		IsBusy = true;
		_txtTeamNameError.gameObject.SetActive( false );
		// Drawn before the stats request, so the team is visible while the stats load.
		dispTeam();

		yield return WebApiManager.Request<GetUserStats>( null, true, true );
		var text = new StringBuilder();
		foreach( var stats in Work.Result.User.GetUserStats.UserStats )
		{
			text.AppendFormat( "{0} : {1}\n", stats.UserStatsCat, stats.Value );
		}
		_txtStats.text = text.ToString();
		IsBusy = false;
	}

	private void dispTeam()
	{
		var team = Work.User.Team;
		_ipTeamName.text = team.TeamName;
		_ipShortTeamName.text = team.ShortTeamName;
		_txtEmblemId.text = team.EmblemId.ToString();
		_txtUniformId.text = team.HomeUniform.UniformId.ToString();
		_txtCountry.text = MasterData.Country.Exists( team.CountryId ) ? MasterData.Country[team.CountryId].CountryName : string.Empty;
	}

	//----------------------------------------------------
	// [Button] チーム名: 禁止ワードを確認してから送る
	//----------------------------------------------------
	public void OnClickTeamName()
	{
		if( IsBusy ) return;
		StartCoroutine( busyProc( setTeamNameProc() ) );
	}

	private IEnumerator setTeamNameProc()
	{
		yield return WebApiManager.Request<CheckNgWord>( new CheckNgWord() {
			CheckWord = _ipTeamName.text + _ipShortTeamName.text,
			Lang = (int)LocalSaveData.LoadLanguage(),
		}, true, true );
		if( !Work.Result.User.CheckNgWord.IsOk )
		{
			USnd.AudioManager.Play( SoundManager.SE_NG );
			_txtTeamNameError.text = TextResources.GetText( "TXT_TU__00022" );
			_txtTeamNameError.gameObject.SetActive( true );
			// On failure nothing is sent; busyProc still redraws, which puts the stored names back
			// into the inputs.
			yield break;
		}
		_txtTeamNameError.gameObject.SetActive( false );
		USnd.AudioManager.Play( SoundManager.SE_OK );
		yield return WebApiManager.Request<SetUserTeamName>( new SetUserTeamName() {
			TeamName = _ipTeamName.text,
			ShortTeamName = _ipShortTeamName.text,
		}, true, true );
	}

	//----------------------------------------------------
	// [Button] エンブレム: 所持エンブレムの次
	//----------------------------------------------------
	public void OnClickEmblem()
	{
		if( IsBusy ) return;
		var ids = new List<uint>();
		foreach( var emblem in Work.User.EmblemIds )
		{
			ids.Add( emblem.Id );
		}
		// With nothing owned, there is no sound and no request.
		if( ids.Count == 0 ) return;
		USnd.AudioManager.Play( SoundManager.SE_OK );
		StartCoroutine( busyProc( WebApiManager.Request<SetUserEmblem>( new SetUserEmblem() {
			EmblemId = (int)nextId( ids, Work.User.Team.EmblemId ),
		}, true, true ) ) );
	}

	//----------------------------------------------------
	// [Button] ユニフォーム: ホームを所持ユニフォームの次に（他はそのまま）
	//----------------------------------------------------
	public void OnClickUniform()
	{
		if( IsBusy ) return;
		var ids = new List<uint>();
		foreach( var uniform in Work.User.UniformIds )
		{
			ids.Add( uniform.Id );
		}
		if( ids.Count == 0 ) return;
		USnd.AudioManager.Play( SoundManager.SE_OK );
		// Only the home uniform id changes; the socks, colors and the whole away kit are sent back
		// as they are.
		var home = Work.User.Team.HomeUniform;
		var away = Work.User.Team.AwayUniform;
		StartCoroutine( busyProc( WebApiManager.Request<SetUserUniform>( new SetUserUniform() {
			HomeUniformId = nextId( ids, home.UniformId ),
			HomeSocksUniformId = home.SocksUniformId,
			HomeMainColorId = home.MainColorId,
			HomeSubColorId = home.SubColorId,
			AwayUniformId = away.UniformId,
			AwaySocksUniformId = away.SocksUniformId,
			AwayMainColorId = away.MainColorId,
			AwaySubColorId = away.SubColorId,
		}, true, true ) ) );
	}

	//----------------------------------------------------
	// [Button] 国: マスターの次の国
	//----------------------------------------------------
	public void OnClickCountry()
	{
		if( IsBusy ) return;
		var ids = new List<uint>();
		foreach( var country in MasterData.Country )
		{
			// Every country in the master is a choice, not just owned ones.
			ids.Add( (uint)country.Id );
		}
		if( ids.Count == 0 ) return;
		USnd.AudioManager.Play( SoundManager.SE_OK );
		StartCoroutine( busyProc( WebApiManager.Request<SetUserCountryId>( new SetUserCountryId() {
			CountryId = nextId( ids, Work.User.Team.CountryId ),
		}, true, true ) ) );
	}

	// 今の次（最後なら先頭）
	private static uint nextId( List<uint> ids, uint now )
	{
		// An id not in the list gives IndexOf -1, so the first id is picked. With ids {3, 5, 9}, 5
		// goes to 9 and 9 wraps to 3.
		return ids[( ids.IndexOf( now ) + 1 ) % ids.Count];
	}

	// 送信中は操作を受け付けず、終わったら表示を更新
	private IEnumerator busyProc( IEnumerator proc )
	{
		IsBusy = true;
		yield return StartCoroutine( proc );
		// dispTeam reads Work after the request, so the screen shows whatever the response left
		// there.
		dispTeam();
		IsBusy = false;
	}

	public void OnClickBack()
	{
		USnd.AudioManager.Play( SoundManager.SE_CANCEL );
		// Set before going back so that the home screen opens with its menu shown.
		MainHomeBaseObj.IsShowMenuDefault = true;
		SceneManager.Instance.RequestScene( SceneManager.Action.Back );
	}
}
