/*
 * Defines the contract a uniform viewer fulfils, which is applying new uniform settings with an
 * optional loaded callback and cleaning up when the viewer ends, together with the settings struct
 * passed to it.
 */
using UnityEngine;

namespace model_viewer
{
    public abstract class UniformViewBase : MonoBehaviour
    {
        public abstract void OnChangeUniform( UniformParam param, System.Action loaded = null );

        public abstract void OnViewerEnd();
    }

    public struct UniformParam
    {
        public int uniformId;
        public int socksId;
        public int mainColorId;
        public int subColorId;
        public bool isKeeper;
        public bool isCaptain;
        public bool isHigh;

        public bool isNight;

        public bool isDestroy;

        /// <summary>
        /// Returns true at the first field that differs. isNight is not compared, so two settings
        /// that differ only in night mode count as the same.
        /// </summary>
        public static bool IsChange(UniformParam p1, UniformParam p2)
        {
            if ( p1.uniformId != p2.uniformId )
            {
                return true;
            }
            if ( p1.socksId != p2.socksId )
            {
                return true;
            }
            if ( p1.mainColorId != p2.mainColorId )
            {
                return true;
            }
            if ( p1.subColorId != p2.subColorId )
            {
                return true;
            }
            if ( p1.isKeeper != p2.isKeeper )
            {
                return true;
            }
            if ( p1.isCaptain != p2.isCaptain )
            {
                return true;
            }
            if ( p1.isHigh != p2.isHigh )
            {
                return true;
            }
            if ( p1.isDestroy != p2.isDestroy )
            {
                return true;
            }
            return false;
        }
    }
}
