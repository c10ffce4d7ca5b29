/*
 * Fills the dialog's three controls in the constructor from IniFiles.ReadInstrumentIni, so
 * ApplicationSettings.iniPathInstrument must be set before the dialog is built, and btnOK_Click
 * writes them back with WriteInstrumentIni. Both buttons carry a DialogResult, so either one
 * closes the dialog when it is shown with ShowDialog.
 */
using System;
using System.Windows.Forms;
using Utility;

/// <summary>
/// Settings dialog ("Einstellungen"): edits the keys of the section "Avionics" in the instrument's
/// INI file that InstrumentForm reloads afterwards. OK writes all three, Abbrechen writes nothing.
/// </summary>
public sealed class AboutForm : Form
{
	private Label lblSelectedRadio;
	private ComboBox cmbSelectedRadio;
	private Label lblFrequencySpacing;
	private ComboBox cmbFrequencySpacing;
	private Label lblRotationPositions;
	private NumericUpDown numRotationPositions;
	private Button btnOK;
	private Button btnCancel;

	public AboutForm()
	{
		InitializeComponent();
		// Die Werte aus der INI-Datei anzeigen, sonst die Vorgaben
		cmbSelectedRadio.SelectedIndex = IniFiles.ReadInstrumentIni("Avionics", "Selected Radio") == "2" ? 1 : 0;
		string spacing = IniFiles.ReadInstrumentIni("Avionics", "Frequency Spacing") ?? "25KHZ";
		// Only the exact text "25KHZ" selects index 0, and any other stored text shows as 8,33
		// kHz.
		cmbFrequencySpacing.SelectedIndex = spacing == "25KHZ" ? 0 : 1;
		// A missing key shows 4 positions, and the stored text must parse as an integer.
		numRotationPositions.Value = Convert.ToInt32(IniFiles.ReadInstrumentIni("Avionics", "Number Of Rotation Slider Positions") ?? "4");
	}

	private void btnOK_Click(object sender, EventArgs e)
	{
		// Index 0 or 1 is stored as "1" or "2", the text that the constructor compares against.
		IniFiles.WriteInstrumentIni("Avionics", "Selected Radio", (cmbSelectedRadio.SelectedIndex + 1).ToString());
		// 8.33 kHz is stored as the number, in the culture that the form reads it with.
		IniFiles.WriteInstrumentIni("Avionics", "Frequency Spacing", cmbFrequencySpacing.SelectedIndex == 0 ? "25KHZ" : 8.33.ToString());
		IniFiles.WriteInstrumentIni("Avionics", "Number Of Rotation Slider Positions", numRotationPositions.Value.ToString());
	}

	/// <summary>
	/// The items of both lists are added in the index order that the constructor and btnOK_Click
	/// map to INI values.
	/// </summary>
	private void InitializeComponent()
	{
		this.lblSelectedRadio = new System.Windows.Forms.Label();
		this.cmbSelectedRadio = new System.Windows.Forms.ComboBox();
		this.lblFrequencySpacing = new System.Windows.Forms.Label();
		this.cmbFrequencySpacing = new System.Windows.Forms.ComboBox();
		this.lblRotationPositions = new System.Windows.Forms.Label();
		this.numRotationPositions = new System.Windows.Forms.NumericUpDown();
		this.btnOK = new System.Windows.Forms.Button();
		this.btnCancel = new System.Windows.Forms.Button();
		((System.ComponentModel.ISupportInitialize)(this.numRotationPositions)).BeginInit();
		this.SuspendLayout();
		// 
		// lblSelectedRadio
		// 
		this.lblSelectedRadio.Location = new System.Drawing.Point(12, 15);
		this.lblSelectedRadio.Name = "lblSelectedRadio";
		this.lblSelectedRadio.Size = new System.Drawing.Size(170, 20);
		this.lblSelectedRadio.Text = "Ausgewähltes Funkgerät";
		// 
		// cmbSelectedRadio
		// 
		this.cmbSelectedRadio.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cmbSelectedRadio.Items.AddRange(new object[] { "1", "2" });
		this.cmbSelectedRadio.Location = new System.Drawing.Point(190, 12);
		this.cmbSelectedRadio.Name = "cmbSelectedRadio";
		this.cmbSelectedRadio.Size = new System.Drawing.Size(100, 21);
		this.cmbSelectedRadio.TabIndex = 0;
		// 
		// lblFrequencySpacing
		// 
		this.lblFrequencySpacing.Location = new System.Drawing.Point(12, 45);
		this.lblFrequencySpacing.Name = "lblFrequencySpacing";
		this.lblFrequencySpacing.Size = new System.Drawing.Size(170, 20);
		this.lblFrequencySpacing.Text = "Frequenzraster";
		// 
		// cmbFrequencySpacing
		// 
		this.cmbFrequencySpacing.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cmbFrequencySpacing.Items.AddRange(new object[] { "25 kHz", "8,33 kHz" });
		this.cmbFrequencySpacing.Location = new System.Drawing.Point(190, 42);
		this.cmbFrequencySpacing.Name = "cmbFrequencySpacing";
		this.cmbFrequencySpacing.Size = new System.Drawing.Size(100, 21);
		this.cmbFrequencySpacing.TabIndex = 1;
		// 
		// lblRotationPositions
		// 
		this.lblRotationPositions.Location = new System.Drawing.Point(12, 75);
		this.lblRotationPositions.Name = "lblRotationPositions";
		this.lblRotationPositions.Size = new System.Drawing.Size(170, 20);
		this.lblRotationPositions.Text = "Positionen der Drehschalter";
		// 
		// numRotationPositions
		// 
		this.numRotationPositions.Location = new System.Drawing.Point(190, 72);
		this.numRotationPositions.Minimum = 1;
		this.numRotationPositions.Name = "numRotationPositions";
		this.numRotationPositions.Size = new System.Drawing.Size(100, 20);
		this.numRotationPositions.TabIndex = 2;
		// 
		// btnOK
		// 
		this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.btnOK.Location = new System.Drawing.Point(134, 110);
		this.btnOK.Name = "btnOK";
		this.btnOK.Size = new System.Drawing.Size(75, 23);
		this.btnOK.TabIndex = 3;
		this.btnOK.Text = "OK";
		this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
		// 
		// btnCancel
		// 
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Location = new System.Drawing.Point(215, 110);
		this.btnCancel.Name = "btnCancel";
		this.btnCancel.Size = new System.Drawing.Size(75, 23);
		this.btnCancel.TabIndex = 4;
		this.btnCancel.Text = "Abbrechen";
		// 
		// AboutForm
		// 
		this.AcceptButton = this.btnOK;
		this.CancelButton = this.btnCancel;
		this.ClientSize = new System.Drawing.Size(302, 145);
		this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblSelectedRadio, this.cmbSelectedRadio, this.lblFrequencySpacing, this.cmbFrequencySpacing, this.lblRotationPositions, this.numRotationPositions, this.btnOK, this.btnCancel });
		this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "AboutForm";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "Einstellungen";
		this.TopMost = true;
		((System.ComponentModel.ISupportInitialize)(this.numRotationPositions)).EndInit();
		this.ResumeLayout(false);
	}
}
