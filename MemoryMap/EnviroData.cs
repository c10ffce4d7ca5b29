namespace MemoryMap
{
	/// <summary>The environment, from the simulator side.</summary>
	public sealed class EnviroData : SharedData<EnviroData.Layout>
	{
		public struct Layout
		{
			public int IsDark;
		}
	}
}
