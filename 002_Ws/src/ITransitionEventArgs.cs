/*
 * Event data pairing a transition action with its timing; the helpers test which action is set.
 */
using UnityEngine;
using System;

public class ITransitionEventArgs : EventArgs
{
	public Transition.Action   Action { get; set; }
	public Transition.Timing   Timing { get; set; }

	// 有効な再生方法が設定されているか.
	public bool IsActionEnable()
	{
		// None is the enum's zero value, so a new instance reports false until Action is set.
		return (this.Action != Transition.Action.None);
	}

	// 再生方法="出現ならばtrue".
	public bool IsAppear()
	{
		return (this.Action == Transition.Action.Appear);
	}

	// 再生方法="消滅ならばtrue".
	public bool IsDisappear()
	{
		return (this.Action == Transition.Action.Disappear);
	}
}
