namespace Ws.Net.EvleraTest
{



    /// <summary>
    /// リクエストパラメータ
    /// </summary>
    [System.Serializable]
    public class DataAccessSample : RequestBase
    {
        /// <summary>コンストラクタ.</summary>
        public DataAccessSample()
        : base("tanakatest.DataAccessSample")
        {
        }
    }
}
