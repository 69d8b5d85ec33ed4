/*
 * Scrolls the child named "Text" horizontally inside this rect. New text enters from the right at
 * quick speed, stops at x = 0 for waitSecond, then moves left at marqueeSpeed until it has passed
 * fully off the left edge. It then restarts from the right with the next entry. SetTexts joins all
 * strings into a single entry, so the cycle keeps repeating the same text. SetNoMove freezes
 * movement only while the text is narrower than the frame.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Marquee : MonoBehaviour
{
	public float marqueeSpeed = 100f;
	private float marqueeQuickSpeed = 10f;
	private int marqueeIndex;
	private double waitSecond = 2.0;
	private List<string> marqueeText = new List<string>
	{
		string.Empty
	};
	private bool checkTime;
	private DateTime startTime;
	private bool noMove;
	private Text mMainText;
	private RectTransform mRectTransform;
	private RectTransform mMainTextRectTransform;
	private void Awake()
	{
		this.mMainText = base.transform.FindChild("Text").GetComponent<Text>();
		this.mRectTransform = base.gameObject.GetComponent<RectTransform>();
		this.mMainTextRectTransform = base.transform.FindChild("Text").GetComponent<RectTransform>();
	}
	private void Start()
	{
		this.mMainText.text = this.marqueeText[0];
	}
	private void Update()
	{
		Vector3 localPosition = this.mMainTextRectTransform.localPosition;
		float width = this.mRectTransform.rect.width;
		float x = this.mMainTextRectTransform.sizeDelta.x;
		// noMove has an effect only when the frame is wider than the text. Text that is too long
		// keeps scrolling regardless.
		if (this.noMove && width > x)
		{
			return;
		}
		// Once the text has moved left by its whole width, it jumps to the right edge of the frame
		// and the next entry is shown.
		if (localPosition.x < -x)
		{
			this.mMainTextRectTransform.localPosition = new Vector3(width, 0f, 0f);
			this.ToNextText();
			return;
		}
		float num = 1f;
		// A positive x means the text is still entering from the right, so it moves ten times
		// faster.
		if (localPosition.x > 0f)
		{
			num = this.marqueeQuickSpeed;
		}
		// An exact zero is reached through the clamp below or through Reset. At zero the text
		// waits until waitSecond has elapsed since the pause began.
		if (localPosition.x == 0f)
		{
			num = 0f;
			if (!this.checkTime)
			{
				localPosition.x = 0f;
				this.checkTime = true;
				this.startTime = DateTime.Now;
			}
			double totalSeconds = (DateTime.Now - this.startTime).TotalSeconds;
			if (totalSeconds < this.waitSecond)
			{
				return;
			}
			this.checkTime = false;
		}
		// With speed 100, deltaTime 0.02 and the quick factor 10, the text moves 20 units this
		// frame.
		Vector3 vector = localPosition - new Vector3(this.marqueeSpeed * Time.deltaTime * num, 0f, 0f);
		if (num == this.marqueeQuickSpeed && vector.x < 0f)
		{
			// Stops entering text exactly at zero so that the pause branch triggers on the next
			// frame.
			vector.x = 0f;
		}
		else if (num == 0f && localPosition.x == 0f)
		{
			// After the pause the multiplier is zero, so the step would be zero as well. Moving by
			// one normal-speed step takes x below zero, and the following frames scroll at normal
			// speed.
			vector.x = -this.marqueeSpeed * Time.deltaTime;
		}
		this.mMainTextRectTransform.localPosition = vector;
	}
	public void ClearText()
	{
		this.SetText(string.Empty);
	}
	public void SetText(string text)
	{
		this.SetTexts(new List<string>
		{
			text
		});
	}
	public void SetTexts(List<string> texts)
	{
		// The components are looked up again because SetTexts may be called before Awake has run.
		this.mMainText = base.transform.FindChild("Text").GetComponent<Text>();
		this.mRectTransform = base.gameObject.GetComponent<RectTransform>();
		this.mMainTextRectTransform = base.transform.FindChild("Text").GetComponent<RectTransform>();
		this.marqueeText = new List<string>
		{
			string.Join("  ", texts.ToArray())
		};
		this.marqueeIndex = 0;
		this.mMainText.text = this.marqueeText[0];
		// Putting the text at x = 0 makes new text start with the pause instead of entering from
		// the right.
		this.Reset();
	}
	private void ToNextText()
	{
		this.marqueeIndex = ((this.marqueeIndex + 1 >= this.marqueeText.Count) ? 0 : (this.marqueeIndex + 1));
		this.mMainText.text = this.marqueeText[this.marqueeIndex];
	}
	public void ChangeFont(string fontName)
	{
		this.mMainText.font = Resources.Load<Font>(fontName);
	}
	public void Reset()
	{
		this.startTime = DateTime.Now;
		this.mMainTextRectTransform.localPosition = new Vector3(0f, 0f, 0f);
	}
	public void SetNoMove(bool value)
	{
		this.noMove = value;
	}
	public float GetMarqueeTime()
	{
		string text = this.mMainText.text;
		int byteCount = Encoding.GetEncoding("UTF-8").GetByteCount(text);
		int fontSize = this.mMainText.fontSize;
		// Estimates the text width as UTF-8 bytes times font size divided by 2. For 20 ASCII bytes
		// at size 30 that is 300 units, or 3 seconds at speed 100, not counting the pause.
		float num = (float)byteCount * (float)fontSize / 2f;
		return num / this.marqueeSpeed;
	}
}
