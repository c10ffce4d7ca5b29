using System.Runtime.InteropServices;

namespace MemoryMap
{
	/// <summary>A switch press that the simulator side leaves for the instrument.</summary>
	public sealed class ButtonData : SharedData<ButtonData.Layout>
	{
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct Layout
		{
			// The name of the pending press, empty when there is none.
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
			public string ButtonPressed;
		}

		public static void getButtonPress()
		{
			read();
		}

		public static void removeButtonPress()
		{
			data.ButtonPressed = "";
			block.Write(data);
		}
	}
}
