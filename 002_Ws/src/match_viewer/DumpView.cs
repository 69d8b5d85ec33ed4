/*
 * Screen for choosing the dump file a match is played from. List 0 holds the originals from
 * GetAIPath; every later list holds user copies from GetUserAIPath, whose edits live in JSON files
 * under GetUserEditPath. Selecting a row unmarshals the dump into mAIParam.mEditData and copies
 * its team settings into mMatchParam.mData; for user rows the saved edit file then replaces mData.
 * Copy writes into the user folders from any selection, while Rename and Delete refuse origin
 * rows. mDumpIndex decides which list is shown and which list DumpList, DumpRoot and AddContent
 * refer to.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine.UI;
using TeamSide = S2MatchDef;

namespace match_viewer
{
    /// <summary>
    /// ダンプファイル選択画面
    /// </summary>
    public class DumpView : ViewBase
    {
        [SerializeField]
        private GameObject mContentPrefab;
        [SerializeField]
        private List<GameObject> mDumpScrollRootList;
        [SerializeField]
        private List<Transform> mDumpRootList;
        [SerializeField]
        private Text mDumpNameLabel;
        [SerializeField]
        private Text mContentsNameLabel;
        [SerializeField]
        private InputField mSeedInput;
        [SerializeField]
        private GameObject mWarningDialog;
        [SerializeField]
        private GameObject mRenameDialog;
        [SerializeField]
        private InputField mRenameInput;

        /// <summary>ファイル名が重複した時に付ける接尾辞</summary>
        private readonly string PathSuffix = "d";

        /// <summary>ファイルへの添え字</summary>
        private readonly string[] ContentsNames = new string[]
        {
            "元データ",
            "編集データ"
        };

        /// <summary>ダンプファイルの現在表示index</summary>
        private int mDumpIndex;
        /// <summary>パスごとのダンプリスト</summary>
        private List<List<DumpContent>> mDumpContentsList = new List<List<DumpContent>>();
        /// <summary>現在選択しているダンプファイル</summary>
        private DumpContent mCurrentContent;
        /// <summary>次に選ぼうとしているダンプファイル</summary>
        private DumpContent mNextContent;

        /// <summary>
        /// Makes Initialize run once: the flag is cleared at the end of the first run, so later
        /// OnChange calls do nothing.
        /// </summary>
        private bool mInit = true;
        /// <summary>
        /// Assigned only in Initialize, while Start's seed handler and Reflesh read it, so
        /// Initialize must run before either of them uses it.
        /// </summary>
        private MatchParam mMatchParam;

        /// <summary>
        /// These accessors all follow mDumpIndex, so changing the index changes where AddContent
        /// puts new rows and which list Delete reselects from.
        /// </summary>
        public GameObject DumpScrollRoot { get { return mDumpScrollRootList[mDumpIndex]; } }
        public Transform DumpRoot { get { return mDumpRootList[mDumpIndex]; } }
        public List<DumpContent> DumpList { get { return mDumpContentsList[mDumpIndex]; } }
        public int ContentsCount { get { return mDumpRootList.Count; } }
        public string ContentsName { get { return ContentsNames[mDumpIndex]; } }

        /// <summary>ファイルの情報をコンテンツとして作成</summary>
        private void Initialize()
        {
            if (!mInit)
                return;

            mMatchParam = MatchParam.Instance;

            /// リストの初期化
            foreach (var _ in mDumpRootList)
            {
                // One content list per root, so list i matches scroll root i and root transform i.
                mDumpContentsList.Add(new List<DumpContent>());
            }

            mDumpIndex = 0;

            /// ユーザーフォルダ作成
            if (!Directory.Exists(MatchParam.GetUserAIPath()))
                Directory.CreateDirectory(MatchParam.GetUserAIPath());
            if (!Directory.Exists(MatchParam.GetUserEditPath()))
                Directory.CreateDirectory(MatchParam.GetUserEditPath());

            /// ファイルの情報より作成
            for (int i = 0; i < ContentsCount; ++i)
            {
                // The index steps through each list so that AddContent, which goes through
                // DumpList and DumpRoot, files the rows under list i. List 0 is read from
                // GetAIPath and marked as origin; every later list is read from GetUserAIPath.
                mDumpIndex = i;
                string path = MatchParam.GetAIPath();
                if (i != 0)
                    path = MatchParam.GetUserAIPath();

                var paths = GetFiles(path);
                foreach (var p in paths)
                {
                    AddContent(Path.GetFileName(p), i == 0);
                }
            }

            /// 現在のダンプインデックスは0
            mDumpIndex = 0;

            /// パスの一番最後のものを選択
            if (DumpList.Count != 0)
                Select(DumpList[DumpList.Count - 1]);

            mInit = false;
        }

        /// <summary>
        /// ダンプファイルの情報を格納
        /// </summary>
        /// <param name="name">ファイル名</param>
        /// <param name="isOrigin">元ファイルか</param>
        private DumpContent AddContent(string name, bool isOrigin)
        {
            /// ダンプファイルの作成
            GameObject root = Instantiate(mContentPrefab, this.DumpRoot);
            RectTransform rt = root.GetComponent<RectTransform>();
            rt.localScale = new Vector3(1, 1, 1);
            Vector3 pos = rt.localPosition;
            pos.z = 0;
            rt.localPosition = pos;

            var content = root.GetComponent<DumpContent>();
            content.Set(name, isOrigin, OnClickDumpFile);
            // The row is appended to the list of the current mDumpIndex, so callers must set the
            // index before calling.
            DumpList.Add(content);
            return content;
        }

        private void Start()
        {
            // Text that is not a valid uint (empty, negative, too large or non-numeric) becomes 0.
            // The normalized number is written back to the field and stored as the seed, so "-5"
            // shows and stores 0.
            mSeedInput.onEndEdit.AddListener(delegate (string s)
            {
                uint n = 0;
                bool t = uint.TryParse(s, out n);
                if (t)
                {
                }
                else
                {
                    n = 0;
                }

                mSeedInput.text = n.ToString();
                mMatchParam.mData.mSeed = n;
            });

            Reflesh();
        }

        public override void OnChange()
        {
            Initialize();
        }

        private List<string> GetFiles(string rootPath)
        {
            var paths = new List<string>();

            try
            {
                // Any exception, such as a missing folder, is swallowed and the empty list is
                // returned, so an unreadable folder just yields no rows.
                paths = Directory.GetFiles(rootPath).ToList();
            }
            catch
            {
            }

            return paths;
        }

        /// <summary>
        /// ダンプファイルを選択する
        /// </summary>
        /// <param name="content"></param>
        private void Select(DumpContent content)
        {
            /// 全てのチェックを外す
            foreach (var list in mDumpContentsList)
            {
                // Marks are cleared in every list, not only the one shown, so a single row stays
                // checked when the selection moves between origin and user lists.
                foreach (var c in list)
                {
                    c.Check(false);
                }
            }
            /// 選択されたものをチェック
            mCurrentContent = content;
            mCurrentContent.Check(true);

            mDumpNameLabel.text = mCurrentContent.Name;

            AIParam param = mMatchParam.mAIParam;
            /// ダンプファイルのデータを反映
            param.mSelectName = mCurrentContent.Name;
            // Both the name and the root path are set before param.SelectPath is read below. The
            // row's origin flag picks the folder.
            param.mSelectRootPath = mCurrentContent.IsOrigin ? MatchParam.GetAIPath() : MatchParam.GetUserAIPath();
            // The dump is the engine's init data as the engine takes it (s2mInitData, laid out as marshalled to s2mInit).
            GCHandle dump = GCHandle.Alloc(File.ReadAllBytes(param.SelectPath), GCHandleType.Pinned);
            // Pinning holds the byte array at a fixed address while PtrToStructure copies it into
            // the struct, after which the handle is freed.
            param.mEditData = (S2MatchInterface.s2mInitData)Marshal.PtrToStructure(dump.AddrOfPinnedObject(), typeof(S2MatchInterface.s2mInitData));
            dump.Free();
            ApplyToUserEditData((int)TeamSide.Side.HOME);
            ApplyToUserEditData((int)TeamSide.Side.AWAY);

            /// ユーザーデータならそれも反映
            if (!mCurrentContent.IsOrigin)
            {
                // For user rows the saved edit file replaces mData as a whole, so its values
                // override what ApplyToUserEditData just copied from the dump. Origin rows keep
                // the values taken from the dump.
                var data = MatchViewerData.Deserialize(MatchParam.GetUserEditPath() + MatchParam.GetEditName(mCurrentContent.Name));
                mMatchParam.mData = data;
            }

            // IsValid gates Copy, Save, Delete and Rename, and Reflesh shows the seed only while
            // it is set.
            mMatchParam.IsValid = true;
            mMatchParam.IsOrigin = mCurrentContent.IsOrigin;

            /// 再描画
            Reflesh();
        }

        /// <summary>
        /// 使用データのコピーを行う
        /// </summary>
        private void Copy(string newFileName = "")
        {
            if (!mMatchParam.IsValid)
                return;

            AIParam aRam = mMatchParam.mAIParam;
            string selectH = MatchParam.GetUserAIPath() + aRam.mSelectName;
            string selectM = aRam.mSelectName;

            string destH = selectH;
            string destM = selectM;

            try
            {
                GetPathAndFileName(selectH, selectM, out destH, out destM);
            }
            catch
            {

            }

            string editName = MatchParam.GetEditName(destH);

            // A non-empty newFileName, passed in by Rename, overrides the generated names. The
            // rename dialog has already rejected names whose edit file exists.
            if (!string.IsNullOrEmpty(newFileName))
            {
                destH = MatchParam.GetUserAIPath() + MatchParam.GetAIName(newFileName);
                destM = MatchParam.GetAIName(newFileName);
                editName = MatchParam.GetEditName(newFileName);
            }

            try
            {
                // The selected dump is copied from whichever folder it came from, and an empty
                // edit file is created. File.Copy does not overwrite, so an existing target ends
                // in the catch and nothing is added to the list.
                File.Copy(aRam.SelectPath, destH);
                using (File.CreateText(MatchParam.GetUserEditPath() + editName))
                {
                }
            }
            catch
            {
                Debug.LogError("コピーに失敗しました");
                return;
            }

            // The current mData, unsaved edits included, goes into the new edit file. The source
            // row's edit file is left as it was.
            MatchViewerData.Serialize(mMatchParam.mData, MatchParam.GetUserEditPath(), editName);

            /// ダンプファイルを再選択
            mDumpIndex = ContentsCount - 1;
            // With mDumpIndex on the last list, the new row lands there, and Select makes it
            // current and shows that list through Reflesh.
            var content = AddContent(destM, false);
            mCurrentContent.Check(false);
            Select(content);
        }

        /// <summary>
        /// ダンプデータのパラメータをMatchViewerDataにコピー
        /// </summary>
        private void ApplyToUserEditData(int side)
        {
            mMatchParam.mData.mSeed = mMatchParam.mAIParam.mEditData.match.uRandSeed;

            int index = side;
            /// フォーメーションと攻撃防御方針コピー
            mMatchParam.GetTeam(index).mFormationId = mMatchParam.mAIParam.mEditData.aFormation[side].nID;
            // The plan array holds one pair per side: [side * 2] offensive, [side * 2 + 1] aggressive.
            mMatchParam.GetTeam(index).mPlanOffensive = mMatchParam.mAIParam.mEditData.match.auMemberChangePlan[side * 2];
            mMatchParam.GetTeam(index).mPlanAggressive = mMatchParam.mAIParam.mEditData.match.auMemberChangePlan[side * 2 + 1];
            for (int j = 0; j < 18; ++j)
            {
                /// カード情報をコピー
                var p = mMatchParam.GetTeam(index).mPlayers[j];
                // Each side owns 18 consecutive player slots in the dump, so n = side * 18 + j;
                // side 1 with j = 3 gives slot 21.
                int n = side * 18 + j;
                p.mCardId = mMatchParam.mAIParam.mEditData.aCardPlayer[n].uCardID;
                p.mCardLv = mMatchParam.mAIParam.mEditData.aCardPlayer[n].uLevel;
                p.mTeamRole = mMatchParam.mAIParam.mEditData.aCardPlayer[n].uTeamRole;
                // The kira and LB count come from mAIParam.mPlayerData at the same slot, not from
                // the dump struct.
                p.mKira = mMatchParam.mAIParam.mPlayerData[n].mKira;
                p.mLBCnt = mMatchParam.mAIParam.mPlayerData[n].mLBCnt;
                
                /// スキル、センス情報をコピー
                for (int i = 0; i < p.mSkills.Length; ++i)
                {
                    // These loops are bounded by the viewer's own skill and sense arrays, so the
                    // dump's aSpSkill and aKnack must hold at least that many entries.
                    var s = p.mSkills[i];
                    s.mID = mMatchParam.mAIParam.mEditData.aCardPlayer[n].aSpSkill[i].nID;
                    s.mLv = mMatchParam.mAIParam.mEditData.aCardPlayer[n].aSpSkill[i].uLevel;
                }
                for (int i = 0; i < p.mSenses.Length; ++i)
                {
                    var s = p.mSenses[i];
                    s.mID = mMatchParam.mAIParam.mEditData.aCardPlayer[n].aKnack[i].nID;
                }
            }
        }

        /// <summary>
        /// 実際に利用できるファイル名を取得
        /// </summary>
        /// <param name="in_path"></param>
        /// <param name="in_fileName"></param>
        /// <param name="out_path"></param>
        /// <param name="out_fileName"></param>
        private void GetPathAndFileName(string in_path, string in_fileName, out string out_path, out string out_fileName)
        {
            /// 文字列が被っていたらパスを変更しつつ再帰呼び出し
            string temp_path = in_path;
            string temp_fileName = in_fileName;
            // Each pass inserts PathSuffix before the extension of both strings and recurses while
            // the path exists: if "x.bin" is taken it tries "xd.bin", then "xdd.bin", and the
            // first free pair is passed back out.
            if(File.Exists(in_path))
            {
                string[] temp = in_path.Split(new char[] { '.' });
                in_path = temp[0] + PathSuffix + "." + temp[1];
                string[] temp2 = in_fileName.Split(new char[] { '.' });
                in_fileName = temp2[0] + PathSuffix + "." + temp2[1];

                GetPathAndFileName(in_path, in_fileName, out temp_path, out temp_fileName);
            }

            out_path = temp_path;
            out_fileName = temp_fileName;
        }

        /// <summary>
        /// ユーザーデータの保存を行う
        /// </summary>
        private void Save(string path)
        {
            if (!mMatchParam.IsValid)
                return;

            if (mCurrentContent.IsOrigin)
                return;

            MatchViewerData.Serialize(mMatchParam.mData, MatchParam.GetUserEditPath(), MatchParam.GetEditName(path));
        }

        /// <summary>
        /// 使用データの削除を行う
        /// </summary>
        private void Delete()
        {
            if (!mMatchParam.IsValid)
                return;

            if (mCurrentContent.IsOrigin)
                return;

            string selectH = MatchParam.GetUserAIPath() + MatchParam.GetAIName(mCurrentContent.Name);
            string selectM = MatchParam.GetUserEditPath() + MatchParam.GetEditName(mCurrentContent.Name);

            try
            {
                File.Delete(selectH);
                File.Delete(selectM);
            }
            catch
            {
                Debug.Log("削除に失敗しました");
            }

            DumpList.Remove(mCurrentContent);
            Destroy(mCurrentContent.gameObject);
            
            /// とりあえずコンテンツ終了
            if(DumpList.Count == 0)
            {
                /// 再描画
                mCurrentContent = null;
                // With no row left, IsValid goes false, so Copy, Save, Delete and Rename stop
                // acting and Reflesh shows seed 0 and a blank name.
                mMatchParam.IsValid = false;
                Reflesh();
                return;
            }

            /// ダンプファイルを再選択
            Select(DumpList[DumpList.Count - 1]);
        }

        /// <summary>
        /// オブジェクトをアップデートする
        /// </summary>
        private void Reflesh()
        {
            // Only the scroll root of the current mDumpIndex stays visible. With an invalid
            // selection the seed field shows 0 and the dump name is blank instead of mData's seed.
            foreach (var o in mDumpScrollRootList)
                o.SetActive(false);

            DumpScrollRoot.SetActive(true);

            mContentsNameLabel.text = ContentsName;

            mSeedInput.text = mMatchParam.mData.mSeed.ToString();
            
            if (!mMatchParam.IsValid)
            {
                mSeedInput.text = "0";
                mDumpNameLabel.text = string.Empty;
            }
        }

        /// <summary>
        /// ダンプファイルが選択されたときのコールバック処理
        /// </summary>
        /// <param name="content"></param>
        private void OnClickDumpFile(DumpContent content)
        {
            // Unsaved changes are checked only for user rows. The saved edit file is reloaded and
            // both it and mData are turned into JSON by JsonUtility, so file whitespace does not
            // matter and any differing field value counts as a change.
            if(mCurrentContent != null && !mCurrentContent.IsOrigin)
            {
                /// ユーザーデータの場合のみ確認を書く
                string path = MatchParam.GetUserEditPath() + MatchParam.GetEditName(mCurrentContent.Name);
                string s1 = JsonUtility.ToJson(MatchViewerData.Deserialize(path));
                string s2 = JsonUtility.ToJson(mMatchParam.mData);
                if (s1 != s2)
                {
                    /// 変更があれば警告ダイアログ表示
                    mWarningDialog.SetActive(true);
                    mNextContent = content;
                    return;
                }
            }

            Select(content);
        }

        public void OnClickCopy()
        {
            Copy();
        }

        public void OnClickSave()
        {
        }

        public void OnClickDelete()
        {
            Delete();
        }

        public void OnClickRename()
        {
            if (!mMatchParam.IsValid)
                return;

            if (mCurrentContent.IsOrigin)
                return;

            mRenameDialog.SetActive(true);
        }

        public void OnClickRight()
        {
            // The index wraps in both directions: with two lists, 1 + 1 becomes 0 and 0 - 1
            // becomes 1.
            mDumpIndex = mDumpIndex + 1;
            if (mDumpIndex >= ContentsCount)
                mDumpIndex -= ContentsCount;

            Reflesh();
        }

        public void OnClickLeft()
        {
            mDumpIndex = mDumpIndex - 1;
            if (mDumpIndex < 0)
                mDumpIndex += ContentsCount;

            Reflesh();
        }

        public void OnClickDestroyYes()
        {
            mWarningDialog.SetActive(false);
            // Selecting the pending row overwrites mData from the dump and, for user rows, from
            // its edit file, which discards the unsaved edits.
            Select(mNextContent);
            mNextContent = null;
        }

        public void OnClickDestroyNo()
        {
            mWarningDialog.SetActive(false);
            mNextContent = null;
        }

        public void OnClickRenameYes()
        {
            if (string.IsNullOrEmpty(mRenameInput.text))
                return;

            // A name equal to the base name of an existing edit file is rejected and the dialog
            // stays open, as it does for empty input.
            var paths = GetFiles(MatchParam.GetUserEditPath());
            foreach(var p in paths)
            {
                var s = Path.GetFileNameWithoutExtension(p);
                if (s == mRenameInput.text)
                    return;
            }

            // The old row is kept so that, once Copy has selected the new copy, the old row can be
            // reselected and deleted. A rename is therefore a copy followed by a delete, and the
            // dialog closes only when both finish.
            var temp = mCurrentContent;
            // If Copy fails it returns early and the selection stays on the old row, so nothing is deleted.
            Copy(mRenameInput.text);
            if (mCurrentContent == temp)
                return;
            // Delete acts on the current selection, so the old row must be selected again first.
            Select(temp);
            Delete();

            mRenameDialog.SetActive(false);
        }

        public void OnClickRenameNo()
        {
            mRenameDialog.SetActive(false);
        }

        /// <summary>ビューのタイトルを返す</summary>
        public override string GetHeaderText()
        {
            return "ダンプファイル選択";
        }

        /// <summary>ビューのenumを返す</summary>
        public override Views.ViewName GetViewName()
        {
            return Views.ViewName.AI_DUMP;
        }
    }
}
