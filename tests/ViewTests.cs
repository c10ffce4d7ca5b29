/*
 * Drives the instrument with simulated presses and mouse events and checks the UDP messages sent
 * to the interface. It also checks the cursor and context menu while hovering, knob wrap-around,
 * the pressed-knob enlargement and the bezel setting. Presses go through Panel.Press at fixed
 * points such as Panel.ComCenter. Messages are read one at a time from the UdpClient, and
 * Panel.NothingSent confirms that no extra message was queued.
 */
using System.Net.Sockets;
using System.Windows.Forms;
using PerpetuumSoft.Instrumentation.Model;
using Utility;
using Xunit;

public class ViewTests
{
	[Fact]
	public void TurningTheKnobsSendsTheirMessages()
	{
		using (InstrumentForm form = Panel.Start())
		using (UdpClient computer = Panel.Interface())
		{
			// With the default settings, the two first-knob centres both send the 25 message,
			// while the second knob's centres send the Channel and QB messages.
			Panel.Press(form, Panel.ComCenter);
			Assert.Equal("BN2_COM1_25", Panel.Receive(computer));
			Panel.Press(form, Panel.ComQCenter);
			Assert.Equal("BN2_COM1_25", Panel.Receive(computer));
			Panel.Press(form, Panel.Com2Center);
			Assert.Equal("BN2_COM1_Channel", Panel.Receive(computer));
			Panel.Press(form, Panel.Com2QCenter);
			Assert.Equal("BN2_COM1_QB", Panel.Receive(computer));
		}
	}

	[Fact]
	public void TheKnobsFollowSideAndSpacingAndSendOneMessageAsTheyWrap()
	{
		using (InstrumentForm form = Panel.Start())
		using (UdpClient computer = Panel.Interface())
		{
			// After LoadUseINIData reloads the ini, selecting side two at 8.33 spacing changes the
			// prefix to COM2 and the suffix to 50, and six rotation positions let the knob run
			// from 0 to 6.
			IniFiles.WriteInstrumentIni("Avionics", "Selected Radio", "2");
			IniFiles.WriteInstrumentIni("Avionics", "Frequency Spacing", 8.33.ToString());
			IniFiles.WriteInstrumentIni("Avionics", "Number Of Rotation Slider Positions", "6");
			Panel.Call(form, "LoadUseINIData");
			Panel.Press(form, Panel.ComCenter);
			Assert.Equal("BN2_COM2_50", Panel.Receive(computer));

			Slider knob = Panel.Element<Slider>(form, "Com2RotarySwitch");
			// The left half of the joint turns down: from 0 round to the maximum, then back up to 0.
			Panel.Press(form, new System.Drawing.Point(Panel.Com2Center.X - 10, Panel.Com2Center.Y));
			// Turning down from 0 wraps to the maximum of 6, and the next centre press wraps back
			// up to 0. Each wrap sends exactly one Channel message.
			Assert.Equal(6, knob.Value);
			Assert.Equal("BN2_COM2_Channel", Panel.Receive(computer));
			Panel.Press(form, Panel.Com2Center);
			Assert.Equal(0, knob.Value);
			Assert.Equal("BN2_COM2_Channel", Panel.Receive(computer));
			Panel.NothingSent(computer);
		}
	}

	[Fact]
	public void ASwitchPressSendsWhilePoweredAndAKnobCentreGrowsWhilePressed()
	{
		Panel.Simulator("AvionicsPowerOn=1", "ButtonPressed=");
		using (InstrumentForm form = Panel.Start())
		using (UdpClient computer = Panel.Interface())
		{
			// This tick applies the power-on value first, since switch presses only send while
			// powered.
			Panel.Tick(form);
			Panel.Press(form, Panel.ComSwitch);
			Assert.Equal("BN2_COM1_50", Panel.Receive(computer));
			Panel.Press(form, Panel.Com2Switch);
			Assert.Equal("BN2_COM1_25", Panel.Receive(computer));

			Joint centre = Panel.Element<Joint>(form, "ComQHandCenter");
			Panel.Press(form, Panel.ComQCenter);
			// A press scales the knob centre's radius by 1.3, from 87.5 to 113.75. Releasing the
			// mouse restores it, compared to nine decimals because scaling back can leave a
			// rounding residue.
			Assert.Equal(87.5 * 1.3, centre.Radius);
			Panel.Call(Panel.Widget(form), "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
			Assert.Equal(87.5, centre.Radius, 9);
		}
	}

	[Fact]
	public void HoveringAControlShowsTheHandAndSuspendsTheMenu()
	{
		using (InstrumentForm form = Panel.Start())
		{
			Panel.Call(Panel.Widget(form), "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, Panel.ComSwitch.X, Panel.ComSwitch.Y, 0));
			Assert.Equal(Cursors.Hand, form.Cursor);
			// While the pointer is over a control, the form has no context menu; moving onto the
			// background restores the same CntxtMnuStrp instance.
			Assert.Null(form.ContextMenuStrip);
			Panel.Call(Panel.Widget(form), "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, Panel.Background.X, Panel.Background.Y, 0));
			Assert.Equal(Cursors.Default, form.Cursor);
			Assert.Same(Panel.Field<ContextMenuStrip>(form, "CntxtMnuStrp"), form.ContextMenuStrip);
		}
	}

	[Fact]
	public void TheBezelItemStoresAndClearsItsValue()
	{
		using (InstrumentForm form = Panel.Start())
		{
			Group bezel = Panel.Element<Group>(form, "grpNAV");
			Assert.True(bezel.Visible);
			Panel.Click(form, "mnuShowBezel");
			// The first click hides the bezel and stores False. The second click deletes the key,
			// so the read returns null rather than True.
			Assert.Equal("False", IniFiles.ReadInstrumentIni("Panel Settings", "Show Bezel"));
			Assert.False(bezel.Visible);
			Panel.Click(form, "mnuShowBezel");
			Assert.Null(IniFiles.ReadInstrumentIni("Panel Settings", "Show Bezel"));
			Assert.True(bezel.Visible);
		}
	}
}
