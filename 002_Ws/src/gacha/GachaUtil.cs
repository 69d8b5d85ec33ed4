/*
 * Provides helpers for a gacha scene: creating GameObjects with components and layers, finding the
 * current deck's captain card, and loading ball, stadium, player and LWF assets through
 * coroutine-style enumerators. Each model loader adds its model component to a target object and
 * yields until the model's creation task ends. It then copies the target's layer onto every
 * descendant, so the new children share it. The file also holds a star-rarity LWF player, a random
 * draw by percentage, and SkBall, which wraps a named root object with one child named ball.
 */
using UnityEngine;
using waitable_task;
using mount_man;
using model3d;
using Ws.WorkData.Common;
using Ws.WorkData;
using Ws;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using USnd;

namespace gacha
{
    internal static class GachaUtil
    {
        /// <summary>
        /// Adds component T through the GameObject constructor; a layer of -1 leaves the default,
        /// and any other value is set on the object and its descendants.
        /// </summary>
        public static T CreateGameObject<T>(string name, GameObject parent, bool isActive = true, int layer = -1)
        {
            GameObject obj = new GameObject(name, typeof(T));
            obj.transform.SetParent(parent.transform);
            if (layer > -1)
            {
                obj.layer = layer;
                SetLayerRecursive(obj, layer);
            }
            obj.SetActive(isActive);
            return obj.GetComponent<T>();
        }

        public static CardWork GetCaptainCard()
        {
            DeckWork work = Work.User.Decks[Work.User.CurrentDeckId];
            // CpPosIndex is 1-based, so 1 is subtracted to index the deck's position list, and the
            // user card ID found there selects the card.
            return Work.User.Cards[work.GetPosUserCardIds()[work.CpPosIndex-1]];
        }

        public static bool IsCaptainGk()
        {
            // Captain position 1 is taken as the keeper slot.
            return Work.User.Decks[Work.User.CurrentDeckId].CpPosIndex == 1;
        }

        /// <summary>
        /// Unlike the generic overload, this always applies the layer, but only on this object;
        /// worldPositionStays is passed to SetParent.
        /// </summary>
        public static GameObject CreateGameObject(string name, GameObject parent,
            bool IsActive, int layer, bool worldPositionStays=true)
        {
            var obj = new GameObject(name);
            obj.transform.SetParent(parent.transform, worldPositionStays);
            obj.SetActive(IsActive);
            obj.layer = layer;
            return obj;
        }

        /// <summary>
        /// Changes descendants only; the object's own layer is left as it is.
        /// </summary>
        public static void SetLayerRecursive(GameObject gameObject, int layer) {
            GetAllChildren(gameObject).ForEach(t => t.gameObject.layer = layer);
        }

        public static List<Transform> GetAllChildren(GameObject gameObject)
        {
            return GetAllChildren(gameObject.transform);
        }

        /// <summary>
        /// Walks depth-first, each parent before its children, with the root excluded; for example,
        /// A with children B (which has child C) and D gives B, C, D. A single list is filled in
        /// place through the recursion.
        /// </summary>
        public static List<Transform> GetAllChildren(Transform transform, List<Transform> children = null)
        {
            if (children == null)
            {
                children = new List<Transform>();
            }
            foreach (Transform t in transform)
            {
                children.Add(t);
                GetAllChildren(t, children);
            }
            return children;
        }

        public static IEnumerator<object> LoadBallModelAsync(BallModelConfig config, GameObject targetObj)
        {
            var ballModel = targetObj.AddComponent<BallModel>();
            Task task = ballModel.CreateAsync(config);
            // Yielding the task waits for the model to finish building before the layers are set.
            yield return task;
            SetLayerRecursive(targetObj, targetObj.gameObject.layer);
        }

        public static IEnumerator<object> LoadStadiumAsync(StadiumModelConfig stadiumConfig, GameObject targetObj)
        {
            var stadiumModel = targetObj.AddComponent<StadiumModel>();
            yield return stadiumModel.CreateAsync(stadiumConfig);
            SetLayerRecursive(targetObj, targetObj.gameObject.layer);
        }

        public static IEnumerator<object> LoadPlayerModelAsync(
            uint cardId, 
            UniformWork uniformWork, 
            bool isKeeper,
            GameObject targetObj
        ) {
            var playerModelAgent = new PlayerModelAgent();
            uint MainColorId = uniformWork.MainColorId;
            uint SubColorId = uniformWork.SubColorId;
            // For a keeper, the callback of GetColorIdCustomGK replaces the main and sub colors
            // that are passed to SetModel.
            if (isKeeper) {
                UniformColorChecker.GetColorIdCustomGK(uniformWork.UniformId, uniformWork.MainColorId,
                    (main, sub) => { MainColorId=main; SubColorId=sub; });
            }
            var prepare = playerModelAgent.SetModel(cardId, uniformWork.UniformId, 
                uniformWork.SocksUniformId, MainColorId, SubColorId, isKeeper,false, 0u);
            // Steps the preparation enumerator by hand so that each of its yields passes through
            // to the caller.
            while (prepare.MoveNext()) {
                yield return prepare.Current;
            }

            var character = targetObj.AddComponent<PlayerModel>();
            // The creation task is disposed once it has finished.
            using (var task = character.CreateAsync(playerModelAgent.GetModel(), Priority.Normal)) {
                yield return task;
            }

            SetLayerRecursive(targetObj, targetObj.gameObject.layer);
        }

        public static List<Task> LoadAllLwfPlayer(GameObject obj) {
            // Inactive LWF players are included, and each one loads on the root object's layer.
            return obj.transform.GetComponentsInChildren<GachaLwfPlayer>(true)
                .Select(p => Task.RunStatic(p.Load(obj.layer))).ToList();
        }

        public static List<Task> LoadAllLwfPlayer(List<GameObject> objs) {
            return objs.SelectMany(LoadAllLwfPlayer).ToList();
        }

        public static bool Lottery(float probability, float max = 100.0f) {
            // A probability of 0 always misses and one equal to max always hits; otherwise it hits
            // when a float from Random.Range(0, max) is at most the probability, so 30 hits about
            // 30% of the time with max 100.
            if (probability == 0) {
                return false;
            }
            if (probability == max) {
                return true;
            }
            return probability >= UnityEngine.Random.Range(0, max);
        }
    }
    
    class RarityLwf : GachaLwfPlayer
    {
        /// <summary>
        /// Frame label pattern; with the default rarity of 5 it names fr_star5 in the mc_star clip.
        /// </summary>
        private const string fr = "fr_star{0}";
        private int _rarity = 5;

        public int Rarity {
            get { return _rarity; }
            set { _rarity = value; }
        }

        private void OnEnable() {}

        public void Play() {
            gotoAndPlayMovieAllMc();
        }

        override protected void gotoAndStopMovieAllMc() {
            // Both overrides jump the mc_star clip to the label for the current Rarity, one
            // stopping there and one playing from there.
            _lwfObj.GotoAndStopMovie("mc_star", string.Format(fr, Rarity), true);
        }
        override protected void gotoAndPlayMovieAllMc() {
            _lwfObj.GotoAndPlayMovie("mc_star", string.Format(fr, Rarity), true);
        }
    }

    public class SkBall
    {
        private GameObject _obj;
        private GameObject _skBallObj;

        /// <summary>
        /// Builds a root object named by name under parent, with one child named ball; the child is
        /// attached before the root is parented.
        /// </summary>
        public SkBall(GameObject parent, string name)
        {
            _obj = new GameObject();
            this._obj.name = name;
            _skBallObj = new GameObject();
            _skBallObj.transform.SetParent(_obj.transform);
            _obj.transform.SetParent(parent.transform);
            _skBallObj.name = "ball";
        }

        public Vector3 Pos
        {
            // Gives the ball child's world position, not the root's.
            get { return this._skBallObj.transform.position; }
        
        }
        public Transform Transform
        {
            get { return this._obj.transform; }
        
        }

        public Transform SkTransform
        {
            get { return this._skBallObj.transform; }
        }

        public void SetActive(bool active)
        {
            // Toggling the root also hides or shows the ball child.
            _obj.SetActive(active);
        }
    }
}
