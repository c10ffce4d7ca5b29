/*
 * Hosts a borderless, always-on-top radio panel drawn by an instrumentation widget, and links its
 * knobs to an avionics interface over the network. On load it finds the panel's named sliders,
 * joints and groups, applies settings from an INI file, restores the saved window position and
 * zoom, and opens the shared memory maps. A timer then reads radio, systems, environment and
 * button data on each tick, and shows frequencies only while avionics power is on. Knob turns and
 * clicks become interface message strings that depend on the selected radio side and the frequency
 * spacing. Position, lock state and zoom are written back whenever the form loses focus or is
 * zoomed.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Net;
using PerpetuumSoft.Instrumentation.Model;
using PerpetuumSoft.Instrumentation.Windows.Forms;
using MemoryMap;
using Utility;


public sealed class InstrumentForm : Form
{
	/// <summary>
	/// When true, the form cannot be dragged or zoomed. It is set from the INI file, the launcher
	/// setting or the lock menu item.
	/// </summary>
	private bool lockInstrument;
	private Slider sldrComActive;
	private Slider sldrComStandby;
	private Slider sldrNavActive;
	private Slider sldrNavStandby;
	private Slider sldrCom;
	private Joint jntComCenter;

	private Slider sldrComQB;
	private Joint jntComQCenter;
	private Slider sldrCom2;
	private Joint jntCom2Center;
	private Slider sldrCom2QB;
	private Joint jntCom2QCenter;
	private Group grpNAV;
	private Group grpPanelNight;
	private Group grpPanelOff;
	private Group grpPanelLight;
	private bool _power;
	/// <summary>
	/// Highest rotary slider position, copied from the scale maximum in LoadUseINIData. Direction
	/// detection uses it to spot a wrap between 0 and the top position.
	/// </summary>
	private double comMaximum = 0;
	private double com2Maximum = 0;
	/// <summary>
	/// Last seen rotary values, one per knob, so each change handler can compare the new position
	/// with the previous one.
	/// </summary>
	private double comChangedOld = 0;
	private double com2ChangedOld = 0;
	private double comQChangedOld = 0;
	private double com2QChangedOld = 0;
	private IContainer components;
	private IndicatorWidget widget;
	private Timer updateTimer;
	private ContextMenuStrip CntxtMnuStrp;
	private ToolStripMenuItem mnuSettings;
	private ToolStripMenuItem mnuLockInstrument;
	private ToolStripMenuItem mnuShowBezel;
	private ToolStripSeparator ToolStripMenuItem3;
	private ToolStripMenuItem mnuResetZoom;
	private ToolStripSeparator ToolStripMenuItem1;
	private ToolStripMenuItem mnuClose;

	// Parameter und Funktion für das frei verschieben
	// der Instrumente
	[DllImport("user32.dll", EntryPoint = "SendMessage")]
	public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
	[DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
	public static extern bool ReleaseCapture();

	/// <summary>
	/// Read once when the form is built. Twelve or more entries mean the panel was started by a
	/// launcher with a full set of settings.
	/// </summary>
	public string[] commandLineArgs = Environment.GetCommandLineArgs();

	/// <summary>
	/// The base size is 500 x 160 pixels, and this factor multiplies both sides.
	/// </summary>
	private double zoomScaleFactor = 1.0;
	private int onSide = 1;
	/// <summary>
	/// Either "25KHZ" or another spacing text read from the INI file. Display scaling and message
	/// choice test for the exact text "25KHZ".
	/// </summary>
	private string systemFrequencySpacing = "25KHZ";
	private int comSliderPositions = 4;
	private int com2SliderPositions = 4;

	/// <summary>
	/// Picks the INI path and the network endpoint before any INI reads happen in the Load handler.
	/// Launched mode builds a per-instrument INI name from the panel name and instrument number,
	/// and hides Close so the launcher keeps control. IPAddress.Parse throws on text that is not a
	/// valid address.
	/// </summary>
	public InstrumentForm()
	{
		InitializeComponent();
		// Checks to see if commandLineArgs exists
		if ((this.commandLineArgs.Length >= 12))
		{
			StartUp.parseCommandLine(this.commandLineArgs);
			ApplicationSettings.iniPathInstrument = ApplicationSettings.dataFilePath + "\\" + InstrumentSettings.panelName + "_" + InstrumentSettings.instrumentNumber + ".ini";
			mnuClose.Visible = false;
			ToolStripMenuItem1.Visible = false;

			// Objekt IPAddress einrichten
			// Punkt-, oder Doppelpunkt-Adresse umwandeln
			// und Adresse in Objektvariable speichern
			AvionicsLink.interfaceIPAddress = IPAddress.Parse(InstrumentSettings.interfaceIPAddress.Trim());

			// Variable für den Port des Interface-Computers.
			AvionicsLink.interfacePort = InstrumentSettings.interfacePortNumber;

			// Endpoint-Objekt einrichten
			AvionicsLink.interfaceEndPoint = new IPEndPoint(AvionicsLink.interfaceIPAddress, AvionicsLink.interfacePort);

			if (InstrumentSettings.lockInstrument == true)
			{
				// Kontextmenu entfernen
				this.widget.ContextMenu = null;
			}
		}
		else
		{
			// Pfad der INI-Datei
			ApplicationSettings.iniPathInstrument = ApplicationSettings.dataFilePath + "\\RadioComNavBN2.ini";

			// Endpoint-Objekt einrichten
			AvionicsLink.interfaceEndPoint = new IPEndPoint(AvionicsLink.interfaceIPAddress, AvionicsLink.interfacePort);
		}

		// In the unlicensed case, a one-shot style timer hides the widget after 600000 ms, which
		// is ten minutes. The timer is never stopped, so later ticks only hide the widget again.
		if (InstrumentSettings.instrumentLicensed == false)
		{
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
			t.Tick += new EventHandler(this.t_Tick);
			t.Interval = 600000;
			t.Enabled = true;
		}
		widget.MouseWheel += this.ZoomWithMouseWheel;
	}

	private void t_Tick(object sender, EventArgs e)
	{
		widget.Visible = false;
	}

	private void SetZoomScaleFactor(double tmpZoomScaleFactor)
	{
		// Rounds each side separately. For example, a factor of 1.2 gives 600 x 192, and the
		// widget is then sized to match the form.
		Size = new Size((int)System.Math.Round(500 * tmpZoomScaleFactor), (int)System.Math.Round(160 * tmpZoomScaleFactor));
		widget.Size = Size;
		widget.ZoomScale = tmpZoomScaleFactor;
	}

	private void ZoomWithMouseWheel(object sender, MouseEventArgs e)
	{
		if (!this.lockInstrument)
		{
			// One standard wheel notch has a delta of 120, which gives 120 / 1000 / 16 = 0.0075.
			// That is the same step as the numpad keys. Each step is saved at once.
			double scaleZoom = e.Delta / 1000.0 / 16.0;
			zoomScaleFactor += scaleZoom;
			SetZoomScaleFactor(zoomScaleFactor);
			SetWindowPositionInINIFile();
		}
	}

	private void KeyDownHandler(Object sender, KeyEventArgs e)
	{
		// A locked instrument does not zoom, as with the mouse wheel. Unlocked, keys other than
		// numpad + and - leave the factor unchanged but still reapply and save it.
		if (this.lockInstrument)
		{
			return;
		}
		// With no matching key this stays 0.0, so the factor is only reapplied and saved.
		double scaleZoom = 0.0;

		if (e.KeyCode == Keys.Add)
		{
			scaleZoom = 7.5 / 1000.0;
		}
		else if (e.KeyCode == Keys.Subtract)
		{
			scaleZoom = -7.5 / 1000.0;
		}
		zoomScaleFactor += scaleZoom;
		SetZoomScaleFactor(zoomScaleFactor);
		SetWindowPositionInINIFile();
	}

	/// <summary>
	/// Stores the position relative to the screen the form is on, so it can be restored on the same
	/// monitor. For example, on a screen whose bounds start at X = 1920, a form at 2020 is saved as
	/// X = 100 with that screen's index.
	/// </summary>
	private void SetWindowPositionInINIFile()
	{
		Screen screen = Screen.FromControl(this);

		// Screen-Nummer ermitteln
		int screenIndex = Array.IndexOf(Screen.AllScreens, screen);

		int screenNoOffsetX = screen.Bounds.X;
		int screenNoOffsetY = screen.Bounds.Y;

		int x = Location.X - screenNoOffsetX;
		int y = Location.Y - screenNoOffsetY;


		// Die Daten in die INI-Datei schreiben
		IniFiles.WriteInstrumentIni("Window", "Screen", screenIndex.ToString());
		IniFiles.WriteInstrumentIni("Window", "X", x.ToString());
		IniFiles.WriteInstrumentIni("Window", "Y", y.ToString());
		IniFiles.WriteInstrumentIni("Window", "Top", this.mnuLockInstrument.Checked.ToString());
		IniFiles.WriteInstrumentIni("Zoom", "Scale", this.zoomScaleFactor.ToString());
	}

	/// <summary>
	/// Only restores when an X value exists. Without one, the current zoom factor is still applied.
	/// A saved screen index past the last monitor falls back to index 0. A non-numeric X, Y, Screen
	/// or Scale value makes the Parse calls throw.
	/// </summary>
	private void GetWindowPositionFromINIFile()
	{
		// Die letzte Position laden
		if (IniFiles.ReadInstrumentIni("Window", "X") != null)
		{
			// Die gespeicherte Monitor-Nummer lesen
			int screenIndex = 0;
			if (IniFiles.ReadInstrumentIni("Window", "Screen") != null)
			{
				screenIndex = int.Parse(IniFiles.ReadInstrumentIni("Window", "Screen"));
			}

			// Wenn die gespeicherte Screennummer nicht mehr vorhanden ist, wählen wir
			// als Fallback den Hauptmonitor
			if (screenIndex > Screen.AllScreens.Count() - 1)
			{
				screenIndex = 0;
			}

			// Screen auswählen
			Screen screen = Screen.AllScreens[screenIndex];

			// Offset des Monitors ermitteln
			int screenNoOffsetX = screen.Bounds.X;
			int screenNoOffsetY = screen.Bounds.Y;

			// Die gespeicherte Posiotion im INI addieren
			int x = int.Parse(IniFiles.ReadInstrumentIni("Window", "X")) + screenNoOffsetX;
			int y = int.Parse(IniFiles.ReadInstrumentIni("Window", "Y")) + screenNoOffsetY;

			// Den Monitor setzen
			Location = new Point(x, y);

			// Die gelesene Daten auswerten
			if (IniFiles.ReadInstrumentIni("Window", "Top") != null)
			{
				// The launcher lock wins over a stored false, so a locked instrument cannot be
				// unlocked through the INI file.
				this.lockInstrument = bool.Parse(IniFiles.ReadInstrumentIni("Window", "Top")) || InstrumentSettings.lockInstrument;
			}
			else
			{
				this.lockInstrument = false;
			}

			// Menüeintrag für "Position fixieren" setzen
			this.mnuLockInstrument.Checked = this.lockInstrument;

			// Zoom-Faktor setzen
			if (IniFiles.ReadInstrumentIni("Zoom", "Scale") != null)
			{
				this.zoomScaleFactor = double.Parse(IniFiles.ReadInstrumentIni("Zoom", "Scale"));
			}
		}

		// Aktuelle Skalierung anwenden
		SetZoomScaleFactor(this.zoomScaleFactor);
	}

	///<summary>
	///Daten aus der INI lesen
	///</summary>
	private void LoadUseINIData()
	{
		// Any failure, such as a missing scale object or a number that cannot be converted, is
		// swallowed. The steps after it are then skipped, and earlier values stay as they were.
		try
		{
			// Skalen der Funk- und Navgeräte lesen
			var radioComNavScale = widget.Instrument.GetObject("radioComNavScale") as Scale;
			var radioComNavNS430Scale = widget.Instrument.GetObject("radioComNavNS430Scale") as Scale;
			var radioCom2_833Scale = widget.Instrument.GetObject("radioCom2_833Scale") as Scale;
			var radioCom2NS430Scale = widget.Instrument.GetObject("radioCom2NS430Scale") as Scale;

			if (IniFiles.ReadInstrumentIni("Avionics", "Selected Radio") != null)
			{
				// Config-Datei lesen
				onSide = Convert.ToInt32(IniFiles.ReadInstrumentIni("Avionics", "Selected Radio"));
			}

			if (IniFiles.ReadInstrumentIni("Avionics", "Frequency Spacing") != null)
			{
				// Config-Datei lesen
				systemFrequencySpacing = IniFiles.ReadInstrumentIni("Avionics", "Frequency Spacing");
			}

			// Wert aus INI-Datei zuweisen ("25KHZ" shows as 25, a stored number as itself)
			(widget.Instrument.GetObject("SystemFrequencySpacing") as SliderBase).Value = Convert.ToDouble(systemFrequencySpacing.Replace("KHZ", ""));

			//Wert an Funkgeraete zuweisen
			if (IniFiles.ReadInstrumentIni("Avionics", "Number Of Rotation Slider Positions") != null)
			{
				// Config-Datei lesen
				comSliderPositions = Convert.ToInt32(IniFiles.ReadInstrumentIni("Avionics", "Number Of Rotation Slider Positions"));
			}

			// Both COM scales and comMaximum must agree. The direction checks compare slider
			// values against comMaximum to detect a wrap.
			radioComNavScale.Maximum = comSliderPositions;
			radioComNavNS430Scale.Maximum = comSliderPositions;
			comMaximum = radioComNavNS430Scale.Maximum;

			// Maximum-Skalierung für Funkgeraete setzen
			if (IniFiles.ReadInstrumentIni("Avionics", "Number Of Rotation Slider Positions") != null)
			{
				// Config-Datei lesen
				com2SliderPositions = Convert.ToInt32(IniFiles.ReadInstrumentIni("Avionics", "Number Of Rotation Slider Positions"));
			}

			// Maximum-Skalierung in Pseudo-Funkgeräte setzen
			radioCom2_833Scale.Maximum = com2SliderPositions;
			radioCom2NS430Scale.Maximum = com2SliderPositions;
			com2Maximum = radioCom2NS430Scale.Maximum;
		}
		catch
		{
		}
	}

	/// <summary>
	/// Shows the settings dialog modally. Only after it closes does it re-read the INI file, so
	/// changed spacing, side or slider counts take effect at once.
	/// </summary>
	private void mnuSetting_Click(object sender, System.EventArgs e)
	{
		AboutForm componentSim = new AboutForm();
		componentSim.ShowDialog();
		componentSim.Dispose();

		// Die Einstellungen übernehmen
		LoadUseINIData();
	}

	protected override void Dispose(bool disposing)
	{

		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds the widget and context menu and wires their events. The widget and the form both send
	/// KeyDown to KeyDownHandler and MouseDown to onWidgetMove. The form's TransparencyKey equals
	/// its BackColor, so every area the widget leaves uncovered shows through.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstrumentForm));
		this.widget = new PerpetuumSoft.Instrumentation.Windows.Forms.IndicatorWidget();
		this.CntxtMnuStrp = new System.Windows.Forms.ContextMenuStrip(this.components);
		this.mnuSettings = new System.Windows.Forms.ToolStripMenuItem();
		this.mnuLockInstrument = new System.Windows.Forms.ToolStripMenuItem();
		this.mnuShowBezel = new System.Windows.Forms.ToolStripMenuItem();
		this.ToolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
		this.mnuResetZoom = new System.Windows.Forms.ToolStripMenuItem();
		this.ToolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
		this.mnuClose = new System.Windows.Forms.ToolStripMenuItem();
		this.updateTimer = new System.Windows.Forms.Timer(this.components);
		this.CntxtMnuStrp.SuspendLayout();
		this.SuspendLayout();
		// 
		// widget
		// 
		this.widget.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
		this.widget.ContextMenuStrip = this.CntxtMnuStrp;
		this.widget.Cursor = System.Windows.Forms.Cursors.Default;
		this.widget.HideFocusRectangle = true;
		this.widget.InstrumentationStream = resources.GetString("widget.InstrumentationStream");
		this.widget.Location = new System.Drawing.Point(0, 0);
		this.widget.Maximum = 0;
		this.widget.Minimum = 0;
		this.widget.Name = "widget";
		this.widget.Size = new System.Drawing.Size(500, 160);
		this.widget.TabIndex = 2;
		this.widget.KeyDown += KeyDownHandler;
		this.widget.MouseDown += new System.Windows.Forms.MouseEventHandler(this.onWidgetMove);
		this.widget.MouseMove += new System.Windows.Forms.MouseEventHandler(this.onWidgetMouseMove);
		this.widget.MouseUp += new System.Windows.Forms.MouseEventHandler(this.onWidgetMouseUp);
		this.CntxtMnuStrp.Font = new System.Drawing.Font("Segoe UI", 9);
		this.CntxtMnuStrp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuSettings, this.mnuLockInstrument, this.mnuShowBezel, this.ToolStripMenuItem3, this.mnuResetZoom, this.ToolStripMenuItem1, this.mnuClose });
		this.CntxtMnuStrp.Name = "CntxtMnuStrp";
		this.CntxtMnuStrp.Size = new System.Drawing.Size(186, 126);
		// 
		// mnuSettings
		// 
		this.mnuSettings.Image = (System.Drawing.Image)resources.GetObject("mnuSettings.Image");
		this.mnuSettings.Name = "mnuSettings";
		this.mnuSettings.Size = new System.Drawing.Size(185, 22);
		this.mnuSettings.Text = "&Einstellungen";
		this.mnuSettings.ToolTipText = "Einstellungen für \'simCOM, simNAV + simGPS\' öffnen";
		this.mnuSettings.Click += new System.EventHandler(this.mnuSetting_Click);
		// 
		// mnuLockInstrument
		// 
		this.mnuLockInstrument.CheckOnClick = true;
		this.mnuLockInstrument.Image = (System.Drawing.Image)resources.GetObject("mnuLockInstrument.Image");
		this.mnuLockInstrument.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.mnuLockInstrument.Name = "mnuLockInstrument";
		this.mnuLockInstrument.Size = new System.Drawing.Size(185, 22);
		this.mnuLockInstrument.Text = "Position &fixieren";
		this.mnuLockInstrument.ToolTipText = "Bewegung und Zooming des Instrumentes deaktivieren.";
		this.mnuLockInstrument.Click += new System.EventHandler(this.mnuLockInstrument_Click);
		this.mnuLockInstrument.CheckedChanged += new System.EventHandler(this.mnuLockInstrument_CheckedChanged);
		// 
		// mnuShowBezel
		// 
		this.mnuShowBezel.CheckOnClick = true;
		this.mnuShowBezel.Image = (System.Drawing.Image)resources.GetObject("mnuShowBezel.Image");
		this.mnuShowBezel.Name = "mnuShowBezel";
		this.mnuShowBezel.Size = new System.Drawing.Size(185, 22);
		this.mnuShowBezel.Text = "Rahmen aus";
		this.mnuShowBezel.Click += new System.EventHandler(this.mnuShowBezel_Click);
		// 
		// ToolStripMenuItem3
		// 
		this.ToolStripMenuItem3.Name = "ToolStripMenuItem3";
		this.ToolStripMenuItem3.Size = new System.Drawing.Size(182, 6);
		// 
		// mnuResetZoom
		// 
		this.mnuResetZoom.Image = (System.Drawing.Image)resources.GetObject("mnuResetZoom.Image");
		this.mnuResetZoom.Name = "mnuResetZoom";
		this.mnuResetZoom.Size = new System.Drawing.Size(185, 22);
		this.mnuResetZoom.Text = "Zoom a&uf 100%";
		this.mnuResetZoom.Click += new System.EventHandler(this.mnuResetZoom_Click);
		// 
		// ToolStripMenuItem1
		// 
		this.ToolStripMenuItem1.Name = "ToolStripMenuItem1";
		this.ToolStripMenuItem1.Size = new System.Drawing.Size(182, 6);
		// 
		// mnuClose
		// 
		this.mnuClose.Image = (System.Drawing.Image)resources.GetObject("mnuClose.Image");
		this.mnuClose.Name = "mnuClose";
		this.mnuClose.Size = new System.Drawing.Size(185, 22);
		this.mnuClose.Text = "Schließen";
		this.mnuClose.ToolTipText = "Programm komplett schließen";
		this.mnuClose.Click += new System.EventHandler(this.mnuClose_Click);
		// 
		// updateTimer
		// 
		this.updateTimer.Tick += new System.EventHandler(this.updateTimer_Tick);
		// 
		// InstrumentForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BackColor = System.Drawing.Color.DarkSlateGray;
		this.ClientSize = new System.Drawing.Size(500, 160);
		this.ControlBox = false;
		this.Controls.Add(this.widget);
		this.DoubleBuffered = true;
		this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.ForeColor = System.Drawing.SystemColors.ControlText;
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "frmMain";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
		this.TopMost = true;
		this.TransparencyKey = System.Drawing.Color.DarkSlateGray;
		this.Deactivate += new System.EventHandler(this.frmMain_Deactivate);
		this.Load += new System.EventHandler(this.frmMain_Load);
		this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownHandler);
		this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.onWidgetMove);
		this.CntxtMnuStrp.ResumeLayout(false);
		this.ResumeLayout(false);
	}

	/// <summary>
	/// Must run after the widget has loaded its instrument, because every object is looked up by
	/// name from it. The order matters. LoadView needs grpNAV, and LoadUseINIData sets the maximums
	/// the direction checks use. The memory maps are opened before the timer starts, because its
	/// tick reads them.
	/// </summary>
	private void frmMain_Load(object sender, EventArgs e)
	{
		sldrComActive = widget.Instrument.GetObject("StandbySlider_1000000Hz") as Slider;
		sldrComStandby = widget.Instrument.GetObject("StandbySlider_200KHz") as Slider;
		sldrNavActive = widget.Instrument.GetObject("ActiveSlider_10MHz") as Slider;
		sldrNavStandby = widget.Instrument.GetObject("ActiveSlider_1MHz") as Slider;
		jntComCenter = widget.Instrument.GetObject("ComHandCenter") as Joint;
		sldrCom = widget.Instrument.GetObject("ComRotarySwitch") as Slider;
		jntComQCenter = widget.Instrument.GetObject("ComQHandCenter") as Joint;
		sldrComQB = widget.Instrument.GetObject("ComQBSwitch") as Slider;
		jntCom2Center = widget.Instrument.GetObject("Com2HandCenter") as Joint;
		sldrCom2 = widget.Instrument.GetObject("Com2RotarySwitch") as Slider;
		jntCom2QCenter = widget.Instrument.GetObject("Com2QHandCenter") as Joint;
		sldrCom2QB = widget.Instrument.GetObject("Com2QBSwitch") as Slider;
		// Each knob has its own handler and its own last-value field, so a turn of one knob never
		// disturbs the direction tracking of another.
		sldrCom.ValueChanged += frequencyChanged;
		sldrComQB.ValueChanged += frequencyQChanged;
		sldrCom2.ValueChanged += rotaryChanged;
		sldrCom2QB.ValueChanged += QBConfigChanged;
		grpNAV = widget.Instrument.GetObject("grpNAV") as Group;
		grpPanelOff = widget.Instrument.GetObject("PanelOff3") as Group;
		grpPanelNight = widget.Instrument.GetObject("NightGroup3") as Group;
		grpPanelLight = widget.Instrument.GetObject("LitGroup4") as Group;
		// Nacht- und Lichtgruppen abschalten (default -> aus)
		grpPanelNight.Visible = false;
		grpPanelLight.Visible = false;
		LoadView();
		LoadUseINIData();
		GetWindowPositionFromINIFile();
		InitMemMaps();
		if (InstrumentSettings.lockInstrument == true)
		{
			// Applied after GetWindowPositionFromINIFile, which sets lockInstrument only when a
			// position is stored.
			widget.ContextMenuStrip = null;
			// The launcher's lock holds even where the INI has no position or lock stored yet.
			this.mnuLockInstrument.Checked = this.lockInstrument = true;
		}
		updateTimer.Interval = InstrumentSettings.valueReadInterval;
		updateTimer.Enabled = true;

	}

	/// <summary>
	/// Works out the turn direction from the old and new positions, with maximum 4 as an example.
	/// Going from 0 to 4 is Up, and from 4 to 0 is Down. Going from 3 to 2 is Up, and from 2 to 3
	/// is Down. An unchanged value sends nothing. The message depends only on the spacing and the
	/// side, and is the same for both directions. A side other than 1 or 2 sends nothing.
	/// </summary>
	private void frequencyChanged(object sender, EventArgs e)
	{
		var comChanged = sldrCom.Value;

		string turnDirection = "";

		if (comChanged == comMaximum && comChangedOld == 0)
		{
			turnDirection = "Up";
		}
		else if (comChanged == 0 && comChangedOld == comMaximum)
		{
			turnDirection = "Down";
		}
		else if (comChangedOld > comChanged)
		{
			turnDirection = "Up";
		}
		else if (comChangedOld < comChanged)
		{
			turnDirection = "Down";

		}

		// Updated before the message is sent, so the next change is compared with this position.
		comChangedOld = comChanged;


		if (turnDirection == "Up")
		{
			if (systemFrequencySpacing == "25KHZ")
			{
				if (onSide == 1)
				{
					AvionicsLink.SendMessageInterface("BN2_COM1_25");
				}
				else if (onSide == 2)
				{
					AvionicsLink.SendMessageInterface("BN2_COM2_25");
				}
			}
			else
			{
				if (onSide == 1)
				{
					AvionicsLink.SendMessageInterface("BN2_COM1_50");
				}
				else if (onSide == 2)
				{
					AvionicsLink.SendMessageInterface("BN2_COM2_50");
				}
			}

		}
		else if (turnDirection == "Down")
		{
			if (systemFrequencySpacing == "25KHZ")
			{
				if (onSide == 1)
				{
					AvionicsLink.SendMessageInterface("BN2_COM1_25");
				}
				else if (onSide == 2)
				{
					AvionicsLink.SendMessageInterface("BN2_COM2_25");
				}
			}
			else
			{
				if (onSide == 1)
				{
					AvionicsLink.SendMessageInterface("BN2_COM1_50");
				}
				else if (onSide == 2)
				{
					AvionicsLink.SendMessageInterface("BN2_COM2_50");
				}
			}
		}
	}

	/// <summary>
	/// Uses the same direction rule and messages as frequencyChanged, with its own last value but
	/// the shared comMaximum.
	/// </summary>
	private void frequencyQChanged(object sender, EventArgs e)
	{
		var comQChanged = sldrComQB.Value;

		string turnDirection = "";

		if (comQChanged == comMaximum && comQChangedOld == 0)
		{
			turnDirection = "Up";
		}
		else if (comQChanged == 0 && comQChangedOld == comMaximum)
		{
			turnDirection = "Down";
		}
		else if (comQChangedOld > comQChanged)
		{
			turnDirection = "Up";
		}
		else if (comQChangedOld < comQChanged)
		{
			turnDirection = "Down";

		}

		comQChangedOld = comQChanged;


		if (turnDirection == "Up")
		{
			if (systemFrequencySpacing == "25KHZ")
			{
				if (onSide == 1)
				{
					AvionicsLink.SendMessageInterface("BN2_COM1_25");
				}
				else if (onSide == 2)
				{
					AvionicsLink.SendMessageInterface("BN2_COM2_25");
				}
			}
			else
			{
				if (onSide == 1)
				{
					AvionicsLink.SendMessageInterface("BN2_COM1_50");
				}
				else if (onSide == 2)
				{
					AvionicsLink.SendMessageInterface("BN2_COM2_50");
				}
			}

		}
		else if (turnDirection == "Down")
		{
			if (systemFrequencySpacing == "25KHZ")
			{
				if (onSide == 1)
				{
					AvionicsLink.SendMessageInterface("BN2_COM1_25");
				}
				else if (onSide == 2)
				{
					AvionicsLink.SendMessageInterface("BN2_COM2_25");
				}
			}
			else
			{
				if (onSide == 1)
				{
					AvionicsLink.SendMessageInterface("BN2_COM1_50");
				}
				else if (onSide == 2)
				{
					AvionicsLink.SendMessageInterface("BN2_COM2_50");
				}
			}
		}
	}



	/// <summary>
	/// Uses the same wrap-aware direction rule against com2Maximum. Either direction sends the
	/// channel message for the selected side.
	/// </summary>
	private void rotaryChanged(object sender, EventArgs e)
	{
		var com2Changed = sldrCom2.Value;
		string turnDirection = "";

		if (com2Changed == com2Maximum && com2ChangedOld == 0)
		{
			turnDirection = "Up";
		}
		else if (com2Changed == 0 && com2ChangedOld == com2Maximum)
		{
			turnDirection = "Down";
		}
		else if (com2ChangedOld > com2Changed)
		{
			turnDirection = "Up";
		}
		else if (com2ChangedOld < com2Changed)
		{
			turnDirection = "Down";

		}

		com2ChangedOld = com2Changed;


		if (turnDirection == "Up")
		{
			if (onSide == 1)
			{
				AvionicsLink.SendMessageInterface("BN2_COM1_Channel");
			}
			else if (onSide == 2)
			{
				AvionicsLink.SendMessageInterface("BN2_COM2_Channel");
			}
		}
		else if (turnDirection == "Down")
		{
			if (onSide == 1)
			{
				AvionicsLink.SendMessageInterface("BN2_COM1_Channel");
			}
			else if (onSide == 2)
			{
				AvionicsLink.SendMessageInterface("BN2_COM2_Channel");
			}
		}
	}

	/// <summary>
	/// Same pattern for the second QB knob, sending the QB message for side 1 or 2.
	/// </summary>
	private void QBConfigChanged(object sender, EventArgs e)
	{
		var com2QChanged = sldrCom2QB.Value;

		string turnDirection = "";

		if (com2QChanged == com2Maximum && com2QChangedOld == 0)
		{
			turnDirection = "Up";
		}
		else if (com2QChanged == 0 && com2QChangedOld == com2Maximum)
		{
			turnDirection = "Down";
		}
		else if (com2QChangedOld > com2QChanged)
		{
			turnDirection = "Up";
		}
		else if (com2QChangedOld < com2QChanged)
		{
			turnDirection = "Down";

		}

		com2QChangedOld = com2QChanged;


		if (turnDirection == "Up")
		{
			if (onSide == 1)
			{
				AvionicsLink.SendMessageInterface("BN2_COM1_QB");
			}
			else if (onSide == 2)
			{
				AvionicsLink.SendMessageInterface("BN2_COM2_QB");
			}
		}
		else if (turnDirection == "Down")
		{
			if (onSide == 1)
			{
				AvionicsLink.SendMessageInterface("BN2_COM1_QB");
			}
			else if (onSide == 2)
			{
				AvionicsLink.SendMessageInterface("BN2_COM2_QB");
			}
		}
	}

	/// <summary>
	/// A stored "Show Bezel" value takes priority and leaves the menu checked. Otherwise the
	/// launcher's showBezel setting applies and the menu is left unchecked. Recalculate makes the
	/// widget redraw with the new group visibility.
	/// </summary>
	private void LoadView()
	{
		//Bezel/Abdeckungen' anzeigen
		if (IniFiles.ReadInstrumentIni("Panel Settings", "Show Bezel") != null)
		{
			this.grpNAV.Visible = Convert.ToBoolean(IniFiles.ReadInstrumentIni("Panel Settings", "Show Bezel"));
			if (this.grpNAV.Visible == false)
			{
				this.mnuShowBezel.Text = "Rahmen aus";
			}
			else
			{
				this.mnuShowBezel.Text = "Rahmen ein";
			}
			this.mnuShowBezel.Checked = true;
		}
		else
		{
			this.grpNAV.Visible = InstrumentSettings.showBezel;
			if (this.grpNAV.Visible == true)
			{
				this.mnuShowBezel.Text = "Rahmen aus";
			}
			else
			{
				this.mnuShowBezel.Text = "Rahmen ein";
			}
			this.mnuShowBezel.Checked = false;
		}
		widget.Instrument.Recalculate();
	}

	/// <summary>
	/// Each map is opened or created and then initialized before updateTimer_Tick first calls read
	/// on it.
	/// </summary>
	private void InitMemMaps()
	{
		AcfSystemsData.openOrCreate();
		AcfSystemsData.initialize();
		EnviroData.openOrCreate();
		EnviroData.initialize();
		RadioData.openOrCreate();
		RadioData.initialize();
		ButtonData.openOrCreate();
		ButtonData.initialize();
	}


	private void onWidgetMove(object sender, MouseEventArgs e)
	{
		// Presses on the knob centres and the two rotary switches are handled here. A left press
		// anywhere else drags the form.
		Element eitem = widget.GetElementAt(e.X, e.Y);

		if (string.Compare(eitem.Name, "ComHandCenter") != 0 && string.Compare(eitem.Name, "ComQHandCenter") != 0 && string.Compare(eitem.Name, "Com2HandCenter") != 0 && string.Compare(eitem.Name, "Com2QHandCenter") != 0 && string.Compare(eitem.Name, "ComRotarySwitch") != 0 && string.Compare(eitem.Name, "Com2RotarySwitch") != 0)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (this.lockInstrument)
				{
					Cursor.Current = Cursors.No;
					return;
				}
				// Instrument verschieben (WM_NCLBUTTONDOWN, HTCAPTION)
				Cursor.Current = Cursors.Hand;
				// Releasing capture and sending a caption-area button-down message makes Windows
				// move this borderless form with the mouse, just as if its title bar were dragged.
				ReleaseCapture();
				SendMessage(this.Handle, 161, 2, 0);
				return;
			}
		}
		else if (string.Compare(eitem.Name, "ComHandCenter") == 0)
		{
			// Enlarges the hand only from its resting radius of 125, giving 162.5. Repeated
			// presses therefore do not keep growing it, and onWidgetMouseUp divides by 1.3 again.
			if (this.jntComCenter.Radius == 125)
			{
				this.jntComCenter.Radius = this.jntComCenter.Radius * 1.3;
				return;
			}
		}
		else if (string.Compare(eitem.Name, "ComQHandCenter") == 0)
		{
			// The smaller QB hand rests at 87.5 and grows to 113.75.
			if (this.jntComQCenter.Radius == 87.5)
			{
				this.jntComQCenter.Radius = this.jntComQCenter.Radius * 1.3;
				return;
			}
		}
		else if (string.Compare(eitem.Name, "Com2HandCenter") == 0)
		{
			if (this.jntCom2Center.Radius == 125)
			{
				this.jntCom2Center.Radius = this.jntCom2Center.Radius * 1.3;
				return;
			}
		}
		else if (string.Compare(eitem.Name, "Com2QHandCenter") == 0)
		{
			if (this.jntCom2QCenter.Radius == 87.5)
			{
				this.jntCom2QCenter.Radius = this.jntCom2QCenter.Radius * 1.3;
				return;
			}
		}
		else if (string.Compare(eitem.Name, "ComRotarySwitch") == 0)
		{
			// Both rotary switches act only while avionics power is on. They go through
			// SendMessageInterface, which checks power and side again.
			if (this._power)
			{
				if (onSide == 1)
				{
					this.SendMessageInterface("COM1_switch_Up");
					return;
				}
				else if (onSide == 2)
				{
					this.SendMessageInterface("COM2_switch_Up");
					return;
				}
			}
		}
		else if (string.Compare(eitem.Name, "Com2RotarySwitch") == 0)
		{
			if (this._power)
			{
				if (onSide == 1)
				{
					this.SendMessageInterface("COM1_switch_Down");
					return;
				}
				else if (onSide == 2)
				{
					this.SendMessageInterface("COM2_switch_Down");
				}
			}
		}
	}

	private void frmMain_Deactivate(object sender, EventArgs e)
	{
		// Position und Skalierung des Instrumentes sichern
		SetWindowPositionInINIFile();
	}


	private string GetApplicationDataFolder(double fractionOfFullScale)
	{
		return fractionOfFullScale.ToString();
	}

	/// <summary>
	/// Over any control element, the cursor becomes a hand and the form-level context menu is
	/// cleared. Everywhere else the menu and default cursor come back.
	/// </summary>
	private void onWidgetMouseMove(object sender, MouseEventArgs e)
	{
		Element eitem = this.widget.GetElementAt(e.X, e.Y);
		if (string.Compare(eitem.Name, "ComHandCenter") == 0 || string.Compare(eitem.Name, "ComQHandCenter") == 0 || string.Compare(eitem.Name, "Com2HandCenter") == 0 || string.Compare(eitem.Name, "Com2QHandCenter") == 0 || string.Compare(eitem.Name, "ComRotarySwitch") == 0 || string.Compare(eitem.Name, "Com2RotarySwitch") == 0)
		{
			this.Cursor = Cursors.Hand;
			this.ContextMenuStrip = null;
		}
		else

		{
			ContextMenuStrip = CntxtMnuStrp;
			this.Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// Shrinks every enlarged hand back on any mouse release, whichever element the press hit.
	/// </summary>
	private void onWidgetMouseUp(object sender, MouseEventArgs e)
	{
		if (this.jntComCenter.Radius != 125)
		{
			this.jntComCenter.Radius = this.jntComCenter.Radius / 1.3;
		}
		if (this.jntComQCenter.Radius != 87.5)
		{
			this.jntComQCenter.Radius = this.jntComQCenter.Radius / 1.3;
		}
		if (this.jntCom2Center.Radius != 125)
		{
			this.jntCom2Center.Radius = this.jntCom2Center.Radius / 1.3;
		}
		if (this.jntCom2QCenter.Radius != 87.5)
		{
			this.jntCom2QCenter.Radius = this.jntCom2QCenter.Radius / 1.3;
		}
		this.Cursor = Cursors.Default;
	}

	/// <summary>
	/// CheckOnClick has already toggled Checked by the time Click runs, so the stored value is the
	/// new lock state.
	/// </summary>
	private void mnuLockInstrument_Click(object sender, EventArgs e)
	{
		IniFiles.WriteInstrumentIni("Window", "Top", this.mnuLockInstrument.Checked.ToString());
		lockInstrument = mnuLockInstrument.Checked;
	}

	/// <summary>
	/// Sends a message only when powered, and only when the message's side matches onSide. For
	/// example, "COM2_switch_Up" with onSide 1 sends nothing.
	/// </summary>
	private void SendMessageInterface(string messageType)
	{
		if (_power)
		{

			if (messageType == "COM1_switch_Up" && onSide == 1)
			{
				AvionicsLink.SendMessageInterface("BN2_COM1_50");

			}
			else if (messageType == "COM2_switch_Up" && onSide == 2)
			{
				AvionicsLink.SendMessageInterface("BN2_COM2_50");

			}
			else if (messageType == "COM1_switch_Down" && onSide == 1)
			{
				AvionicsLink.SendMessageInterface("BN2_COM1_25");

			}
			else if (messageType == "COM2_switch_Down" && onSide == 2)
			{
				AvionicsLink.SendMessageInterface("BN2_COM2_25");

			}
		}
	}

	/// <summary>
	/// Restores the 500 x 160 size. The factor is not written to the INI file here, only on the
	/// next zoom or when focus is lost.
	/// </summary>
	private void mnuResetZoom_Click(object sender, EventArgs e)
	{
		zoomScaleFactor = 1.0;
		SetZoomScaleFactor(this.zoomScaleFactor);
	}

	/// <summary>
	/// While locked, zoom reset is disabled, matching the wheel and key handlers, which ignore
	/// input when locked.
	/// </summary>
	private void mnuLockInstrument_CheckedChanged(object sender, EventArgs e)
	{
		mnuResetZoom.Enabled = !mnuLockInstrument.Checked;
	}

	/// <summary>
	/// The stored value follows the menu text. "Rahmen aus" writes False and "Rahmen ein" writes
	/// True. When the item is unchecked, a call with null key and value is made instead. LoadView
	/// then re-reads the result and updates the group, the text and the check mark.
	/// </summary>
	private void mnuShowBezel_Click(object sender, EventArgs e)
	{
		if (this.mnuShowBezel.Checked == true & this.mnuShowBezel.Text == "Rahmen aus")
		{
			IniFiles.WriteInstrumentIni("Panel Settings", "Show Bezel", "False");

		}
		else if (this.mnuShowBezel.Checked == true & this.mnuShowBezel.Text == "Rahmen ein")
		{
			IniFiles.WriteInstrumentIni("Panel Settings", "Show Bezel", "True");
		}
		else
		{
			// Wert löschen
			IniFiles.WriteInstrumentIni("Panel Settings", null, null);
		}
		LoadView();
	}

	private void mnuClose_Click(object sender, EventArgs e)
	{
		// Close application
		Close();
	}

	/// <summary>
	/// Each tick reads all the maps, then updates the displays, the power state, button forwarding
	/// and lighting. Any exception ends the tick silently, and the next tick tries again.
	/// </summary>
	private void updateTimer_Tick(object sender, EventArgs e)
	{
		string[] buttonArray = { "COM1_switch_Up", "COM1_switch_Down", "COM2_switch_Up", "COM2_switch_Down" };

		try
		{
			EnviroData.read();
			AcfSystemsData.read();
			RadioData.read();
			// Aktive / stby
			if (_power)
			{
				if (this.onSide == 1)
				{
					if (systemFrequencySpacing == "25KHZ")
					{
						// With 25 kHz spacing, raw values are divided by 100, so 12345 shows as
						// 123.45. Other spacing uses the _833 fields divided by 1000, so 123455
						// shows as 123.455.
						sldrComActive.Value = RadioData.data.COM1 / 100d;
						sldrComStandby.Value = RadioData.data.COM1STBY / 100d;
					}
					else
					{
						sldrComActive.Value = RadioData.data.COM1_833 / 1000d;
						sldrComStandby.Value = RadioData.data.COM1STBY_833 / 1000d;
					}
					sldrNavActive.Value = RadioData.data.NAV1 / 100d;
					sldrNavStandby.Value = RadioData.data.NAV1STBY / 100d;
				}
				else if (this.onSide == 2)
				{
					if (systemFrequencySpacing == "25KHZ")
					{
						sldrComActive.Value = RadioData.data.COM2 / 100d;
						sldrComStandby.Value = RadioData.data.COM2STBY / 100d;
					}
					else
					{
						sldrComActive.Value = RadioData.data.COM2_833 / 1000d;
						sldrComStandby.Value = RadioData.data.COM2STBY_833 / 1000d;
					}
					sldrNavActive.Value = RadioData.data.NAV2 / 100d;
					sldrNavStandby.Value = RadioData.data.NAV2STBY / 100d;
				}
			}
			// AV Power
			SetAvionicsPower(AcfSystemsData.data.AvionicsPowerOn > 0);
			ButtonData.getButtonPress();
			// Only the four known switch names are forwarded. The press is then removed so the
			// same press is not sent again on the next tick.
			if (buttonArray.Contains(ButtonData.data.ButtonPressed))
			{
				SendMessageInterface(ButtonData.data.ButtonPressed);
				ButtonData.removeButtonPress();
			}

			// Exactly one lighting group is driven, chosen by the lighting text. Both follow
			// IsDark and need night mode to be enabled.
			if (InstrumentSettings.instrumentLighting == "Lies Environment.IsDark")
			{
				grpPanelNight.Visible = (EnviroData.data.IsDark > 0 && InstrumentSettings.enableNightMode);
			}
			else if (InstrumentSettings.instrumentLighting == "Lies LightOn")
			{
				grpPanelLight.Visible = (EnviroData.data.IsDark > 0 && InstrumentSettings.enableNightMode);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Shows the power-off overlay while off. The flag gates frequency display, rotary clicks and
	/// forwarded button presses.
	/// </summary>
	private void SetAvionicsPower(bool powerOn)
	{
		grpPanelOff.Visible = !powerOn;
		_power = powerOn;
	}
}
