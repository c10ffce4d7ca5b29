using System;

namespace Utility
{
	public static class StartUp
	{
		/// <summary>
		/// Takes the panel launcher's settings from their fixed positions; args[0] is the program.
		/// The eleventh argument is not read by this instrument.
		/// </summary>
		public static void parseCommandLine(string[] args)
		{
			InstrumentSettings.panelName = args[1];
			InstrumentSettings.instrumentNumber = Convert.ToInt32(args[2]);
			ApplicationSettings.dataFilePath = args[3];
			InstrumentSettings.interfaceIPAddress = args[4];
			InstrumentSettings.interfacePortNumber = Convert.ToInt32(args[5]);
			InstrumentSettings.valueReadInterval = Convert.ToInt32(args[6]);
			InstrumentSettings.lockInstrument = Convert.ToBoolean(args[7]);
			InstrumentSettings.showBezel = Convert.ToBoolean(args[8]);
			InstrumentSettings.instrumentLighting = args[9];
			InstrumentSettings.enableNightMode = Convert.ToBoolean(args[10]);
		}
	}
}
