/*
 * Keeps the process-wide work data: a static Work facade over one WorkData tree, plus a snapshot
 * of that tree taken before the latest import. Init must run first, because Import, Export and the
 * section properties dereference the instance. Import copies the current tree into Before, merges
 * the server dictionary into the live tree with UpdateDic's delete, overwrite and recursive rules,
 * and then raises OnUpdated. Typed sections are reached through lazily built nodes over the root
 * dictionary. Export and Copy round-trip that dictionary through MiniJSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ws.WorkData.Mode;
using Ws.WorkData.Result;
using Ws.WorkData.Systems;
using Ws.WorkData.User;

namespace Ws.WorkData
{
    [System.Serializable]
    public sealed class Work
    {
        #region 定義

        /// <summary>
        /// Live tree; stays null until Init.
        /// </summary>
        private static WorkData instance = null;
        /// <summary>
        /// Snapshot from before the most recent Import; null until the first Import.
        /// </summary>
        private static WorkData instanceBefore = null;

        #endregion 定義

        /// <summary>
        /// Raised after each Import has finished merging, so handlers can compare Work.Before with
        /// the live data.
        /// </summary>
        public static event Action OnUpdated;

        #region 初期化

        /// <summary>
        /// Replaces the live tree with an empty one; nodes fetched earlier keep reading the old
        /// tree's dictionary.
        /// </summary>
        public static void Init()
        {
            instance = new WorkData();
        }

        #endregion 初期化

        /// <summary>
        /// サーバーからのパラメータでワーク作成
        /// </summary>
        /// <param name="dic">Parameter.</param>
        public static void Import(Dictionary<string, object> dic)
        {
            // 自身のコピーを_instanceBeforeへ保存
            instanceBefore = null;
            // The snapshot is a JSON round-trip copy, so merging into the live tree afterwards
            // leaves Before unchanged.
            instanceBefore = instance.Copy();
            // 更新
            instance.UpdateWork(dic);

            // Null when no handler is subscribed.
            if (OnUpdated != null)
            {
                OnUpdated();
            }
        }
        public static string Export()
        {
            return instance.Export();
        }

        public static WorkData Instance { get { return instance; } }
        public static UserWork User { get { return instance.User; } }
        public static ModeWork Mode { get { return instance.Mode; } }
        public static ResultWork Result { get { return instance.Result; } }
        public static SystemsWork Systems { get { return instance.Systems; } }
        public static WorkData Before { get { return instanceBefore; } }
    }

    /// <summary>
    /// Holds the root dictionary and applies server imports to it in place.
    /// </summary>
    public sealed class WorkData : WorkNode
    {
#region 定義

        /// <summary>
        /// A nested dictionary in incoming data that contains this key removes the matching stored
        /// entry at the end of that merge level; the key's value is not read.
        /// </summary>
        public const string DeleteFlagKey = "_isDelete";
        /// <summary>
        /// A nested dictionary containing this key replaces the stored one whole, instead of being
        /// merged key by key.
        /// </summary>
        public const string OverwriteFlagKey = "_isOverWrite";

        private UserWork user;
        private ModeWork mode;
        private ResultWork result;
        private SystemsWork systems;

        #endregion 定義

        /// <summary>
        /// Root of the tree; the section nodes, GetStr and Export all read this same object.
        /// </summary>
        private Dictionary<string, object> dic = new Dictionary<string, object>();

        public WorkData()
        {
        }

        /// <summary>
        /// Each section node is created once and reads the root dictionary under its fixed key.
        /// </summary>
        public UserWork User { get { return user ?? (user = new UserWork(dic, "User")); } }
        public ModeWork Mode { get { return mode ?? (mode = new ModeWork(dic, "Mode")); } }
        public ResultWork Result { get { return result ?? (result = new ResultWork(dic, "Result")); } }
        public SystemsWork Systems { get { return systems ?? (systems = new SystemsWork(dic, "Systems")); } }

        /// <summary>
        /// Serializes the root to JSON and parses it back, giving nested dictionaries and lists
        /// that share nothing with this tree. Merging into the new, empty instance then copies
        /// every key, Result included.
        /// </summary>
        public WorkData Copy()
        {
            var d = new WorkData();
            var s = MiniJSON.Json.Serialize(dic);
            var copyDic = MiniJSON.Json.Deserialize(s) as System.Collections.Generic.Dictionary<string, object>;
            d.UpdateWork(copyDic);
            return d;
        }

        public string Export()
        {
            return MiniJSON.Json.Serialize(dic);
        }

        /// <summary>
        /// Merges incoming data into the stored tree; a null argument does nothing.
        /// </summary>
        public void UpdateWork(Dictionary<string, object> dic)
        {
            if (dic == null) return;

            if (this.dic == null)
            {
                this.dic = dic;
                return;
            }

            // リザルト画面への情報である"Result"キーは、書き換えない。
            this.dic.Remove("Result");

            // "Work" only prefixes the dotted key paths written to the log, such as
            // Work.User.Money.
            this.UpdateDic(dic, this.dic, "Work");
        }

        /// <summary>
        /// Applies each key of srcDic to destDic at the same level. For example, with stored
        /// {A:{x:1,y:2}} and incoming {A:{x:5}}, A is merged recursively to {A:{x:5,y:2}}; incoming
        /// {A:{_isDelete:1}} removes A; incoming {A:{_isOverWrite:1,z:3}} makes A exactly that
        /// incoming dictionary. Stored keys absent from srcDic are left as they are.
        /// </summary>
        private void UpdateDic(Dictionary<string, object> srcDic, Dictionary<string, object> destDic, string fullKey)
        {
            System.Collections.Generic.List<string> removeKey = new System.Collections.Generic.List<string>();

            foreach (string key in srcDic.Keys.ToList())
            {
                string fullKeyTmp = fullKey + "." + key;

                // 値がDictionaryかどうか
                if (srcDic[key] != null && srcDic[key].GetType() == typeof(Dictionary<string, object>))
                {
                    // Dictionairyの場合
                    Dictionary<string, object> tmpSrcDic = (Dictionary<string, object>)srcDic[key];

                    // キーが存在しなければ追加
                    if (!destDic.ContainsKey(key) || destDic[key] == null)
                    {
                        // A missing or null stored entry first becomes an empty dictionary, so the
                        // delete, overwrite and merge branches all have a target; in the delete
                        // case the entry is removed again after the loop.
                        destDic[key] = new Dictionary<string, object>();
                    }
                    Dictionary<string, object> tmpDestDic = (Dictionary<string, object>)destDic[key];

                    // "_isDelete"キーの有無
                    if (tmpSrcDic.ContainsKey(WorkData.DeleteFlagKey))
                    {
                        // データ削除（"_isDelete"フラグ追加）
                        Log.Info(Log.Category.WorkData, string.Format("[{0}] [{1}]", "DIC_DEL", fullKeyTmp));
                        tmpDestDic[WorkData.DeleteFlagKey] = 1;
                        // Collected here and removed only after every key of this level has been
                        // applied.
                        removeKey.Add(key);
                    }
                    // "_isOverWrite"キーの有無
                    else if (tmpSrcDic.ContainsKey(WorkData.OverwriteFlagKey))
                    {
                        // データ上書き（旧データに"_isDelete"フラグを付けて上書き）
                        Log.Info(Log.Category.WorkData, string.Format("[{0}] [{1}]", "DIC_OW", fullKeyTmp));
                        // The old stored dictionary is flagged before it is detached, so anything
                        // still holding that object sees it as deleted.
                        tmpDestDic[WorkData.DeleteFlagKey] = 1;
                        // Stores the incoming dictionary object itself, overwrite flag included,
                        // so later imports merge into it in place.
                        destDic[key] = srcDic[key];
                    }
                    else
                    {
                        // データ更新
                        // 値を比較して、異なるのみ更新
                        Log.Info(Log.Category.WorkData, string.Format("[{0}] [{1}]", "DIC_DIFF", fullKeyTmp));
                        // Recurses with the extended path, so deletes and overwrites nested deeper
                        // follow the same rules.
                        UpdateDic(tmpSrcDic, tmpDestDic, fullKeyTmp);
                    }
                }
                else
                {
                    // Dictionairyでない場合
                    // 値を比較して、異なるのみ更新
                    bool isSecret = key.IndexOf("Password", StringComparison.OrdinalIgnoreCase) >= 0;
                    // Values of keys whose name contains "Password", in any letter case, are
                    // logged as *** on both sides.
                    Log.Info(Log.Category.WorkData, string.Format("[{0}] [{1}] {2} -> {3}", 
                        "OW", fullKeyTmp,
                        isSecret ? "***" : (destDic.ContainsKey(key) && destDic[key] != null ? destDic[key].ToString() : "null"),
                        isSecret ? "***" : (srcDic[key] != null ? srcDic[key].ToString() : "null")));
                    // Scalars, null and lists replace the stored value wholesale: lists are not
                    // merged element by element, and a null incoming value is stored as null
                    // rather than removing the key.
                    destDic[key] = srcDic[key];
                }
            }

            removeKey.ForEach(v => {
                destDic.Remove(v);
            });
        }

        /// <summary>
        /// Hands the path lookup over the whole root dictionary to Util.GetDicStr; WorkDataText
        /// reads its text through this.
        /// </summary>
        public string GetStr(string path)
        {
            return Util.GetDicStr(dic, path);
        }
    }
}
