/*
 * A singleton that, on a successful Awake, loads the DownloadingViewController prefab from
 * Resources by the type's name, places it under the foreground canvas, and keeps its controller in
 * View.
 */
using UnityEngine;
using Ws;

/// <summary>
/// ダウンロード表示の管理: 常駐のダウンロード表示(DownloadingViewController)を前面のキャンバスに置いて保持する.
/// </summary>
public class DownloadingViewManager : SingletonMonoBehaviour<DownloadingViewManager>
{
	public DownloadingViewController View { get; private set; }

	void Awake()
	{
		if( !SetupUniqueComponent() )
		{
			return;
		}
		GameObject prefab = Resources.Load<GameObject>( typeof( DownloadingViewController ).Name );
		GameObject canvas = CanvasManager.Instance.GetCanvas( CanvasManager.CANVAS_ID.FG );
		// With no FG canvas, the view is created at the scene root.
		GameObject go = Instantiate( prefab, canvas != null ? canvas.transform : null, false );
		View = go.GetComponent<DownloadingViewController>();
	}
}
