/*
 * Defines the card parameters passed to a model viewer and the abstract view a viewer controller
 * talks to: OnChangeCard receives a new CardParam and may report back through loaded, and
 * OnViewerEnd closes the view.
 */
using System;
using UnityEngine;

namespace model_viewer
{
    public struct CardParam
    {
        /// <summary>
        /// カードID
        /// </summary>
        public int cardId;
        public bool isHigh;
        public bool isDestroy;

        /// <summary>
        /// A difference in any of the three fields counts as a change.
        /// </summary>
        public static bool IsChange(CardParam lhs, CardParam rhs)
        {
            if (lhs.cardId != rhs.cardId) { return true; }
            if (lhs.isHigh != rhs.isHigh) { return true; }
            if (lhs.isDestroy != rhs.isDestroy) { return true; }

            return false;
        }
    }

    public abstract class ViewBase : MonoBehaviour
    {
        /// <summary>
        /// カードを切り替えた時に呼び出す
        /// </summary>
        /// <param name="param"></param>
        /// <param name="loaded"></param>
        public abstract void OnChangeCard(CardParam param, Action<CardParam> loaded = null);

        /// <summary>
        /// View終了時
        /// </summary>
        public abstract void OnViewerEnd();
    }
}
