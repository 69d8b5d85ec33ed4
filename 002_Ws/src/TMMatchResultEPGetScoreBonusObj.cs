/*
 * Animates one EP bonus row of the match result. Init sets the title and shows zero EP and 0%.
 * PlayAnimation then either counts the EP up and shows the rate, or dims the row when no EP was
 * earned.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TMMatchResultEPGetScoreBonusObj : MonoBehaviour
{
	public Animator		animatorCheck;		//チェックアニメーション
	public Animator		animatorRate;		//レートアニメーション
	public Text			textTitle;			//タイトル
	public Text			textRate;			//レート
	public Text			textEP;				//EP
	private uint		_rate;				//レート
	private uint		_ep;				//EP

	private const string FORMAT_RATE	= "{0}%";
	private string		_format;				//フォーマット

	//---------------------------------------------

	public IEnumerator		Init( string title, uint rate, uint ep, string format = null )
	{
		textTitle.text	= title;
		_rate			= rate;
		_ep				= ep;
		_format			= format;

		//----------------

		//文字列設定
		textEP.text		= 0.ToString();
		// Starts from 0 and 0% so that PlayAnimation can count up from there.
		textRate.text	= string.Format( FORMAT_RATE, 0 );

		yield return null;
	}

	public IEnumerator		PlayAnimation()
	{
		//ポイント獲得の場合のみ再生
		if( _ep > 0 )
		{
			//チェックアニメーション
			if( animatorCheck != null )
			{
				animatorCheck.SetTrigger( "start" );
			}
			
			//レートアニメーション
			if( animatorRate != null )
			{
				animatorRate.SetTrigger( "start" );
			}

			//コイン獲得SE
			USnd.AudioManager.Play( SoundManager.SE_CARD_GET );

			//増加
			Coroutine	coroutine;

			// Counts textEP up from 0 to _ep in the stored format. The rate text is set 0.1
			// seconds in; for example, a rate of 15 shows as 15%.
			coroutine	= StartCoroutine( SimpleAnimation.CountUpNumber( SimpleAnimation.EaseType.linear, textEP, 0.2f, 0, _ep, _format,  0.0f, true, SimpleAnimation.dicSEAnimLevelDefault ) );

			yield return new WaitForSeconds( 0.1f );

			textRate.text	= string.Format( FORMAT_RATE, _rate );

			yield return coroutine;

			// Stops any sound effects still playing from the count once it ends.
			SimpleAnimation.StopSEAll();
		}
		else
		{
			yield return new WaitForSeconds( 0.1f );

			//半透明に表示
			SetColor( this.gameObject, 0.5f );

			yield return new WaitForSeconds( 0.1f );
		}
	}

	//一気に色設定
	private void	SetColor( GameObject parent, float rate )
	{
		// Multiplies the RGB of each Image and Text color by rate, on this object and on all its
		// descendants, recursively. At 0.5, a white element becomes mid grey.
		if( parent == null ) return;

		//----------

		//コンポーネントからImageを探して設定
		Image	image	= parent.GetComponent<Image>();
		if( image != null )
		{
			image.color	= new Color( image.color.r * rate, image.color.g * rate, image.color.b * rate );
		}

		//コンポーネントからTextを探して設定
		Text	text	= parent.GetComponent<Text>();
		if( text != null )
		{
			text.color	= new Color( text.color.r * rate, text.color.g * rate, text.color.b * rate );
		}

		//子供のGameObjectを探索
		foreach( Transform childTransform in parent.transform )
		{
			SetColor( childTransform.gameObject, rate );
		}
	}
}
