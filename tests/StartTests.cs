/*
 * Checks how the instrument starts. When started directly, it verifies the default size, ini path,
 * interface endpoint, update timer and close item. It also checks the settings a launched process
 * reports from its command-line arguments, and that the unlicensed widget hides when the licence
 * timer's handler runs.
 */
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Utility;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartsAloneAtItsSizeAndClosesFromItsMenu()
	{
		InstrumentForm form = Panel.Start();
		Assert.Equal(new Size(500, 160), form.Size);
		// The ini path is the data folder plus a fixed file name, and the endpoint is the loopback
		// address on AvionicsLink.interfacePort.
		Assert.Equal(ApplicationSettings.dataFilePath + "\\RadioComNavBN2.ini", ApplicationSettings.iniPathInstrument);
		Assert.Equal("127.0.0.1:" + AvionicsLink.interfacePort, AvionicsLink.interfaceEndPoint.ToString());
		Assert.True(Panel.Field<Timer>(form, "updateTimer").Enabled);
		// Clicking the close item disposes the form, which is why this test needs no using block.
		Panel.Click(form, "mnuClose");
		Assert.True(form.IsDisposed);
	}

	[Fact]
	public void StartsFromTheLauncherWithItsSettings()
	{
		string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		string exe = new System.Uri(typeof(Launcher).Assembly.CodeBase).LocalPath;
		// The name and number arguments become Cockpit_3.ini inside the temporary folder, as the
		// first expected output line shows, followed by the given address and port.
		ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" Cockpit 3 \"" + folder + "\" 127.0.0.1 49123 50 True True \"Lies LightOn\" False -")
		{
			UseShellExecute = false,
			RedirectStandardOutput = true,
		};
		using (Process launched = Process.Start(start))
		{
			// Output is read to the end before waiting for exit so a full pipe cannot stall the
			// child. Splitting on newline leaves a final empty entry after the last line.
			string output = launched.StandardOutput.ReadToEnd();
			launched.WaitForExit();
			Assert.Equal(new[] { folder + "\\Cockpit_3.ini", "127.0.0.1:49123", "context menu: False", "close item: False", "licensed: False", "" }, output.Split('\n'));
		}
	}

	[Fact]
	public void UnlicensedWidgetHidesWhenTheLicenceTimerTicks()
	{
		using (InstrumentForm form = Panel.Start())
		{
			// The handler is invoked directly with a null sender instead of waiting for the timer
			// to fire.
			Panel.Call(form, "t_Tick", null, System.EventArgs.Empty);
			Assert.False(Panel.Widget(form).Visible);
		}
	}
}
