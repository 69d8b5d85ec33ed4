/*
 * Counts the displayed number up to Point at DeltaPoint per unit of MatchTime.time. It starts from
 * the value that would reach Point after MaxTime.
 */
using UnityEngine;
using UnityEngine.UI;


namespace match.panel
{
	class MatchPanelCountUpTextComponent : MonoBehaviour
	{
		public Text PointText;
		public int Point;
		public int DeltaPoint;
		public float MaxTime;

		private float m_startTime;
		private int   m_startPoint;
		private int   m_currentPoint;

		public float CurrentPoint
		{
			get { return m_currentPoint; }
		}

		public void Start()
		{
			m_startTime = MatchTime.time;
			// For example, Point 100, DeltaPoint 20 and MaxTime 3 start at 40 and reach 100 after
			// 3 units. A negative start is clamped to 0, which shortens the count.
			m_startPoint = Point - (int)(DeltaPoint * MaxTime);
			if (m_startPoint < 0)
			{
				m_startPoint = 0;
			}

			m_currentPoint = m_startPoint;

			setPointText( m_startPoint );
		}

		void LateUpdate()
		{
			var delta = MatchTime.time - m_startTime;
			var current = m_startPoint + (int)(DeltaPoint * delta);
			if (current > Point)
			{
				current = Point;
			}

			// The text is rewritten only when the whole-number value changes, not every frame.
			if (m_currentPoint != current)
			{
				m_currentPoint = current;
				setPointText( current );
			}
		}

		private void setPointText( int point )
		{
			PointText.text = point.ToString();
		}

		public void Destroy()
		{
			Destroy( gameObject );
		}
	}
}
