/*
 * Links a user to the player slot it holds, found by Optimize scanning both teams in
 * MatchCommon.Common.Data.
 */
using System;
using match.defines;


namespace match
{
    namespace data
    {
    /// <summary>
    /// 試合アカウントデータ構造体.
    /// </summary>
	[Serializable]
    struct MatchAccountData
    {
        public UserID ID;
        public string AccountName;
        public PlayerID PlayerID { get; set; }
        public void Optimize()
        {
            // Sides 0 then 1 are scanned; the first slot whose UserID matches sets PlayerID, and
            // if none matches PlayerID is left unchanged.
            for(int s = 0; s < 2; s++)
            {
                var teamData = MatchCommon.Common.Data.TeamsData[s];
                for(int p = 0; p < teamData.PlayersData.Length; p++)
                {
                    if(teamData.PlayersData[p].UserID == ID)
                    {
                        PlayerID = new PlayerID((Side)s, p);
                        return;
                    }
                }
            }
        }

        public bool IsValid
        {
            get
            {
                return ID.ID != 0;
            }
        }
    }
    }
}
