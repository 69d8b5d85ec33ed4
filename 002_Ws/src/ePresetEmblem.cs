/// <summary>
/// 決まった用途のエンブレムID
/// </summary>
public static class ePresetEmblem
{
	/// <summary>最初のエンブレム(同梱の1つだけのパックにある)</summary>
	public static readonly int default_image = (int)Ws.TextureLoader.EmblemAgent.INITIAL_STRAT_ID;
	/// <summary>デバッグ用(Resources の Debug 以下にある)</summary>
	public const int debug_image = 9999;
}
