namespace model3d
{
	/// <summary>
	/// ユニフォームの組み立てに使う色(マスター UniformColor の id)
	/// </summary>
	internal class AssemblyInfo
	{
		public uint MainColorId { get; private set; }
		public uint SubColorId { get; private set; }

		public AssemblyInfo(uint mainColorId, uint subColorId)
		{
			MainColorId = mainColorId;
			SubColorId = subColorId;
		}
	}
}
