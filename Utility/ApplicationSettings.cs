using System;

namespace Utility
{
	/// <summary>
	/// Where the program keeps its files.
	/// </summary>
	public static class ApplicationSettings
	{
		// The folder of the INI files. The panel launcher passes its own; started alone, the
		// program keeps them beside itself.
		public static string dataFilePath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');

		// The instrument's INI file, set by InstrumentForm.
		public static string iniPathInstrument;
	}
}
