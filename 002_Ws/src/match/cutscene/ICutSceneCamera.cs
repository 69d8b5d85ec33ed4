using UnityEngine;

namespace match.cutscene
{

    /// <summary>
    /// カットシーンに使われるカメラの制御を行います.
    /// </summary>
    internal interface ICutSceneCamera : System.IDisposable
    {
        /// <summary>
        /// 更新.
        /// </summary>
        /// <param name="deltaTime">Delta time.</param>
        /// <param name="camera">Camera.</param>
        /// <param name="target">Target.</param>
        void UpdateDelta(float deltaTime, Camera camera, Transform target);
    }
}
