/*
 * Plays back a match built from the viewer's edited teams and returns to the menu when the user
 * backs out. Run waits for MatchParam's match config, copies the seed and both teams' edit data
 * into the AI init data, and fills the config's match, model, card and account data. It then
 * repeatedly creates a match component object and drives the stage manager through StageIds via
 * setNextStage. A touch with three or more fingers calls Back, which sets mHalt and retires the
 * stage manager; Run then stops looping and invokes the back action given to Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using match.stage;
using static CSDEF;
using TEAM_SIDE = S2MatchDef.Side;

namespace match_viewer
{
    /// <summary>
    /// MatchView.
    /// </summary>
    public class MatchView : ViewBase
    {
        /// <summary>
        /// Name of the GameObject created for each playback; Run also looks it up by this name
        /// while halting.
        /// </summary>
        private static readonly string MatchComponentName = "match_component_obj";
        /// <summary>
        /// Stages are requested in this order. mStageIndex counts how many have been requested, and
        /// reaching the array length (4) ends one playback.
        /// </summary>
        private static readonly string[] StageIds = { "Blank", "MatchPlayback", "MatchPlayback", "MatchQuit" };

        [SerializeField]
        private Text mSeedText;

        private int mStageIndex = 0;

        /// <summary>
        /// Set once by Back and cleared by Run just before it calls the back action.
        /// </summary>
        private bool mHalt = false;

        private Action mOnBackAction;

        private MatchParam mMatchParam;

        public void Init(Action onBackAction) {
            mOnBackAction = onBackAction;
            // Captured at Init, so Init must run after MatchParam.Init. Run and the apply methods
            // use this reference.
            mMatchParam = MatchParam.Instance;
        }

        public void StartGame()
        {
            StartCoroutine(Run());
        }

        private void Update()
        {
            // マルチタップ
            if (Input.touchCount >= 3)
            {
                Back();
            }
        }

        private IEnumerator Run()
        {
            MatchParam param = MatchParam.Instance;
            // Polls each frame until other code assigns the match config.
            while (param.mMatchConfig == null) { yield return 0; }
            match.MatchConfig config = param.mMatchConfig;

            mMatchParam.mAIParam.mEditData.match.uRandSeed = mMatchParam.mData.mSeed;
            ApplyToAIDataFromUserEditData((int)TEAM_SIDE.HOME);
            ApplyToAIDataFromUserEditData((int)TEAM_SIDE.AWAY);
            // ApplyConfigData runs as a nested coroutine, so config.AI is assigned and the seed
            // label is set only after it finishes, including its sprite load.
            yield return StartCoroutine(ApplyConfigData(CSDEF.CONST.MATCH_MEMBER_MAX));
            config.AI = mMatchParam.mAIParam.mEditData;
            SetInfo(param);

            while (true)
            {
                if (mHalt)
                {
                    // Each check yields at most one frame while the named object still exists.
                    // After the checks the back action runs and the coroutine ends.
                    if (GameObject.Find("match")) { yield return null; }
                    if (GameObject.Find("match sync")) { yield return null; }
                    if (GameObject.Find(MatchComponentName)) { yield return null; }
                    mHalt = false;
                    if (mOnBackAction != null)
                    {
                        mOnBackAction();
                    }
                    yield break;
                }

                // Keeps the screen awake during playback.
                Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;

                if (config == null)
                {
                    yield return 0;
                    continue;
                }

                // 試合Object生成
                GameObject obj = new GameObject(MatchComponentName);
                obj.transform.parent = transform;
                obj.transform.localPosition = new Vector3(0, 0, 0);
                obj.transform.localEulerAngles = new Vector3(0, 0, 0);
                obj.transform.localScale = new Vector3(0, 0, 0);
                match.MatchComponent component = obj.AddComponent<match.MatchComponent>();
                // The component reads this config. The loop below waits for a
                // MatchStageManComponent to appear in the scene before stepping through the
                // stages.
                component.MatchConfig = config;

                while (true)
                {
                    MatchStageManComponent man = FindObjectOfType<MatchStageManComponent>();
                    if (man == null) { yield return 0; continue; }

                    mStageIndex = 0;
                    setNextStage(man);
                    // Waits while the stage callbacks advance mStageIndex, or until Back sets
                    // mHalt.
                    while (mStageIndex < StageIds.Length)
                    {
                        if (mHalt)
                        {
                            break;
                        }
                        yield return 0;
                    }

                    // Destroy is deferred to the end of the frame. Unity's overloaded null check
                    // on man and component only becomes true once destruction completes, and the
                    // loop below waits for that.
                    Destroy(obj);

                    // 完全に削除されるまで待つ
                    while ((man != null) || (component != null))
                    {
                        yield return 0;
                    }

                    break;
                }

                // The PlaybackConfig is destroyed immediately, with asset destruction allowed by
                // the true argument. The outer loop then starts another playback unless mHalt was
                // set.
                DestroyImmediate(config.PlaybackConfig, true);
            }
        }

        private void setNextStage(MatchStageManComponent man)
        {
            // Once all stages are requested, further calls do nothing.
            if (mStageIndex >= StageIds.Length) { return; }
            if (man == null)
            {
                // 進まないようにインデックスを最大値に
                mStageIndex = StageIds.Length;
                return;
            }
            // If the first callback runs while mStageIndex is 1 (only "Blank" requested so far),
            // it forces one more stage change and reveals the seed label. The second callback
            // chains the next request, so each callback moves on to the following StageIds entry.
            man.SetNextStage(new StageID() { ID = StageIds[mStageIndex] }, () =>
            {
                if (mStageIndex == 1)
                {
                    man.ChangeStage();
                    mSeedText.gameObject.SetActive(true);
                }
            }, () =>
            {
                setNextStage(man);
            });
            mStageIndex++;
            man.ChangeStage();
        }

        private void SetInfo(MatchParam param)
        {
            mSeedText.text = param.mAIParam.mEditData.match.uRandSeed.ToString();
            // The seed label starts hidden and is shown by the stage callback in setNextStage.
            mSeedText.gameObject.SetActive(false);
        }

        private void Back()
        {
            // The touch check fires every frame while three fingers are down, so every trigger
            // after the first is ignored.
            if (mHalt) { return; }
            mHalt = true;
            MatchStageMan.Retire();
        }

        private void OnDestroy()
        {
            // Drops the back action so the destroyed view no longer holds the closure.
            mOnBackAction = null;
        }

        public override void OnChange()
        {

        }

        public override Views.ViewName GetViewName()
        {
            return Views.ViewName.MATCH;
        }

        /// <summary>
        /// ApplyToAIDataFromUserEditData.
        /// </summary>
        private void ApplyToAIDataFromUserEditData(int side)
        {
            // Copies one side's user edits into the AI init data. Card slots for a side form a
            // contiguous block at side * MATCH_MEMBER_MAX + i, so home comes first and away
            // follows.
            MatchViewerData.Team team = mMatchParam.GetTeam(side);
            mMatchParam.mAIParam.mEditData.match.uRandSeed = mMatchParam.mData.mSeed;
            mMatchParam.mAIParam.mEditData.aFormation[side].nID = team.mFormationId;
            // Each side has two plan values; for side 1, the offensive plan goes to index 2 and
            // the aggressive plan to index 3.
            mMatchParam.mAIParam.mEditData.match.auMemberChangePlan[side * 2] = team.mPlanOffensive;
            mMatchParam.mAIParam.mEditData.match.auMemberChangePlan[side * 2 + 1] = team.mPlanAggressive;
            for (int i = 0; i < CSDEF.CONST.MATCH_MEMBER_MAX; i++)
            {
                MatchViewerData.Player player = team.mPlayers[i];
                int index = side * CSDEF.CONST.MATCH_MEMBER_MAX + i;
                mMatchParam.mAIParam.mEditData.aCardPlayer[index].uCardID = player.mCardId;
                mMatchParam.mAIParam.mEditData.aCardPlayer[index].uLevel = player.mCardLv;
                mMatchParam.mAIParam.mEditData.aCardPlayer[index].uTeamRole = player.mTeamRole;
                // 必殺限定
                mMatchParam.mMatchConfig.MatchData.TeamsData[side].PlayersData[i].Glitter.ID = player.mKira;

                // Parameters are looked up from card ID and level, with the kira flag true
                // whenever mKira is non-zero. Each returned entry overwrites auParam at the enum's
                // integer index; entries not returned keep their earlier values.
                Dictionary<CSDEF.CARD.PARAM, uint> dic = Ws.CardUtil.GetParamsDic(player.mCardId, (uint)player.mCardLv, (player.mKira != 0) ? true : false, false, CSDEF.CARD.ROLE.NONE);
                foreach (CSDEF.CARD.PARAM param in dic.Keys)
                {
                    mMatchParam.mAIParam.mEditData.aCardPlayer[index].auParam[(int)param] = dic[param];
                }

                // Three skill slots: an ID of -1 resets the slot with Init; otherwise ID and level
                // are copied.
                for (int s = 0; s < 3; s++)
                {
                    var skill = player.mSkills[s];
                    if (skill.mID == -1)
                    {
                        mMatchParam.mAIParam.mEditData.aCardPlayer[index].aSpSkill[s].Init();
                    }
                    else
                    {
                        mMatchParam.mAIParam.mEditData.aCardPlayer[index].aSpSkill[s].nID = skill.mID;
                        mMatchParam.mAIParam.mEditData.aCardPlayer[index].aSpSkill[s].uLevel = skill.mLv;
                    }
                }

                for (int k = 0; k < 4; k++)
                {
                    var sense = player.mSenses[k];
                    // Four sense slots: a positive ID is copied (ID only, no level), and zero or
                    // negative resets the slot.
                    if (sense.mID > 0)
                    {
                        mMatchParam.mAIParam.mEditData.aCardPlayer[index].aKnack[k].nID = sense.mID;
                    }
                    else
                    {
                        mMatchParam.mAIParam.mEditData.aCardPlayer[index].aKnack[k].Init();
                    }
                }
            }
        }

        /// <summary>
        /// ApplyConfigData.
        /// </summary>
        /// <returns>The config data.</returns>
        /// <param name="playerNum">Player number.</param>
        private IEnumerator ApplyConfigData(int playerNum)
        {
            { // 11人試合の時は変更する必要あり

                // Reads the AI init data assembled by ApplyToAIDataFromUserEditData, so both sides
                // must be applied first. playerNum is the per-side count behind the same side *
                // playerNum + order indexing.
                match.data.MatchData data = MatchParam.Instance.mMatchConfig.MatchData;

                for (int side = 0; side < 2; ++side)
                {
                    match.data.MatchTeamData teamData = data.TeamsData[side];
                    for (int order = 0; order < playerNum; ++order)
                    {
                        var playerNo = side * playerNum + order;
                        teamData.PlayersData[order].CardID.ID = mMatchParam.mAIParam.mEditData.aCardPlayer[playerNo].uCardID;
                        teamData.PlayersData[order].PositionClass = mMatchParam.mAIParam.mEditData.aCardPlayer[playerNo].eRole4;
                    }
                }
            }

            var homeTeamData = MatchParam.Instance.mMatchConfig.HomePlayerModels;
            for (int order = 0; order < playerNum; ++order)
            {
                var playerNo = order;

                var teamRole = mMatchParam.mAIParam.mEditData.aCardPlayer[playerNo].uTeamRole;
                int exp = (int)CSDEF.CARD.TEAM_ROLE.CAPTAIN;
                // The captain flag is the bit at position CAPTAIN in uTeamRole. The captain and
                // keeper flags are only ever set to true here, never cleared, so a model keeps any
                // true flag it already had.
                if (((teamRole >> exp) & 1) != 0)
                {
                    homeTeamData[playerNo].IsCaptain = true;
                }

                if (mMatchParam.mAIParam.mEditData.aCardPlayer[playerNo].eRole4 == CSDEF.CARD.ROLE4.GK)
                {
                    homeTeamData[playerNo].IsKeeper = true;
                }

                // Only home models receive a uniform ID in this method.
                homeTeamData[playerNo].UniformID = "u0108";
            }

            // AWAY
            var awayTeamData = MatchParam.Instance.mMatchConfig.AwayPlayerModels;
            for (int order = 0; order < playerNum; ++order)
            {
                // Away players occupy the second block of AI slots, starting at playerNum, while
                // the away model array is indexed from zero.
                var playerNo = playerNum + order;

                var teamRole = mMatchParam.mAIParam.mEditData.aCardPlayer[playerNo].uTeamRole;
                int exp = (int)CSDEF.CARD.TEAM_ROLE.CAPTAIN;
                if (((teamRole >> exp) & 1) != 0)
                {
                    awayTeamData[order].IsCaptain = true;
                }

                if (mMatchParam.mAIParam.mEditData.aCardPlayer[playerNo].eRole4 == CSDEF.CARD.ROLE4.GK)
                {
                    awayTeamData[order].IsKeeper = true;
                }
            }

            {
                match.data.MatchCardData[] cardData = MatchParam.Instance.mMatchConfig.MatchData.CardData;
                for (int side = 0; side < 2; ++side)
                {
                    for (int order = 0; order < playerNum; ++order)
                    {
                        var playerNo = side * playerNum + order;
                        var cardId = mMatchParam.mAIParam.mEditData.aCardPlayer[playerNo].uCardID;
                        // Card data is indexed by the combined slot number, so it must hold 2 *
                        // playerNum entries. Names, number, foot and grade come from the master
                        // card table.
                        cardData[playerNo].ID.ID = cardId;
                        cardData[playerNo].PlayerName = Ws.MasterData.Card[cardId].CardFullName;
                        cardData[playerNo].PlayerShortName = Ws.MasterData.Card[cardId].CardNickName;
                        cardData[playerNo].UniformNumber = (int)Ws.MasterData.Card[cardId].CardNumber;
                        cardData[playerNo].DominantFoot = Ws.MasterData.Card[cardId].StrongerLegId;
                        cardData[playerNo].Grade = Ws.MasterData.Card[cardId].CardGrade;
                        cardData[playerNo].CardID = cardId;
                        cardData[playerNo].PlayerName = null;
                        cardData[playerNo].BGImage = null;
                        cardData[playerNo].CutinImage = null;
                    }
                }
            }

            { // キラ情報
                match.data.MatchData matchData = MatchParam.Instance.mMatchConfig.MatchData;
                // If LoadAssetAsync returns null, the glitter image is left unchanged; the bundle
                // is unloaded in both cases.
                AssetBundles.AssetBundleLoadAssetOperation asyncKira = Ws.AsBundleManager.LoadAssetAsync("ws/menu/menu_common", "Obj_eff_card_kira_small", typeof(Sprite));
                if (asyncKira != null)
                {
                    yield return StartCoroutine(asyncKira);
                    matchData.GlitterData[0].Image1 = asyncKira.GetAssetSprite();
                }
                Ws.AsBundleManager.UnloadAssetBundle("ws/menu/menu_common");
            }

            { // 各アカウント情報
                match.data.MatchData matchData = MatchParam.Instance.mMatchConfig.MatchData;
                for (int order = 0; order < playerNum; ++order)
                {
                    // Each account row takes the nickname of the card in the same slot: home at
                    // order, away at order + playerNum.
                    uint cardID = mMatchParam.mAIParam.mEditData.aCardPlayer[order].uCardID;
                    matchData.AccountData[order].AccountName = Ws.MasterData.Card[cardID].CardNickName;
                    cardID = mMatchParam.mAIParam.mEditData.aCardPlayer[order + playerNum].uCardID;
                    matchData.AccountData[order + playerNum].AccountName = Ws.MasterData.Card[cardID].CardNickName;
                }
            }

            yield return null;
        }
    }
}
