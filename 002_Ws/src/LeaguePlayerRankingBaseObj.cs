/*
 * Builds the card ranking list from data that LeaguePlayerRankingController prepared in
 * LeagueDataManager. init hides the view and applies the shared ranking title sprite. It sets the
 * title text and point label from the ranking category, then destroys the old rows. It creates one
 * row per entry in _userCardRankingWork, in that collection's order, and shows the view again at
 * the end. OnClickBack plays the cancel sound and asks the scene manager to go back.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws;
using System.Collections;

/// <summary>
/// リーグ選手ランキングオブジェクト
/// </summary>
public class LeaguePlayerRankingBaseObj : MonoBehaviour
{
    /// <summary>プレイヤーランキング親 </summary>
    public GameObject _objLoopTop;
    /// <summary>1レコード分 </summary>
    public GameObject _objLoopItem;
    /// <summary>プレイヤーランキング スクロールビュー </summary>
    public ScrollRect _scrRanking;
    /// <summary>画像 Title背景</summary>
    public Image _imgTitleBg;
    /// <summary>テキスト Titleテキスト名</summary>
    public Text _txtTitle;
    /// <summary>テキスト 項目名(得点・アシスト)</summary>
    public Text _txtLabelPoint;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public IEnumerator init()
    {
        // The view stays transparent while rows are built and becomes visible again at the end of
        // init.
        gameObject.GetComponent<CanvasGroup>().alpha = 0.0f;

        // タイトル背景
        _imgTitleBg.SetSpriteAndEnabled(LeagueDataManager._spriteMainRankingTitle);

        string strTitle = string.Empty;

        // カテゴリに応じて変更を加える
        switch(LeagueDataManager._targetRankingCategory)
        {
            // SCORER, ASSIST and MVP each get their own title text. MVP reuses the goal label.
            case CSDEF.LEAGUE.CARD_RANKING_CAT.SCORER :
                strTitle = "得点ランキング";
                _txtLabelPoint.text = "得点";
                break;

            case CSDEF.LEAGUE.CARD_RANKING_CAT.ASSIST :
                strTitle = "アシストランキング";
                _txtLabelPoint.text = "アシスト";
                break;

            case CSDEF.LEAGUE.CARD_RANKING_CAT.MVP :
                strTitle = "MVPランキング";
                _txtLabelPoint.text = "得点";
                break;

            // An unknown category clears the title and leaves the point label as it was in the
            // prefab.
            default:
                strTitle = string.Empty;
                break;
        }

        _txtTitle.text = strTitle;

        // 対戦情報リストを削除する
        foreach (Transform n in _objLoopTop.transform)
        {
            // Destroy is deferred to the end of the frame, so the old rows are still present
            // during this loop.
            GameObject.Destroy(n.gameObject);
        }

        // プレイヤーランキング情報を更新する
        foreach (WorkData.Result.Mode.League.CardRankingWork cardRank in LeagueDataManager._userCardRankingWork)
        {
            // プレファブからオブジェクト生成しつつ情報をオブジェクトに格納
            GameObject objLoopItem = (GameObject) Instantiate(
                _objLoopItem,
                _objLoopTop.transform,
                false);

            // The MVP icon is turned off first, because only rows with Rank 1 turn it back on.
            // Every entry whose Rank equals 1 gets the icon.
            LeaguePlayerRankingInfo objScript = objLoopItem.GetComponent<LeaguePlayerRankingInfo>();

            // MVP先頭アイコンを初期化
            objScript._objMvpIcon.SetActive(false);

            // 1位だったらMVPカードにする

            if (cardRank.Rank == 1) {
                objScript._objMvpIcon.SetActive(true);
            }

            // ランキング
            objScript._txtRank.text = "" + cardRank.Rank;

            // カード画像
            // カード取得
            objScript._objCardView.SetCard(CardUtil.DisguiseCardId(cardRank.Card.CardId, true), cardRank.Card.IsKira, null);

            // カード名
            objScript._txtCardName.text = CardUtil.DisguiseCardNickName(cardRank.Card.CardId, true);

            // Lv
            objScript._txtCardLv.text = "Lv." + cardRank.Card.Level;

            // 勝ち点 = 得点 or アシスト
            if(LeagueDataManager._targetRankingCategory == CSDEF.LEAGUE.CARD_RANKING_CAT.ASSIST){
                // Only ASSIST shows assists, and every other category shows the total goals.
                objScript._txtWinPoint.text = "" + cardRank.TotalAssist;
            }
            else{
                objScript._txtWinPoint.text = "" + cardRank.TotalGoal;
            }

            // 獲得EP
            objScript._txtGetEp.text = "" + cardRank.TotalEp;

            // エンブレム
            TextureLoader.EmblemAgent.ExecSprite(
                tex => objScript._imgEmblemIcon.SetSpriteAndEnabled(tex),
                cardRank.Team.EmblemId, true);

            // 自分が所属しているチーム名
            objScript._txtTeamName.text = cardRank.Team.TeamName;
        }

        gameObject.GetComponent<CanvasGroup>().alpha = 1.0f;

        // init never yields before this point, so it completes in a single step.
        yield break;
    }

    // ---------------

    /// <summary>
    /// HEADER 戻るボタン押下時
    /// </summary>
    public void OnClickBack()
    {
        // The cancel sound plays before the back request is made.
        USnd.AudioManager.Play(SoundManager.SE_CANCEL, -1f);
        SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Back);
    }
}
