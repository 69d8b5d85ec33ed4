/*
 * Serializable container for the viewer's editable match settings, saved as JSON. It holds a seed
 * and two teams, each with a formation, two plan values and a player array of cards with their
 * skills and senses. Init builds the fixed shape that DumpView.ApplyToUserEditData indexes into: 2
 * teams of 18 players, each with 3 skills and 4 senses. Serialize creates the folder if needed and
 * writes the JSON text, and Deserialize reads a file back through JsonUtility.
 */
using UnityEngine;
using System.IO;

namespace match_viewer
{
    /// <summary>
    /// 保存のためのパラメータデータ
    /// </summary>
    [System.Serializable]
    public class MatchViewerData
    {
        /// <summary>試合で使うシード値</summary>
        public uint mSeed;
        /// <summary>チーム選択情報</summary>
        public Team[] mTeams;

        /// <summary>
        /// MatchViewerDataの内容を初期化
        /// </summary>
        public void Init()
        {
            int num = 18;

            /// チームの作成
            mTeams = new Team[2];
            for (int t = 0; t < 2; ++t)
            {
                mTeams[t] = new Team();
                /// 選手の作成
                var infos = new Player[num];
                for (int n = 0; n < num; ++n)
                {
                    infos[n] = new Player();
                    infos[n].mSkills = new Skill[3];
                    for (int i = 0; i < 3; ++i)
                    {
                        infos[n].mSkills[i] = new Skill();
                    }
                    infos[n].mSenses = new Sense[4];
                    for (int i = 0; i < 4; ++i)
                    {
                        infos[n].mSenses[i] = new Sense();
                    }
                }
                mTeams[t].mPlayers = infos;
            }
        }

        /// <summary>
        /// チーム情報
        /// </summary>
        [System.Serializable]
        public class Team
        {
            /// <summary>選択フォーメーションインデックス</summary>
            public int mFormationId;
            /// <summary>選手情報</summary>
            public Player[] mPlayers;
            /// <summary>攻撃方針</summary>
            public ushort mPlanOffensive = 5;
            /// <summary>防御方針</summary>
            public ushort mPlanAggressive = 5;
        }

        /// <summary>
        /// 選手情報
        /// </summary>
        [System.Serializable]
        public class Player
        {
            /// <summary>カードID</summary>
            public uint mCardId;
            /// <summary>カードレベル</summary>
            public ushort mCardLv;
            /// <summary>チーム内役割</summary>
            public uint mTeamRole;
            /// <summary>キラ有り無し</summary>
            public long mKira;
            /// <summary>LBの値</summary>
            public uint mLBCnt;
            /// <summary>スキル</summary>
            public Skill[] mSkills;
            /// <summary>センス</summary>
            public Sense[] mSenses;
        }

        /// <summary>
        /// スキル情報
        /// </summary>
        [System.Serializable]
        public class Skill
        {
            /// <summary>スキルID</summary>
            public int mID;
            /// <summary>スキルレベル</summary>
            public byte mLv;
        }

        /// <summary>
        /// センス情報
        /// </summary>
        [System.Serializable]
        public class Sense
        {
            /// <summary>センスID</summary>
            public int mID;
        }

        /// <summary>
        /// 情報をJSONに書き込む保存する
        /// </summary>
        public static void Serialize(MatchViewerData data, string folder, string fileName)
        {
            CreateDirectory(folder);
            // The file name is appended to folder with no separator, so folder must already end
            // with one.
            WriteFile(folder + fileName, JsonUtility.ToJson(data));
        }

        /// <summary>
        /// JSONに書き込まれた情報を取得
        /// </summary>
        public static MatchViewerData Deserialize(string path)
        {
            // A missing or unreadable file throws from File.ReadAllText and nothing here catches
            // it, so callers must pass an existing path.
            MatchViewerData data = JsonUtility.FromJson<MatchViewerData>(File.ReadAllText(path));
            return data;
        }

        /// <summary>
        /// フォルダ作成
        /// </summary>
        /// <param name="folder"></param>
        private static void CreateDirectory(string folder)
        {
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }

        /// <summary>
        /// ファイルを作成して書き込む
        /// </summary>
        /// <param name="path"></param>
        /// <param name="text"></param>
        private static void WriteFile(string path, string text)
        {
            // The empty file is created only when the path is new. StreamWriter then replaces any
            // earlier content, and WriteLine adds a trailing line break after the JSON.
            if (!File.Exists(path))
            {
                using (File.CreateText(path))
                {
                }
            }

            using (var writer = new StreamWriter(path))
            {
                writer.WriteLine(text);
            }
        }
    }
}
