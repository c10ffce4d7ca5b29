namespace MemoryMap
{
	/// <summary>The aircraft's systems, from the simulator side.</summary>
	public sealed class AcfSystemsData : SharedData<AcfSystemsData.Layout>
	{
		public struct Layout
		{
			public int AvionicsPowerOn;
		}
	}
}
