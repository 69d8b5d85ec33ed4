using UnityEngine;
using System.Diagnostics;
using System.Text;

namespace match
{
	/// <summary>
	/// Profile measurement
	/// </summary>
	/// <remarks>
	/// <para>Processing time of each range is measured when using tick ().</para>
	/// <para>It is ignored in release build</para>
	/// </remarks>
	struct Profile
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="n"></param>
		/// <param name="title"></param>
		public Profile(int n, string title="")
		{
			// n bounds the number of marks, including the start mark; more than n-1 Tick calls
			// overflow the arrays.
			m_title = title;
			m_t0 = new long[n];
			m_id = new string[n];
			m_sw = new Stopwatch();
			m_sw.Stop();
			// The stopwatch never ran before this, so the start mark is 0.
			m_t0[0] = m_sw.ElapsedMilliseconds;
			m_sw.Start();
			m_n = 1;
		}

		/// <summary>
		/// 結果を出力する
		/// </summary>
		[Conditional("MATCH_ENABLE_PROFILE")]
		public void Dispose()
		{
			m_sw.Stop();
			if ( m_n <= 1) {return;}
			StringBuilder builder = new StringBuilder();
			if(m_title.Length > 0)
			{
				// The total covers the span from the start to the last tick.
				builder.Append(string.Format("Profile:{0}:{1}", m_t0[m_n - 1] -  m_t0[0], m_title));
			}
			else
			{
				builder.Append(string.Format("Profile:{0}" ,m_t0[m_n - 1] - m_t0[0]));
			}
			for (int i = 1; i < m_n; i++)
			{
				if ( m_id[i].Length >0)
				{
					// Each entry shows the time since the previous mark, in milliseconds.
					builder.Append(string.Format(" {0}:{1}", m_t0[i] - m_t0[i-1], m_id[i]));
				}
				else
				{
					builder.Append(string.Format(" {0}", m_t0[i] -  m_t0[i-1]));
				}
				
			}
			UnityEngine.Debug.Log(builder.ToString());
		}

		/// <summary>
		/// 対象箇所の測定を加える。
		/// </summary>
		/// <param name="id">識別子</param>
		[Conditional("MATCH_ENABLE_PROFILE")]
		public void Tick(string id = "")
		{
			// Tick ids must not be null, because Dispose reads their Length.
			m_id[m_n] = id;
			m_sw.Stop();
			m_t0[m_n] =  m_sw.ElapsedMilliseconds;
			m_sw.Start();
			m_n++;
		}

	#region 秒計測

		private Stopwatch m_sw;
		private string m_title;
		private long[] m_t0;
		private string[] m_id;
		private int m_n;

	#endregion
	}
}
