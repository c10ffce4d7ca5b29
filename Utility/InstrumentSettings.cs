namespace Utility
{
	/// <summary>
	/// The instrument's settings from the panel launcher (StartUp.parseCommandLine), with defaults
	/// for the program started alone.
	/// </summary>
	public static class InstrumentSettings
	{
		public static string panelName;
		public static int instrumentNumber;
		public static string interfaceIPAddress;
		public static int interfacePortNumber;
		public static bool lockInstrument;
		public static bool showBezel = true;
		// Milliseconds between two reads of the shared memory, at least 1.
		public static int valueReadInterval = 100;
		// "Lies Environment.IsDark" or "Lies LightOn"
		public static string instrumentLighting = "Lies Environment.IsDark";
		public static bool enableNightMode = true;
		// Nothing in this program licenses the instrument.
		public static bool instrumentLicensed = false;
	}
}
