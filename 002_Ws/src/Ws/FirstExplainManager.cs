/*
 * Shows each screen's explanation pages once per device. ShowExplain checks the saved flag or the
 * development override, then reads the page titles and messages from the FirstExplain master. It
 * opens one OK-only dialog per non-empty page, waits for each to close, and then saves the flag.
 * IsActive is true only while those pages are running.
 */
using System.Collections;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Ws
{
	/// <summary>
	/// 初回説明管理.
	/// 初めて開いた画面で、その画面の説明(マスター FirstExplain の各ページ)をダイアログで順に見せる.
	/// 見せたかどうかは端末に保存する(LocalSaveData の初回説明フラグ).
	/// </summary>
	public class FirstExplainManager : SingletonMonoBehaviour<FirstExplainManager>
	{
		/// <summary>
		/// 画面ごとの説明ID(マスター FirstExplain の id).
		/// </summary>
		public enum Screens : uint
		{
			TOP_STAMPDECK = 14,	// スタンプデッキ
		}

		/// <summary>
		/// 説明を表示中.
		/// </summary>
		public bool IsActive { get; private set; }

		void Awake()
		{
			if( !SetupUniqueComponent() )
			{
				return;
			}
		}

		public static bool IsAlreadyDisp( uint explainId )
		{
			return LocalSaveData.LoadFirstExplainFlag( explainId );
		}

		/// <summary>
		/// 表示済みでも説明を表示する設定か(開発用).
		/// </summary>
		public static bool IsForceDisp()
		{
			return ConfigManager.Dev().IsForceDispFirstExplain;
		}

		/// <summary>
		/// まだ見せていなければ説明を表示し、閉じるまで待つ.
		/// </summary>
		public static IEnumerator ShowExplain( uint explainId )
		{
			// A forced display still runs through to the save at the end.
			if( IsAlreadyDisp( explainId ) && !IsForceDisp() )
			{
				yield break;
			}
			MasterFirstExplain master = MasterData.FirstExplain[ (int)explainId ];
			if( !master.Exists() )
			{
				yield break;
			}
			Instance.IsActive = true;
			ReadOnlyCollection<string> titles = master.GetTitles();
			ReadOnlyCollection<string> msgs = master.GetMsgs();
			// titles is read with the same index, so it needs at least as many entries as msgs.
			for( int i = 0; i < msgs.Count; ++i )
			{
				// 空のページは使わない.
				if( string.IsNullOrEmpty( msgs[ i ] ) )
				{
					continue;
				}
				DialogManager.Instance.ShowDialog( msgs[ i ], DialogManager.TemplateType.OkOnly, titles[ i ] );
				yield return new WaitWhile( () => DialogManager.Instance.IsActive() );
			}
			// The flag is saved only after the last page closes; a master row that does not exist
			// returns earlier, with IsActive never set and nothing saved.
			LocalSaveData.SaveFirstExplainFlag( explainId );
			Instance.IsActive = false;
		}
	}

	/// <summary>
	/// 説明を出す場面(マスター FirstExplain の id).
	/// </summary>
	public enum eFirstExplainTiming : uint
	{
		SupporterRentSetting = 15,	// サポーター(レンタル)設定
	}
}
