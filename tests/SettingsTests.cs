/*
 * Drives the settings dialog through the form's mnuSettings item. The tests check both the INI
 * keys that the dialog writes and the values that the form reloads into its fields and scales. A
 * timer started before the click polls Application.OpenForms until a visible AboutForm appears,
 * then hands that form's controls to the answer.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PerpetuumSoft.Instrumentation.Model;
using Utility;
using Xunit;

public class SettingsTests
{
	/// <summary>Opens "Einstellungen" and, once the dialog shows, lets answer fill it in and close it.</summary>
	private static void Settings(InstrumentForm form, Action<Control.ControlCollection> answer)
	{
		Timer wait = new Timer { Interval = 50 };
		wait.Tick += (sender, e) =>
		{
			AboutForm dialog = Application.OpenForms.OfType<AboutForm>().FirstOrDefault();
			// Polling continues while the dialog is not yet created or not yet shown. Stop comes
			// before answer so that the answer runs only once.
			if (dialog == null || !dialog.Visible) return;
			wait.Stop();
			answer(dialog.Controls);
		};
		wait.Start();
		Panel.Click(form, "mnuSettings");
		// Disposed once the click returns, whether or not the dialog was found.
		wait.Dispose();
	}

	[Fact]
	public void TheDialogWritesTheAvionicsKeysAndTheFormReloadsThem()
	{
		using (InstrumentForm form = Panel.Start())
		{
			Settings(form, controls =>
			{
				((ComboBox)controls["cmbSelectedRadio"]).SelectedIndex = 1;
				((ComboBox)controls["cmbFrequencySpacing"]).SelectedIndex = 1;
				((NumericUpDown)controls["numRotationPositions"]).Value = 6;
				((Button)controls["btnOK"]).PerformClick();
			});
			Assert.Equal("2", IniFiles.ReadInstrumentIni("Avionics", "Selected Radio"));
			// The expected text is built with the same culture call as btnOK_Click, so the check
			// holds for any decimal separator.
			Assert.Equal(8.33.ToString(), IniFiles.ReadInstrumentIni("Avionics", "Frequency Spacing"));
			Assert.Equal("6", IniFiles.ReadInstrumentIni("Avionics", "Number Of Rotation Slider Positions"));
			Assert.Equal(2, Panel.Field<int>(form, "onSide"));
			Assert.Equal(8.33.ToString(), Panel.Field<string>(form, "systemFrequencySpacing"));
			// All four scales must take 6 as their Maximum, so a knob stepped past 6 wraps to 0.
			foreach (string scale in new[] { "radioComNavScale", "radioComNavNS430Scale", "radioCom2_833Scale", "radioCom2NS430Scale" })
			{
				Assert.Equal(6, Panel.Element<Scale>(form, scale).Maximum);
			}

			// The file text taken before Cancel is the baseline, and identical text afterwards
			// shows that the changed controls were not saved.
			string before = File.ReadAllText(ApplicationSettings.iniPathInstrument);
			Settings(form, controls =>
			{
				((ComboBox)controls["cmbSelectedRadio"]).SelectedIndex = 0;
				((NumericUpDown)controls["numRotationPositions"]).Value = 3;
				((Button)controls["btnCancel"]).PerformClick();
			});
			Assert.Equal(before, File.ReadAllText(ApplicationSettings.iniPathInstrument));

			// Back to 25 kHz: the spacing shows as 25 and the positions still reach the knobs.
			Settings(form, controls =>
			{
				((ComboBox)controls["cmbFrequencySpacing"]).SelectedIndex = 0;
				((NumericUpDown)controls["numRotationPositions"]).Value = 5;
				((Button)controls["btnOK"]).PerformClick();
			});
			Assert.Equal(25, Panel.Element<SliderBase>(form, "SystemFrequencySpacing").Value);
			Assert.Equal(5, Panel.Element<Scale>(form, "radioCom2NS430Scale").Maximum);
		}
	}
}
