/*
 * Checks how the instrument form reacts to values fed through Panel.Simulator before or between
 * timer ticks. It covers which frequencies the sliders display, when the power-off, night and lit
 * groups show, and what happens to a pending button press. Each test starts a form with
 * Panel.Start inside a using block. Tests that expect network output also open a UdpClient from
 * Panel.Interface and either read from it or confirm that nothing arrived. Order matters: values
 * set before a tick are what that tick shows, and ButtonData.getButtonPress is called after the
 * ticks to inspect what is left in ButtonPressed.
 */
using System.Net.Sockets;
using MemoryMap;
using PerpetuumSoft.Instrumentation.Model;
using Utility;
using Xunit;

public class SharedMemoryTests
{
	/// <summary>
	/// Returns the named slider's Value so the assertions compare displayed frequencies directly as
	/// doubles.
	/// </summary>
	private static double Shown(InstrumentForm form, string slider)
	{
		return Panel.Element<Slider>(form, slider).Value;
	}

	[Fact]
	public void ShowsTheFrequenciesOfSideOne()
	{
		// Raw values carry no decimal point: COM1=12345 is asserted below as 123.45 and NAV1=11030
		// as 110.3, so side-one values are hundredths. ButtonPressed is given empty, so no press
		// is pending.
		Panel.Simulator("AvionicsPowerOn=1", "COM1=12345", "COM1STBY=12150", "NAV1=11030", "NAV1STBY=10890", "ButtonPressed=");
		using (InstrumentForm form = Panel.Start())
		{
			// The first tick turns the power on, the second shows the frequencies.
			Panel.Tick(form);
			Panel.Tick(form);
			Assert.Equal(123.45, Shown(form, "StandbySlider_1000000Hz"));
			Assert.Equal(121.5, Shown(form, "StandbySlider_200KHz"));
			Assert.Equal(110.3, Shown(form, "ActiveSlider_10MHz"));
			Assert.Equal(108.9, Shown(form, "ActiveSlider_1MHz"));
		}
	}

	[Fact]
	public void ShowsTheEightThirtyThreeFrequenciesOfSideTwo()
	{
		// The 8.33 values have three decimals, so COM2_833=118005 becomes 118.005, while the NAV2
		// values still scale by a hundred, with 11370 becoming 113.7.
		Panel.Simulator("AvionicsPowerOn=1", "COM2_833=118005", "COM2STBY_833=121505", "NAV2=11370", "NAV2STBY=11210", "ButtonPressed=");
		using (InstrumentForm form = Panel.Start())
		{
			// Side and spacing are written to the instrument ini and are only picked up once
			// LoadUseINIData is invoked. 8.33.ToString() stores the number in the current
			// culture's format.
			IniFiles.WriteInstrumentIni("Avionics", "Selected Radio", "2");
			IniFiles.WriteInstrumentIni("Avionics", "Frequency Spacing", 8.33.ToString());
			Panel.Call(form, "LoadUseINIData");
			Panel.Tick(form);
			Panel.Tick(form);
			Assert.Equal(118.005, Shown(form, "StandbySlider_1000000Hz"));
			Assert.Equal(121.505, Shown(form, "StandbySlider_200KHz"));
			Assert.Equal(113.7, Shown(form, "ActiveSlider_10MHz"));
			Assert.Equal(112.1, Shown(form, "ActiveSlider_1MHz"));
		}
	}

	[Fact]
	public void ThePanelOffGroupShowsWhilePowerIsOff()
	{
		using (InstrumentForm form = Panel.Start())
		{
			// Power is set after the form starts, so each tick reflects the value set just before
			// it and the group's visibility flips both ways.
			Panel.Simulator("AvionicsPowerOn=0");
			Panel.Tick(form);
			Assert.True(Panel.Element<Group>(form, "PanelOff3").Visible);
			Panel.Simulator("AvionicsPowerOn=1");
			Panel.Tick(form);
			Assert.False(Panel.Element<Group>(form, "PanelOff3").Visible);
		}
	}

	[Fact]
	public void NightLightingFollowsIsDarkByLightingMode()
	{
		using (InstrumentForm form = Panel.Start())
		{
			Panel.Simulator("IsDark=1");
			Panel.Tick(form);
			Assert.True(Panel.Element<Group>(form, "NightGroup3").Visible);
			Panel.Simulator("IsDark=0");
			Panel.Tick(form);
			Assert.False(Panel.Element<Group>(form, "NightGroup3").Visible);

			// With this lighting setting, darkness shows LitGroup4 instead of NightGroup3. The
			// finally block restores the setting because it is static and would otherwise carry
			// over into other tests.
			InstrumentSettings.instrumentLighting = "Lies LightOn";
			try
			{
				Panel.Simulator("IsDark=1");
				Panel.Tick(form);
				Assert.True(Panel.Element<Group>(form, "LitGroup4").Visible);
				Assert.False(Panel.Element<Group>(form, "NightGroup3").Visible);
			}
			finally
			{
				InstrumentSettings.instrumentLighting = "Lies Environment.IsDark";
			}
		}
	}

	[Fact]
	public void APendingSwitchPressIsSentAndCleared()
	{
		Panel.Simulator("AvionicsPowerOn=1", "ButtonPressed=COM1_switch_Down");
		using (InstrumentForm form = Panel.Start())
		using (UdpClient computer = Panel.Interface())
		{
			Panel.Tick(form);
			// The pending COM1_switch_Down press becomes this message on the first tick, and
			// reading the press afterwards shows it was cleared.
			Assert.Equal("BN2_COM1_25", Panel.Receive(computer));
			ButtonData.getButtonPress();
			Assert.Equal("", ButtonData.data.ButtonPressed);
		}
	}

	[Fact]
	public void WithoutPowerNothingIsShownAndAPressIsClearedUnsent()
	{
		Panel.Simulator("AvionicsPowerOn=0", "COM1=12345", "ButtonPressed=COM1_switch_Up");
		using (InstrumentForm form = Panel.Start())
		using (UdpClient computer = Panel.Interface())
		{
			Panel.Tick(form);
			Panel.Tick(form);
			// With power off, two ticks leave the slider at zero even though COM1 is set, and the
			// press is cleared without any message being sent.
			Assert.Equal(0, Shown(form, "StandbySlider_1000000Hz"));
			Panel.NothingSent(computer);
			ButtonData.getButtonPress();
			Assert.Equal("", ButtonData.data.ButtonPressed);
		}
	}

	[Fact]
	public void AnUnknownButtonNameStaysInPlace()
	{
		Panel.Simulator("AvionicsPowerOn=1", "ButtonPressed=NAV1_switch_Up");
		using (InstrumentForm form = Panel.Start())
		using (UdpClient computer = Panel.Interface())
		{
			Panel.Tick(form);
			// A name that matches no handled switch is neither sent nor cleared, so it is still
			// pending after the tick.
			Panel.NothingSent(computer);
			ButtonData.getButtonPress();
			Assert.Equal("NAV1_switch_Up", ButtonData.data.ButtonPressed);
		}
	}
}
