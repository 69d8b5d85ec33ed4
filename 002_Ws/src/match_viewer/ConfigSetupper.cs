/*
 * Builds a new MatchConfig for the match viewer, attaches it to the MatchParam singleton and fills
 * it with fixed test values. Create allocates each sub-object first: the ball and stadium models,
 * the home and away player model arrays, the playback config and the match data. The Set methods
 * run afterwards and reach their targets through MatchParam.Instance.mMatchConfig instead of
 * taking parameters. The playerNum given to Create sizes the model arrays and, in SetMatchData,
 * the per-team player, account and card arrays. Skill and sense tables are filled from the
 * MasterData card tables.
 */
using UnityEngine;
using match;
using match.data;
using model3d;
using static CSDEF.SPSKILL;
using static CSDEF.CARD;
using static CSDEF.MATCH3D;
using Ws;
using match.defines;

namespace match_viewer
{
    public class ConfigSetupper : MonoBehaviour
    {
        private readonly int BallID = 18;	// 白黒ボールのID
        private readonly string BillBoardTextureName = "garvetra";	// 看板の画像名
        private readonly int UserID = 211;	// 使用するプレイヤーのユーザーID
        private readonly int EPNum = 11; // EPノルマ数
        private readonly int MaxEP = 10000;	// EPゲージの最大値

        /// MatchConfigをMatchParamに格納
        public void Create(int playerNum)
        {
            // MatchConfigインスタンス作成
            var matchConfig = ScriptableObject.CreateInstance<MatchConfig>();
            // Calling Create again puts a new MatchConfig on the singleton, so anything still
            // holding the previous config keeps its old values.
            var matchParam = MatchParam.Instance;
            matchParam.mMatchConfig = matchConfig;

            matchConfig.BallModel = ScriptableObject.CreateInstance<BallModelConfig>();
            matchConfig.StadiumModel = ScriptableObject.CreateInstance<StadiumModelConfig>();
            // A playerNum of 0 gives empty arrays and skips every per-player loop here and in
            // SetMatchData, while a negative value makes this allocation throw.
            matchConfig.HomePlayerModels = new PlayerModelConfig[playerNum];
            matchConfig.AwayPlayerModels = new PlayerModelConfig[playerNum];
            for (int i = 0; i < playerNum; i++)
            {
                matchConfig.HomePlayerModels[i] = ScriptableObject.CreateInstance<PlayerModelConfig>();
                matchConfig.AwayPlayerModels[i] = ScriptableObject.CreateInstance<PlayerModelConfig>();
            }

            matchConfig.PlaybackConfig = ScriptableObject.CreateInstance<MatchPlaybackConfig>();

            matchConfig.MatchData = new MatchData();

            SetBallModel();
            SetStadiumModel();
            SetHomePlayerModel();
            SetAwayPlayerModel();
            SetPlaybackConfig();
            SetMatchData(playerNum);
            SetAIVersion();
        }


        private void SetBallModel()
        {
            //---ボールモデルデータ
            BallModelConfig ballModel = MatchParam.Instance.mMatchConfig.BallModel;
            ballModel.BallID = BallID;
        }

        private void SetStadiumModel()
        {
            //---スタジアムモデルデータ
            StadiumModelConfig stadiumModel = MatchParam.Instance.mMatchConfig.StadiumModel;
            stadiumModel.PeriodOfTime = PERIOD_OF_TIME.NONE;
            stadiumModel.BillboardTexture = BillBoardTextureName;
        }

        private void SetHomePlayerModel()
        {
            //---プレイヤーモデルデータ
        }

        private void SetAwayPlayerModel()
        {
        }

        /// <summary>
        /// 再生成するのにアプリケーションの再起動が必要となる情報。
        /// （通常使う需要がない）
        /// </summary>
        private void SetPlaybackConfig()
        {
            //---モデルデータ
            MatchPlaybackConfig pbConfig = MatchParam.Instance.mMatchConfig.PlaybackConfig;

            //---オプションコンポーネント有効化
            pbConfig.Set(true, "match/panel/Option/enable");
            //---カメラ視点切り替えコンポーネント有効化
            pbConfig.Set(true, "match/panel/SwitchCamera/enable");
            //---スピードコンポーネント有効化
            pbConfig.Set(true, "match/panel/SpeedCtrl/enable");
            //---盛り上がりゲージコンポーネント非活性
            pbConfig.Set(false, "match/panel/ExcitementPointVS/enable");
            //---カーソルコンポーネント有効化
            pbConfig.Set(true, "match/panel/PlayerCursor/enable");
            //---選手情報ラベル表示仕様設定
            pbConfig.Set(4, "match/panel/PlayerLabel/LabelType");
            //---再生速度
            pbConfig.Set(2.0f, "match/playback/PlaybackSpeed");

            //---VS情報表示非表示
            pbConfig.Set(false, "match/panel/OptionVS/enable");
            //---レーダー表示非表示
            pbConfig.Set(false, "match/panel/RadarVS/enable");
            //---リバーサルボタン
            pbConfig.Set(true, "match/panel/Challenge/enable");
        }

        /// <summary>
        /// 行動ＡＩのデータ管理クラスではセットアップせずに参照だけする情報。
        /// 実行中に変更しても挙動が保証されていない情報含む。
        /// </summary>
        private void SetMatchData(int playerNum)
        {
            //---試合データ
            MatchData matchData = MatchParam.Instance.mMatchConfig.MatchData;

            //---ゲストモードのユーザーID（使わないIDがいいです）
            matchData.UserID.ID = UserID;

            //---実行するユーザーのチーム（使わないチームがいいです）
            matchData.OurTeamSide = Side.Home;

            //---EPノルマ設定をセット
            matchData.ExcitementPointNorma = new MatchExcitementPointNormaData[EPNum];
            // The thresholds rise as 1, 1000, 2000 and so on, up to 10 * 1000 = 10000 at index 10,
            // so with EPNum 11 the last norma equals MaxEP.
            matchData.ExcitementPointNorma[0].Point = 1;
            for (int n = 1; n < EPNum; ++n)
                matchData.ExcitementPointNorma[n].Point = n * 1000;

            //---EPゲージの最大値
            matchData.MaxExcitementPoint = MaxEP;


            //---チームデータ
            for (uint e = 0; e < 2; e++)
            {
                // TeamsData is read here, not allocated, so it must already hold at least two
                // entries. Index 0 gets the home name and index 1 the away name.
                MatchTeamData team = matchData.TeamsData[e];

                team.TeamName = (e == 0) ? "ホームチーム" : "あうぇいチーム";
                team.ChallengeData.ID.ID = 1;
                team.ChallengeData.ApBase = 300;
                team.ChallengeData.ApRate = 0;

                team.PlayersData = new MatchPlayerData[playerNum];
                for (uint p = 0; p < playerNum; p++)
                {
                    // Player IDs run across both teams. With playerNum 11, home players get 0 to
                    // 10 and away players 11 to 21; away p = 2 gives 1 * 11 + 2 = 13, the same
                    // numbering AccountData uses below.
                    int playerIndex = (int)e * playerNum + (int)p;
                    team.PlayersData[p].UserID.ID = playerIndex;
                    team.PlayersData[p].Glitter.ID = 0;
                    // Each player gets four sense slots whose IDs stay at the array default.
                    team.PlayersData[p].Senses = new SenseID[4];
                }
            }

            // Home accounts fill the first playerNum slots and away accounts the next playerNum,
            // so each entry's ID equals its array index and matches the player numbering above.
            matchData.AccountData = new MatchAccountData[playerNum * 2];
            for (int p = 0; p < playerNum; ++p)
            {
                matchData.AccountData[p] = new MatchAccountData();
                matchData.AccountData[p].ID.ID = p;
                // Display names count from 1 (p = 0 gives suffix 1), while the IDs stay 0-based.
                matchData.AccountData[p].AccountName = $"ホームユーザー{p + 1}";

                int awayIndex = p + playerNum;
                matchData.AccountData[awayIndex] = new MatchAccountData();
                matchData.AccountData[awayIndex].ID.ID = awayIndex;
                matchData.AccountData[awayIndex].AccountName = $"アウェイユーザー{p + 1}";
            }

            // Cards use the same home-then-away layout: every home card carries uniform number 10
            // and every away card 0.
            matchData.CardData = new MatchCardData[playerNum * 2];
            for (uint p = 0; p < playerNum; ++p)
            {
                matchData.CardData[p] = new MatchCardData();
                MatchCardData card = matchData.CardData[p];
                card.UniformNumber = 10;

                matchData.CardData[p + playerNum] = new MatchCardData();
                MatchCardData awayCard = matchData.CardData[p + playerNum];
                awayCard.UniformNumber = 0;
            }

            //---スキルデータ(とりあえず使われないスキルのデータ用意するためにMasterData使う)
            matchData.SkillData = new MatchSkillData[MasterData.CardSpSkill.GetKeys().Count];
            // SkillData is sized from one GetKeys call and filled in the order a second call
            // enumerates, with i as the running slot, so both calls must return the same key set.
            uint i = 0;
            foreach (int cardKey in MasterData.CardSpSkill.GetKeys())
            {
                // Each skill takes its name, rank and category from the master row with the same
                // key, so the skill IDs are the master keys themselves.
                matchData.SkillData[i] = new MatchSkillData()
                {
                    ID = new SkillID() { ID = cardKey },
                    SkillName = MasterData.CardSpSkill[cardKey].SpSkillName,
                    Rank = MasterData.CardSpSkill[cardKey].SpSkillRank,
                    Category = (CSDEF.SPSKILL.CATEGORY)MasterData.CardSpSkill[cardKey].SpSkillCat
                };
                ++i;
            }

            //---センスデータ(とりあえず使われないセンスのデータ用意するためにMasterData使う)
            matchData.SenseData = new MatchSenseData[MasterData.CardKnack.GetKeys().Count];
            // i is reset so that sense slots start again at 0. Sense ranks are cast to int from
            // the master row.
            i = 0;
            foreach (int cardKey in MasterData.CardKnack.GetKeys())
            {
                matchData.SenseData[i] = new MatchSenseData()
                {
                    ID = new SenseID() { ID = cardKey },
                    SenseName = MasterData.CardKnack[cardKey].CardKnackName,
                    Rank = (int)MasterData.CardKnack[cardKey].CardKnackRank
                };
                ++i;
            }

            matchData.GlitterData = new MatchGlitterData[1];
            matchData.GlitterData[0] = new MatchGlitterData();
            matchData.GlitterData[0].ID.ID = 1;
            matchData.ChallengeData = new MatchChallengeData[1];
            matchData.ChallengeData[0].Name = string.Empty;
        }

        /// <summary>
        /// AIバージョンを設定
        /// </summary>
        private void SetAIVersion()
        {
            MatchParam.Instance.mMatchConfig.AIVersion = 1;
        }
    }
}
