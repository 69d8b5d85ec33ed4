namespace Ws.Net.EvleraTest
{



    /// <summary>
    /// リクエストパラメータ
    /// </summary>
    [System.Serializable]
    public class SceneDataAccessSample : RequestBase
    {
        /// <summary>コンストラクタ.</summary>
        public SceneDataAccessSample()
        : base("tanakatest.SceneDataAccessSample")
        {
        }
    }
}
