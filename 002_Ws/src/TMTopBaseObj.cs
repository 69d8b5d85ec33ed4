/*
 * Builds the top screen from its header, body and footer. Init starts their three Init coroutines
 * together, waits on them, then starts the API manager's update work. Dispose releases the three
 * parts and stops that work.
 */
using System.Collections;

public class TMTopBaseObj : TMObj, System.IDisposable
{
	public TMTopHeaderObj	header;
	public TMTopBodyObj		body;
	public TMTopFooterObj	footer;
	
	//-------------------------------------------------------------------------
	// 初期化.
	public IEnumerator Init()
	{
		_parallelProcessList.Clear();
		_parallelProcessList.Add(StartCoroutine(header.Init()));
		_parallelProcessList.Add(StartCoroutine(body.Init()));
		_parallelProcessList.Add(StartCoroutine(footer.Init()));
		yield return ParallelPrecess();

		StartCoroutine(TMApiManager.GetInstance().StartUpdateWork());
	}
		
	//-------------------------------------------------------------------------
	// かいほう.
	public new void Dispose()
	{
		header.Dispose();
		body.Dispose();
		footer.Dispose();

		TMApiManager.GetInstance().StopUpdateWork();
	}
}
