namespace MemoryMap
{
	/// <summary>
	/// The radios' frequencies, from the simulator side: 25 kHz values in hundredths of a MHz
	/// (12345 is 123.45), the _833 values in thousandths (123450 is 123.450).
	/// </summary>
	public sealed class RadioData : SharedData<RadioData.Layout>
	{
		public struct Layout
		{
			public int COM1, COM1STBY, COM1_833, COM1STBY_833, NAV1, NAV1STBY;
			public int COM2, COM2STBY, COM2_833, COM2STBY_833, NAV2, NAV2STBY;
		}
	}
}
