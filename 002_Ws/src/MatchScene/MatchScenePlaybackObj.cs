/*
 * Cutscene shown while the match plays. It registers the retire flow on the stage manager, then,
 * for non-NPC matches with stamp sending enabled, waits until the stamp sender button is ready and
 * reports a disabled stamp feature on the match event hub.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using static CSDEF;
using match.stage;
using match.panel;

namespace MatchScene
{
	// 再生カットシーン
	public class MatchScenePlaybackObj : MatchSceneObj
	{
		public override IEnumerator Init(MatchSceneConfig sceneConfig)
		{
			return base.Init(sceneConfig);
		}

		protected override IEnumerator PlayScene()
		{
			yield return base.PlayScene();

			// リタイア
			var comp = FindObjectOfType<MatchStageManComponent>();
			// When retirement completes, the callback raises match retired, match end and scene
			// changed, in that order, so end handlers run before the cutscene changes.
			comp.SetRetireStage(new StageID() { ID = Define.DicStage[SCENE.END] }, null,
				() => {
					EventManager.GetInstance().InvokeMatchRetired();
					EventManager.GetInstance().InvokeMatchEnd();
					EventManager.GetInstance().InvokeSceneChanged();
				}
			);

			// All three conditions must hold; otherwise the coroutine ends right after registering
			// the retire callback.
			if(MatchDataManager.startInfo.matchSetting.StampPanelOn
				&& MatchDataManager.startInfo.matchSetting.StampSenderOn
				&& !MatchDataManager.IsNPCMatch()) {
				// スタンプ送信ボタンの初期化完了を待つ
				MatchPanelStampSenderComponent stampSender = null;
				// Polls once per frame, first until a sender component exists and then until it
				// reports that it is initialized.
				while(true) {
					// Once found, the sender is kept, so the scene is searched again only while it
					// is still missing.
					if(stampSender == null) {
						stampSender = FindObjectOfType<MatchPanelStampSenderComponent>();
					}
					if(stampSender == null) {
						yield return null;
					} else if(!stampSender.IsInitialized()) {
						yield return null;
					} else {
						break;
					}
				}
				// スタンプ機能が使用できなければ通知
				if(!SingletonMonoBehaviour<MatchStampManager>.Instance.IsEnable()) {
					// This notification goes to match.MatchEventMan, not to this namespace's
					// EventManager.
					match.MatchEventMan.GetInstance().InvokeStampSendDisabled();
				}
			}
		}
	}
}
