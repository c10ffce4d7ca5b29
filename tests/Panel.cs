using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using PerpetuumSoft.Instrumentation.Model;
using PerpetuumSoft.Instrumentation.Windows.Forms;
using Utility;
using Xunit;

// The form, its settings and the shared memory are one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts InstrumentForm as Program does, in a data folder of its own, and reaches into it.
/// Points on the widget are pixels at zoom 1 (the instrument in InstrumentForm.resx, five units a pixel).
/// </summary>
internal static class Panel
{
	public static readonly Point Background = new Point(5, 5);
	public static readonly Point ComCenter = new Point(315, 65);
	public static readonly Point ComQCenter = new Point(315, 130);
	public static readonly Point Com2Center = new Point(435, 65);
	public static readonly Point Com2QCenter = new Point(435, 130);
	public static readonly Point ComSwitch = new Point(280, 25);
	public static readonly Point Com2Switch = new Point(400, 25);

	public static InstrumentForm Start(bool newDataFolder = true)
	{
		if (newDataFolder)
		{
			ApplicationSettings.dataFilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(ApplicationSettings.dataFilePath);
		}
		InstrumentForm form = new InstrumentForm();
		form.Show();
		return form;
	}

	public static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
	}

	public static void Call(object target, string name, params object[] args)
	{
		try
		{
			target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			throw e.InnerException;
		}
	}

	public static T Element<T>(InstrumentForm form, string name) where T : class
	{
		return Widget(form).Instrument.GetObject(name) as T;
	}

	public static IndicatorWidget Widget(InstrumentForm form)
	{
		return Field<IndicatorWidget>(form, "widget");
	}

	public static void Tick(InstrumentForm form)
	{
		Call(form, "updateTimer_Tick", null, EventArgs.Empty);
	}

	/// <summary>Writes FIELD=VALUE pairs into shared memory as the simulator side does.</summary>
	public static void Simulator(params string[] assignments)
	{
		foreach (string assignment in assignments) global::Simulator.Program.Write(assignment);
	}

	public static void Press(InstrumentForm form, Point at)
	{
		Call(Widget(form), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0));
	}

	public static void Click(InstrumentForm form, string menuItem)
	{
		Field<ToolStripMenuItem>(form, menuItem).PerformClick();
	}

	/// <summary>A socket in the place of the interface computer, at the default endpoint.</summary>
	public static UdpClient Interface()
	{
		UdpClient client = new UdpClient(new IPEndPoint(IPAddress.Loopback, AvionicsLink.interfacePort));
		client.Client.ReceiveTimeout = 3000;
		return client;
	}

	public static string Receive(UdpClient client)
	{
		IPEndPoint sender = null;
		return Encoding.ASCII.GetString(client.Receive(ref sender));
	}

	public static void NothingSent(UdpClient client)
	{
		System.Threading.Thread.Sleep(100);
		Assert.Equal(0, client.Available);
	}
}
