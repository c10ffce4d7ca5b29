/*
 * Runs InstrumentForm as the main window on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace NAV2BN2
{
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.Run(new InstrumentForm());
		}
	}
}
