using System;
using UnityEngine;

namespace match.panel
{
/// <summary>
/// スタンプ禁止
/// </summary>
internal class StampDisablerPanel: IPanel
{
	/// <summary>
	/// Hides the stamp-sender layer when the panel is created and then does nothing more.
	/// </summary>
	public StampDisablerPanel(MatchPanelStampDisablerConfig config)
	{
		// 最初に非表示にしておく
		MatchPanelMan.SetVisible(PanelLayer.StampSender, false);
		
		// activate
		Enable = true;
	}
	
	// IDisposable member
	public void Dispose()
	{
		// no-op
	}
	
	// IPanel interface member
	public bool Enable { get; set; }
	public void OnBeforeDisable() {}
	public void UpdateDelta(float deltaTime) {}
}

}
