using System;
using System.Windows.Forms;
using PerpetuumSoft.Instrumentation.Windows.Forms;
using Utility;

/// <summary>
/// Run as "NAV2BN2.Tests.exe" with the panel launcher's 11 arguments, it starts the program through
/// its Main and prints what the start set up, a line each, then closes the panel.
/// </summary>
public static class Launcher
{
	public static void Main()
	{
		Application.Idle += Report;
		typeof(InstrumentForm).Assembly.EntryPoint.Invoke(null, null);
	}

	private static void Report(object sender, EventArgs e)
	{
		Application.Idle -= Report;
		InstrumentForm form = (InstrumentForm)Application.OpenForms[0];
		Console.WriteLine(ApplicationSettings.iniPathInstrument);
		Console.WriteLine(AvionicsLink.interfaceEndPoint);
		Console.WriteLine("context menu: " + (Panel.Field<IndicatorWidget>(form, "widget").ContextMenuStrip != null));
		Console.WriteLine("close item: " + Panel.Field<ToolStripMenuItem>(form, "mnuClose").Available);
		Console.WriteLine("licensed: " + InstrumentSettings.instrumentLicensed);
		form.Close();
	}
}
