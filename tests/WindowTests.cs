/*
 * Checks zooming by wheel, keys and the reset item, and that position, lock and zoom persist
 * through the instrument ini to the next start. It also checks that locking disables wheel zoom
 * and reset. Wheel and key events are sent straight to the widget's and form's handlers through
 * Panel.Call.
 */
using System.Drawing;
using System.Windows.Forms;
using Utility;
using Xunit;

public class WindowTests
{
	private static void Wheel(InstrumentForm form, int delta)
	{
		Panel.Call(Panel.Widget(form), "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, delta));
	}

	private static void Key(InstrumentForm form, Keys key)
	{
		Panel.Call(form, "OnKeyDown", new KeyEventArgs(key));
	}

	[Fact]
	public void ZoomByWheelAndKeysIsSavedAndResets()
	{
		using (InstrumentForm form = Panel.Start())
		{
			// Each wheel notch of 120 and each key press changes the scale by 0.0075. Four notches
			// give 1.03, so 500 by 160 grows to 515 by 165 (164.8 rounded). Add then raises the
			// scale to 1.0375, and two Subtracts lower it to 1.0225.
			Wheel(form, 120 * 4);
			Assert.Equal(1.03.ToString(), IniFiles.ReadInstrumentIni("Zoom", "Scale"));
			Assert.Equal(new Size(515, 165), form.Size);
			Key(form, Keys.Add);
			Assert.Equal(1.0375.ToString(), IniFiles.ReadInstrumentIni("Zoom", "Scale"));
			Key(form, Keys.Subtract);
			Key(form, Keys.Subtract);
			Assert.Equal(1.0225.ToString(), IniFiles.ReadInstrumentIni("Zoom", "Scale"));
			Panel.Click(form, "mnuResetZoom");
			Assert.Equal(new Size(500, 160), form.Size);
			Assert.Equal(1.0, Panel.Widget(form).ZoomScale);
		}
	}

	[Fact]
	public void PositionLockAndZoomAreRestoredAtTheNextStart()
	{
		using (InstrumentForm form = Panel.Start())
		{
			// Eight notches give a scale of 1.06, which shows at the next start as 530 by 170.
			Wheel(form, 120 * 8);
			form.Location = new Point(120, 80);
			Panel.Click(form, "mnuLockInstrument");
			Panel.Call(form, "OnDeactivate", System.EventArgs.Empty);
		}
		// The second start keeps the same data folder, so it reads back what the first form stored
		// before it was disposed.
		using (InstrumentForm form = Panel.Start(newDataFolder: false))
		{
			Assert.Equal(new Point(120, 80), form.Location);
			Assert.True(Panel.Field<ToolStripMenuItem>(form, "mnuLockInstrument").Checked);
			Assert.Equal(new Size(530, 170), form.Size);
		}
	}

	[Fact]
	public void LockingStoresItselfAndStopsWheelZoomAndReset()
	{
		using (InstrumentForm form = Panel.Start())
		{
			ToolStripMenuItem reset = Panel.Field<ToolStripMenuItem>(form, "mnuResetZoom");
			Panel.Click(form, "mnuLockInstrument");
			// The lock state is stored under Window, Top as the text True or False.
			Assert.Equal("True", IniFiles.ReadInstrumentIni("Window", "Top"));
			Assert.False(reset.Enabled);
			Wheel(form, 120);
			Assert.Equal(new Size(500, 160), form.Size);
			// A locked panel is not dragged: the press ends before Windows' drag call.
			Panel.Press(form, Panel.Background);

			Panel.Click(form, "mnuLockInstrument");
			Assert.Equal("False", IniFiles.ReadInstrumentIni("Window", "Top"));
			Assert.True(reset.Enabled);
			// After unlocking, the same four notches zoom to 515 by 165 again, since the wheel had
			// no effect while locked and the scale was still 1.
			Wheel(form, 120 * 4);
			Assert.Equal(new Size(515, 165), form.Size);
		}
	}
}
