using System.Collections.Generic;
using UnityEngine;

namespace match
{
	/// <summary>
	/// Double ended queue
	/// </summary>
	/// <remarks>
	/// <para>Efficient storage operation at both ends with stack and queue operation.</para>
	/// </remarks>
	[System.Serializable]
	class Deque<T>
	{
	#region Public Property

		/// <summary>
		/// Data count
		/// </summary>
		public int Count { get { return m_count; } }

		/// <summary>
		/// Refer data at head in queue.
		/// </summary>
		public T First { get { return m_buffer[m_tail]; } }
		/// <summary>
		/// I refer the data of the tail of the queue.
		/// </summary>
		public T Last { get { return m_buffer[(m_tail + m_count - 1) % m_buffer.Length]; } }

		/// <summary>
		/// 内部キャパシティ
		/// </summary>
		public int Capacity
		{
			// Capacity only grows; a value at or below the current length is ignored, so the
			// buffer never shrinks.
			get { return m_buffer.Length; }
			set
			{
				if (m_buffer.Length >= value) { return; }
				// Top is read before the buffer is swapped, because it depends on the old length.
				int top = Top;
				int extend = (m_tail < top || m_count == 0) ? 0 : value - m_buffer.Length;
				T[] buffer = new T[value];
				for (int i = 0; i < top; ++i) { buffer[i] = m_buffer[i]; }
				// When the run wraps, elements from Top to the old end move up by the added size, so it
				// stays contiguous. Example: length 16 grown to 24 shifts slots 5..15 to 13..23.
				for (int i = top; i < m_buffer.Length; ++i) { buffer[i + extend] = m_buffer[i]; }
				// The head index moves with the shifted run; m_tail and Top stay consistent after
				// growth.
				m_tail += extend;
				m_buffer = buffer;
			}
		}

	#endregion

	#region Private Property

		private int Top { get { return (m_tail + m_count) % m_buffer.Length; } }

	#endregion

	#region Public Method
	
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Deque() { Clear(); }

		/// <summary>
		///I disappear all the data.
		/// </summary>
		public void Clear() { m_buffer = new T[StartSize]; m_count = 0; m_tail = 0; }

		/// <summary>
		/// I store it at the end of queue.
		/// </summary>
		/// <param name="value">Storage data</param>
		public void Push(T value) { PushLast(value); }

		/// <summary>
		/// I store it at the end of queue.
		/// </summary>
		/// <param name="value">Storage data</param>
		public void PushLast(T value)
		{
			// When full, the buffer grows by half, for example 16 to 24 and then 36.
			if (m_count >= m_buffer.Length) { int ext = m_buffer.Length / 2; Capacity = m_buffer.Length + ext; }
			m_buffer[Top] = value;
			m_count++;
		}

		/// <summary>
		/// I store it ahead of the queue.
		/// </summary>
		/// <param name="value">Storage data</param>
		public void PushFirst(T value)
		{
			if (m_count >= m_buffer.Length) { int ext = m_buffer.Length/2;  Capacity = m_buffer.Length+ext;}

			// The head steps back one slot and wraps to the last slot below zero.
			m_tail--;
			if (m_tail < 0) { m_tail = m_buffer.Length - 1; }
			m_buffer[m_tail] = value;
			m_count++;
		}

		/// <summary>
		/// I pull out the data from the head end of the queue.
		/// </summary>
		public void Pop() { PopFirst(); }

		/// <summary>
		/// I pull out the data from the head end of the queue.
		/// </summary>
		public void PopFirst()
		{
			// Nothing is checked or cleared here; popping an empty deque makes m_count negative,
			// and the old slot keeps its reference.
			m_count--;
			m_tail = (m_tail + 1) %m_buffer.Length;
		}

		/// <summary>
		/// I reluctantly pull out the data from the queue end.
		/// </summary>
		public void PopLast()
		{
			// Only the count shrinks; the slot keeps its value until it is overwritten.
			m_count--;
		}

		/// <summary>
		/// I reverse the data and enumerate it.
		/// </summary>
		/// <returns>Enumerator</returns>
		public IEnumerator<T> ReverserEnumerator()
		{
			int i = m_count;
			while(i>0)
			{
				// Index math is modulo the buffer length, so it reads across the wrap point.
				yield return m_buffer[(m_tail + i - 1) % m_buffer.Length];
				i--;
			}
		}
		/// <summary>
		///Enumerate the data from the head of the queue.
		/// </summary>
		/// <returns>Enumerator</returns>
		public IEnumerator<T> GetEnumerator()
		{
			int i = 0;
			while(i<m_count)
			{
				yield return m_buffer[(m_tail + i) % m_buffer.Length];
				i++;
			}
		}
	#endregion

	#region Private

		/// <summary>
		/// Live items run from m_tail for m_count slots, wrapping modulo the buffer length.
		/// </summary>
		private T[] m_buffer;
		private int m_tail;
		private int m_count;
		private const int StartSize = 16;

	#endregion
	}
}
