using UnityEngine;

/// <summary>
/// 能力値のレーダーチャート: 値を最大値との割合にして, 中心から各軸(上から時計回り)へ伸ばした多角形の頂点(半径 1)にする.
/// </summary>
public class RadarChartScript : MonoBehaviour
{
	uint[] _values = new uint[0];
	uint _max = 1;
	Vector2[] _vertices = new Vector2[0];

	/// <summary>
	/// チャートの値と最大値. values が null なら空のチャート.
	/// </summary>
	public void setChartData(uint[] values, uint max)
	{
		_values = values ?? new uint[0];
		_max = max > 0 ? max : 1;
		SetVerticesDirty();
	}

	/// <summary>
	/// 頂点を作り直す(描画は無い).
	/// </summary>
	public void SetVerticesDirty()
	{
		_vertices = new Vector2[_values.Length];
		for (int i = 0; i < _values.Length; i++)
		{
			float angle = Mathf.PI / 2 - 2 * Mathf.PI * i / _values.Length;
			float rate = Mathf.Clamp01((float)_values[i] / _max);
			_vertices[i] = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * rate;
		}
	}
}
