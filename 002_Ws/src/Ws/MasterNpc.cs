/*
 * Exposes one row of the NPC master table as typed properties, each reading a named column from
 * MasterData.Manager.Data under MsName and the inherited idKey. The uniform and card-parameter
 * columns hold JSON text that each getter parses with MiniJSON into a dictionary and wraps in a
 * new UniformWork or CardWork on every access. GetPosNpcCardParams gathers the eighteen position
 * card parameters, in position order, into a read-only list. That list is kept in a field, so
 * later calls return the same list without reading the table again.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

//////////////////////////////////////////////////////////////////
// マスタ「NPC」.
//////////////////////////////////////////////////////////////////
namespace Ws {

    //////////////////////////////////////////////////////////////////

    /// <summary>
    /// クラス定義
    /// </summary>
    //////////////////////////////////////////////////////////////////
    [System.Serializable]
    public class MasterNpc : MasterBase
    {
        /// <summary>
        /// All getters pass this name with idKey, so it must match the NPC table in the loaded
        /// master data.
        /// </summary>
        public MasterNpc(){
            // マスター名を設定
            MsName = "MasterNpc";
        }

        // チーム名
        public string NpcTeamName {
            // Team names go through GetStrByStringMaster, not the plain GetStr used for the JSON
            // columns.
            get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "npc_team_name", string.Empty); }
        }

        // エンブレムマスタID
        public uint NpcEmblemId {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "npc_emblem_id", 0); }
        }

        // ユニフォーム
        public Ws.WorkData.Common.UniformWork NpcUniformJs {
            // Each access parses the JSON again and builds a new UniformWork, so two reads give
            // two separate objects.
            get {
                    var value = MasterData.Manager.Data.GetStr(MsName, idKey, "npc_uniform_js", string.Empty);
                    // If Deserialize does not produce a Dictionary<string, object>, for example
                    // when the column holds a JSON array, the as cast gives null, and that null is
                    // handed to the UniformWork constructor.
                    var dictionary = MiniJSON.Json.Deserialize(value) as Dictionary<string, object>;
                   // The second constructor argument is always null here, as in every JSON getter
                   // of this class.
                   return new Ws.WorkData.Common.UniformWork(dictionary, null);
                }
        }

        // ユニフォーム2
        public Ws.WorkData.Common.UniformWork NpcUniform2Js {
            // Same parse-and-wrap pattern as NpcUniformJs, reading the npc_uniform2_js column
            // instead.
            get {
                    var value = MasterData.Manager.Data.GetStr(MsName, idKey, "npc_uniform2_js", string.Empty);
                    var dictionary = MiniJSON.Json.Deserialize(value) as Dictionary<string, object>;
                   return new Ws.WorkData.Common.UniformWork(dictionary, null);
                }
        }

        // スパイクマスタID
        public uint NpcSpikeId {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "npc_spike_id", 0); }
        }

        // フォーメーションマスタID
        public uint FormationId {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "formation_id", 0); }
        }

        // ハイライトプランID(バトル)
        public uint ChPlanBtl {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "ch_plan_btl", 0); }
        }

        // ハイライトプランID(アグレッシブ)
        public uint ChPlanAgg {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "ch_plan_agg", 0); }
        }

        // POS1カードパラメータ
        public Ws.WorkData.Common.CardWork Pos1NpcCardParamsJs {
            // Each PosN getter, for N from 1 to 18, reads column posN_npc_card_params_js and
            // builds a fresh CardWork. The number in the column name must match the property,
            // because GetPosNpcCardParams relies on property order to put position N at index N-1.
            get {
                    var value = MasterData.Manager.Data.GetStr(MsName, idKey, "pos1_npc_card_params_js", string.Empty);
                    var dictionary = MiniJSON.Json.Deserialize(value) as Dictionary<string, object>;
                   // As with the uniforms, a column that does not parse to a JSON object reaches
                   // CardWork as a null dictionary.
                   return new Ws.WorkData.Common.CardWork(dictionary, null);
                }
        }

        // POS2カードパラメータ
        public Ws.WorkData.Common.CardWork Pos2NpcCardParamsJs {
            get {
                    var value = MasterData.Manager.Data.GetStr(MsName, idKey, "pos2_npc_card_params_js", string.Empty);
                    var dictionary = MiniJSON.Json.Deserialize(value) as Dictionary<string, object>;
                   return new Ws.WorkData.Common.CardWork(dictionary, null);
                }
        }

        // POS3カードパラメータ
        public Ws.WorkData.Common.CardWork Pos3NpcCardParamsJs {
            get {
                    var value = MasterData.Manager.Data.GetStr(MsName, idKey, "pos3_npc_card_params_js", string.Empty);
                    var dictionary = MiniJSON.Json.Deserialize(value) as Dictionary<string, object>;
                   return new Ws.WorkData.Common.CardWork(dictionary, null);
                }
        }

        // POS4カードパラメータ
        public Ws.WorkData.Common.CardWork Pos4NpcCardParamsJs {
            get {
                    var value = MasterData.Manager.Data.GetStr(MsName, idKey, "pos4_npc_card_params_js", string.Empty);
                    var dictionary = MiniJSON.Json.Deserialize(value) as Dictionary<string, object>;
                   return new Ws.WorkData.Common.CardWork(dictionary, null);
                }
        }

        // POS5カードパラメータ
        public Ws.WorkData.Common.CardWork Pos5NpcCardParamsJs {
            get {
                    var value = MasterData.Manager.Data.GetStr(MsName, idKey, "pos5_npc_card_params_js", string.Empty);
                    var dictionary = MiniJSON.Json.Deserialize(value) as Dictionary<string, object>;
                   return new Ws.WorkData.Common.CardWork(dictionary, null);
                }
        }

        // POS6カードパラメータ
        public Ws.WorkData.Common.CardWork Pos6NpcCardParamsJs {
            get {
                    var value = MasterData.Manager.Data.GetStr(MsName, idKey, "pos6_npc_card_params_js", string.Empty);
                    var dictionary = MiniJSON.Json.Deserialize(value) as Dictionary<string, object>;
                   return new Ws.WorkData.Common.CardWork(dictionary, null);
                }
        }

        // POS7カードパラメータ
        public Ws.WorkData.Common.CardWork Pos7NpcCardParamsJs {
            get {
                    var value = MasterData.Manager.Data.GetStr(MsName, idKey, "pos7_npc_card_params_js", string.Empty);
                    var dictionary = MiniJSON.Json.Deserialize(value) as Dictionary<string, object>;
                   return new Ws.WorkData.Common.CardWork(dictionary, null);
                }
        }

        // POS8カードパラメータ
        public Ws.WorkData.Common.CardWork Pos8NpcCardParamsJs {
            get {
                    var value = MasterData.Manager.Data.GetStr(MsName, idKey, "pos8_npc_card_params_js", string.Empty);
                    var dictionary = MiniJSON.Json.Deserialize(value) as Dictionary<string, object>;
                   return new Ws.WorkData.Common.CardWork(dictionary, null);
                }
        }

        // POS9カードパラメータ
        public Ws.WorkData.Common.CardWork Pos9NpcCardParamsJs {
            get {
                    var value = MasterData.Manager.Data.GetStr(MsName, idKey, "pos9_npc_card_params_js", string.Empty);
                    var dictionary = MiniJSON.Json.Deserialize(value) as Dictionary<string, object>;
                   return new Ws.WorkData.Common.CardWork(dictionary, null);
                }
        }

        // POS10カードパラメータ
        public Ws.WorkData.Common.CardWork Pos10NpcCardParamsJs {
            // Position 10 ends up at index 9 of the list built by GetPosNpcCardParams.
            get {
                    var value = MasterData.Manager.Data.GetStr(MsName, idKey, "pos10_npc_card_params_js", string.Empty);
                    var dictionary = MiniJSON.Json.Deserialize(value) as Dictionary<string, object>;
                   return new Ws.WorkData.Common.CardWork(dictionary, null);
                }
        }

        // POS11カードパラメータ
        public Ws.WorkData.Common.CardWork Pos11NpcCardParamsJs {
            get {
                    var value = MasterData.Manager.Data.GetStr(MsName, idKey, "pos11_npc_card_params_js", string.Empty);
                    var dictionary = MiniJSON.Json.Deserialize(value) as Dictionary<string, object>;
                   return new Ws.WorkData.Common.CardWork(dictionary, null);
                }
        }

        // POS12カードパラメータ
        public Ws.WorkData.Common.CardWork Pos12NpcCardParamsJs {
            get {
                    var value = MasterData.Manager.Data.GetStr(MsName, idKey, "pos12_npc_card_params_js", string.Empty);
                    var dictionary = MiniJSON.Json.Deserialize(value) as Dictionary<string, object>;
                   return new Ws.WorkData.Common.CardWork(dictionary, null);
                }
        }

        // POS13カードパラメータ
        public Ws.WorkData.Common.CardWork Pos13NpcCardParamsJs {
            get {
                    var value = MasterData.Manager.Data.GetStr(MsName, idKey, "pos13_npc_card_params_js", string.Empty);
                    var dictionary = MiniJSON.Json.Deserialize(value) as Dictionary<string, object>;
                   return new Ws.WorkData.Common.CardWork(dictionary, null);
                }
        }

        // POS14カードパラメータ
        public Ws.WorkData.Common.CardWork Pos14NpcCardParamsJs {
            get {
                    var value = MasterData.Manager.Data.GetStr(MsName, idKey, "pos14_npc_card_params_js", string.Empty);
                    var dictionary = MiniJSON.Json.Deserialize(value) as Dictionary<string, object>;
                   return new Ws.WorkData.Common.CardWork(dictionary, null);
                }
        }

        // POS15カードパラメータ
        public Ws.WorkData.Common.CardWork Pos15NpcCardParamsJs {
            get {
                    var value = MasterData.Manager.Data.GetStr(MsName, idKey, "pos15_npc_card_params_js", string.Empty);
                    var dictionary = MiniJSON.Json.Deserialize(value) as Dictionary<string, object>;
                   return new Ws.WorkData.Common.CardWork(dictionary, null);
                }
        }

        // POS16カードパラメータ
        public Ws.WorkData.Common.CardWork Pos16NpcCardParamsJs {
            get {
                    var value = MasterData.Manager.Data.GetStr(MsName, idKey, "pos16_npc_card_params_js", string.Empty);
                    var dictionary = MiniJSON.Json.Deserialize(value) as Dictionary<string, object>;
                   return new Ws.WorkData.Common.CardWork(dictionary, null);
                }
        }

        // POS17カードパラメータ
        public Ws.WorkData.Common.CardWork Pos17NpcCardParamsJs {
            get {
                    var value = MasterData.Manager.Data.GetStr(MsName, idKey, "pos17_npc_card_params_js", string.Empty);
                    var dictionary = MiniJSON.Json.Deserialize(value) as Dictionary<string, object>;
                   return new Ws.WorkData.Common.CardWork(dictionary, null);
                }
        }

        // POS18カードパラメータ
        public Ws.WorkData.Common.CardWork Pos18NpcCardParamsJs {
            // Pos18 is the last entry, at index 17 of the cached list. Adding a position needs
            // both a new property and a new entry in that list.
            get {
                    var value = MasterData.Manager.Data.GetStr(MsName, idKey, "pos18_npc_card_params_js", string.Empty);
                    var dictionary = MiniJSON.Json.Deserialize(value) as Dictionary<string, object>;
                   return new Ws.WorkData.Common.CardWork(dictionary, null);
                }
        }

        // CPポジション
        public uint CpPos {
            // The CP, FK, CK and PK positions are read as plain numbers. Turning one into an index
            // of GetPosNpcCardParams is left to the caller.
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "cp_pos", 0); }
        }

        // FKポジション
        public uint FkPos {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "fk_pos", 0); }
        }

        // CKポジション
        public uint CkPos {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "ck_pos", 0); }
        }

        // PKポジション
        public uint PkPos {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "pk_pos", 0); }
        }
        /// <summary>
        /// Stays null until the first call to GetPosNpcCardParams and is never cleared in this
        /// class, so the list keeps the row and data as they were at that first call.
        /// </summary>
        ReadOnlyCollection<Ws.WorkData.Common.CardWork> _GetPosNpcCardParams = null;
        // POSに対応するカードパラメータの配列
        public ReadOnlyCollection<Ws.WorkData.Common.CardWork> GetPosNpcCardParams()
        {
            // After the first call, the cached list is returned without parsing any JSON.
            if(_GetPosNpcCardParams != null) {
                return _GetPosNpcCardParams;
            }

            // Order fixes the mapping: index 0 is Pos1 and index 17 is Pos18. Building the list
            // runs eighteen JSON parses, once per instance.
            var list = new List<Ws.WorkData.Common.CardWork>(){
                Pos1NpcCardParamsJs,
                Pos2NpcCardParamsJs,
                Pos3NpcCardParamsJs,
                Pos4NpcCardParamsJs,
                Pos5NpcCardParamsJs,
                Pos6NpcCardParamsJs,
                Pos7NpcCardParamsJs,
                Pos8NpcCardParamsJs,
                Pos9NpcCardParamsJs,
                Pos10NpcCardParamsJs,
                Pos11NpcCardParamsJs,
                Pos12NpcCardParamsJs,
                Pos13NpcCardParamsJs,
                Pos14NpcCardParamsJs,
                Pos15NpcCardParamsJs,
                Pos16NpcCardParamsJs,
                Pos17NpcCardParamsJs,
                Pos18NpcCardParamsJs,
            };
            // The assignment and the return are one expression. The wrapper stops callers from
            // adding or removing items, but the CardWork objects are shared, so changes made
            // through them persist for later callers.
            return _GetPosNpcCardParams = new ReadOnlyCollection<Ws.WorkData.Common.CardWork>(list);
        }
    }
}
