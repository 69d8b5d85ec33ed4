/*
 * Collects the direct children of this object as the formation's position markers when Start runs,
 * then sets IsLoaded. Positions is null until then, so callers must wait for IsLoaded. Deeper
 * descendants are not included.
 */
using System.Collections.Generic;
using UnityEngine;

namespace match_viewer
{
    public class FormationObject : MonoBehaviour
    {
        /// <summary>フォーメーションの子に存在する全ての場所オブジェクト</summary>
        private List<GameObject> mPositions;

        /// <summary>ロードを行ったかどうか</summary>
        private bool mIsLoaded;

        /// <summary>フォーメーションの子に存在する全ての場所オブジェクト</summary>
        public List<GameObject> Positions { get { return mPositions; } }
        /// <summary>ロードを行ったかどうか</summary>
        public bool IsLoaded { get { return mIsLoaded; } }

        // Use this for initialization
        private void Start()
        {
            mPositions = new List<GameObject>();
            foreach(Transform child in this.transform)
            {
                mPositions.Add(child.gameObject);
            }

            mIsLoaded = true;
        }
    }
}
