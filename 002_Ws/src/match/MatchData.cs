/*
 * Holds all data for one match (both teams, accounts, cards, stamps, skills, senses, glitters,
 * challenges and goal demos) as serializable arrays, plus private ID-to-index dictionaries that
 * Optimize builds from them. Optimize must run after the arrays are filled and before any Get,
 * Replace or ClearResources call, since those read the dictionaries, which stay null until then.
 * Most Get methods return the stored element or, for an unknown ID, a new record carrying only
 * that ID, without adding it to the array. Replace methods write an image or scene into the stored
 * element, and ClearResources drops a card's images once no counted player slot still uses it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using match.defines;


namespace match
{
    namespace data
	{
    /// モデルデーターを保持するクラス.
    /// XmlSerializeのためにフィールドにTypedefしない型を使用.
	[Serializable]
    class MatchData : IDisposable
    {
        public UserID UserID;
        public int MaxExcitementPoint;
        public Side OurTeamSide;
        public MatchExcitementPointNormaData[] ExcitementPointNorma;
        public MatchTeamData[] TeamsData;
        public StampID[] StampPackage;
        public MatchAccountData[] AccountData;
        public MatchCardData[] CardData;
        public MatchStampData[] StampData;
        public MatchSkillData[] SkillData;
        public MatchSenseData[] SenseData;
        public MatchGlitterData[] GlitterData;
        public MatchChallengeData[] ChallengeData;
        public MatchGoalDemoData[] GoalDemoData;

        /// <summary>
        /// Each map goes from an ID to its index in the matching array; if an array holds the same
        /// ID twice, the later index overwrites the earlier, so lookups see the last entry.
        /// </summary>
        private Dictionary<UserID, int> m_accountData;
        private Dictionary<CardID, int> m_cardData;
        /// <summary>
        /// Counts the player slots using each card across both teams, not array indexes;
        /// ClearResources decrements it.
        /// </summary>
        private Dictionary<CardID, int> m_cardDataRef;
        private Dictionary<StampID, int> m_stampData;
        private Dictionary<SkillID, int> m_skillData;
        private Dictionary<SenseID, int> m_senseData;
        private Dictionary<GlitterID, int> m_glitterData;
        private Dictionary<ChallengeID, int> m_challengeData;
        private Dictionary<GoalDemoID, int> m_goalDemoData;
        /// <summary>
        /// Returned for glitter ID 0 instead of a dictionary lookup; created in Optimize.
        /// </summary>
        private MatchGlitterData m_invalidGlitterData;

        public MatchData()
        {
            // Every array starts empty rather than null so Optimize and the lookups work on fields
            // that were never set; TeamsData gets two entries, indexed by (int)Side.
            ExcitementPointNorma = new MatchExcitementPointNormaData[0];
            StampPackage = new StampID[0];
            AccountData = new MatchAccountData[0];
            CardData = new MatchCardData[0];
            StampData = new MatchStampData[0];
            SkillData = new MatchSkillData[0];
            SenseData = new MatchSenseData[0];
            GlitterData = new MatchGlitterData[0];
            ChallengeData = new MatchChallengeData[0];
            GoalDemoData = new MatchGoalDemoData[0];
            TeamsData = new MatchTeamData[]{new MatchTeamData(), new MatchTeamData()};
        }

        public void Dispose()
        {}

        public void Optimize()
        {
            m_accountData = new Dictionary<UserID, int>();
            for(int i = 0; i < AccountData.Length; i++)
            {
                m_accountData[AccountData[i].ID] = i;
            }
            m_cardData = new Dictionary<CardID, int>();
            for(int i = 0; i < CardData.Length; i++)
            {
                m_cardData[CardData[i].ID] = i;
            }
            m_cardDataRef = new Dictionary<CardID, int>();
            foreach (var teamData in TeamsData)
            {
                foreach (var player in teamData.PlayersData)
                {
                    var cardId = player.CardID;
                    int refCount;
                    // Example: if card 7 appears in three slots across both teams, its count ends
                    // at 3.
                    if (!m_cardDataRef.TryGetValue(cardId, out refCount))
                    {
                        refCount = 0;
                    }
                    m_cardDataRef[cardId] = refCount + 1;
                }
            }
            m_stampData = new Dictionary<StampID, int>();
            for(int i = 0; i < StampData.Length; i++)
            {
                m_stampData[StampData[i].ID] = i;
            }
            m_skillData = new Dictionary<SkillID, int>();
            for(int i = 0; i < SkillData.Length; i++)
            {
                m_skillData[SkillData[i].ID] = i;
            }
            m_senseData = new Dictionary<SenseID, int>();
            for(int i = 0; i < SenseData.Length; i++)
            {
                m_senseData[SenseData[i].ID] = i;
            }
            m_challengeData = new Dictionary<ChallengeID, int>();
            for(int i = 0; i < ChallengeData.Length; i++)
            {
                m_challengeData[ChallengeData[i].ID] = i;
            }
            m_glitterData = new Dictionary<GlitterID, int>();
            for(int i = 0; i < GlitterData.Length; i++)
            {
                m_glitterData[GlitterData[i].ID] = i;
            }
            m_invalidGlitterData = new MatchGlitterData();

            // Accounts are resolved before teams because each player's Optimize copies its account
            // struct through MatchCommon.Common.Data; when that is this object, the copy then
            // includes the PlayerID set here. Calling Optimize on AccountData[i] changes the
            // stored struct in place; a local copy would lose the result.
            for(int i = 0; i < AccountData.Length; i++)
            {
                AccountData[i].Optimize();
            }
            // Team Optimize resolves players through MatchCommon.Common.Data's GetAccountData and
            // GetCardData, which need the account and card dictionaries above already built when
            // that object is this one.
            foreach(var team in TeamsData)
            {
                team.Optimize();
            }

            m_goalDemoData = new Dictionary<GoalDemoID, int>();
            for(int i = 0; i < GoalDemoData.Length; i++)
            {
                m_goalDemoData[GoalDemoData[i].ID] = i;
            }
        }
        public MatchSkillData GetSkillData(SkillID id)
        {
            int index;
            if(m_skillData.TryGetValue(id, out index))
            {
                return SkillData[index];
            }
            // An unknown skill ID yields a fresh record holding only the ID; SkillData is not
            // changed.
            return new MatchSkillData{ID = id};
        }
        public MatchSenseData GetSenseData(SenseID id)
        {
            int index;
            if(m_senseData.TryGetValue(id, out index))
            {
                return SenseData[index];
            }
            return new MatchSenseData{ID = id};
        }
        public void ReplaceSenseImage(SenseID id, Sprite image)
        {
            int index;
            if (m_senseData.TryGetValue(id, out index))
            {
                // Writes through the array index so the stored element itself changes; an unknown
                // ID is ignored.
                SenseData[index].Image1 = image;
            }
        }
        public void ReplaceChallengeImage(ChallengeID id, Sprite image)
        {
            int index;
            if (m_challengeData.TryGetValue(id, out index))
            {
                ChallengeData[index].Image1 = image;
            }
        }
        public MatchStampData GetStampData(StampID id)
        {
            int index;
            if(m_stampData.TryGetValue(id, out index))
            {
                return StampData[index];
            }
            return new MatchStampData{ID = id};
        }
        public MatchChallengeData GetChallengeData(ChallengeID id)
        {
            int index;
            if (m_challengeData.TryGetValue(id, out index))
            {
                return ChallengeData[index];
            }
            return new MatchChallengeData { ID = id };
        }
        public MatchAccountData GetAccountData(UserID id)
        {
            int index;
            if(m_accountData.TryGetValue(id, out index))
            {
                return AccountData[index];
            }
            // Unlike the other lookups, a miss returns a default struct whose ID is zero, so its
            // IsValid is false.
            return new MatchAccountData();
        }
        public MatchCardData GetCardData(CardID id)
        {
            int index;
            if(m_cardData.TryGetValue(id, out index))
            {
                return CardData[index];
            }
            return new MatchCardData{ID = id};
        }
        /// <summary>
        /// Because MatchCardData is a class, players that cached this card in Optimize see the new
        /// image too.
        /// </summary>
        public void ReplaceCardPlayerImage(CardID id, Texture2D image)
        {
            int index;
            if(m_cardData.TryGetValue(id, out index))
            {
                CardData[index].PlayerImage = image;
            }
        }
        public void ReplaceCardBGImage(CardID id, Texture2D image)
        {
            int index;
            if(m_cardData.TryGetValue(id, out index))
            {
                CardData[index].BGImage = image;
            }
        }
        public void ReplaceCardCutinImage(CardID id, Sprite image)
        {
            int index;
            if (m_cardData.TryGetValue(id, out index))
            {
                CardData[index].CutinImage = image;
            }
        }
        /// <summary>
        /// Account of the local user given by UserID, or the default invalid account if that user
        /// has no entry.
        /// </summary>
        public MatchAccountData MyAccountData
        {
            get
            {
                return GetAccountData(UserID);
            }
        }
        public bool IsContainData(PlayerID playerId)
        {
            // Checks only the player index against that side's team length; the side value itself
            // is not range-checked.
            return playerId.No >= 0 && playerId.No < TeamsData[(int)playerId.Side].PlayersData.Length;
        }
        public MatchPlayerData GetPlayerData(PlayerID playerId)
        {
            // No bounds check: an out-of-range side or index throws IndexOutOfRangeException, so
            // IsContainData guards IDs that may not exist.
            return TeamsData[(int)playerId.Side].PlayersData[playerId.No];
        }
        public MatchGlitterData GetGlitterData(GlitterID id)
        {
            // ID 0 short-circuits to the placeholder without touching the dictionary.
            if (id.ID == 0) { return m_invalidGlitterData; }
            int index;
            if (m_glitterData.TryGetValue(id, out index))
            {
                return GlitterData[index];
            }
            return new MatchGlitterData { ID = id };
        }
        public MatchGoalDemoData GetGoalDemoData(GoalDemoID id)
        {
            int index;
            if (m_goalDemoData.TryGetValue(id, out index))
            {
                return GoalDemoData[index];
            }
            return new MatchGoalDemoData() { ID = id };
        }
        public void ReplaceGoalDemoScene(GoalDemoID id, match.cutscene.CutScene scene)
        {
            int index;
            if (m_goalDemoData.TryGetValue(id, out index))
            {
                GoalDemoData[index].CutScene = scene;
            }
        }
        /// <summary>
        /// Players whose card is absent from CardData are skipped without touching the count.
        /// </summary>
        public void ClearResources(PlayerID playerId)
        {
            var playerData = GetPlayerData(playerId);
            var cardID = playerData.CardID;
            int index;
            if (m_cardData.TryGetValue(cardID, out index))
            {
                // Each call releases one use of the player's card: with a count of 2, the first
                // call leaves 1 and keeps the images, the second reaches 0 and nulls PlayerImage,
                // BGImage and CutinImage so the card no longer references them.
                int remainRef = --m_cardDataRef[cardID];
                if (remainRef == 0)
                {
                    CardData[index].PlayerImage = null;
                    CardData[index].BGImage = null;
                    CardData[index].CutinImage = null;
                }
            }
        }
    }
	}

}
