// Stand-in for the two hosts that these machines lack: the simulator side, which fills the shared
// memory that the instrument reads, and the interface computer, which takes its UDP messages.
//   Simulator.exe [FIELD=VALUE ...] [PORT]
// writes each value into the block that holds the field (AvionicsPowerOn, IsDark, COM1 ... NAV2STBY,
// ButtonPressed); given a PORT, it then prints each message that arrives on 127.0.0.1 at that port,
// one a line, until it is stopped.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using MemoryMap;

namespace Simulator
{
	public static class Program
	{
		private static void Main(string[] args)
		{
			foreach (string assignment in args.Where(arg => arg.Contains("="))) Write(assignment);
			string port = args.FirstOrDefault(arg => !arg.Contains("="));
			if (port == null) return;
			using (UdpClient client = new UdpClient(new IPEndPoint(IPAddress.Loopback, int.Parse(port))))
			{
				while (true)
				{
					IPEndPoint sender = null;
					Console.WriteLine(Encoding.ASCII.GetString(client.Receive(ref sender)));
				}
			}
		}

		/// <summary>Writes FIELD=VALUE into the shared-memory block that holds the field.</summary>
		public static void Write(string assignment)
		{
			string[] pair = assignment.Split(new[] { '=' }, 2);
			foreach (Type layout in new[] { typeof(AcfSystemsData.Layout), typeof(EnviroData.Layout), typeof(RadioData.Layout), typeof(ButtonData.Layout) })
			{
				FieldInfo field = layout.GetField(pair[0]);
				if (field == null) continue;
				SharedBlock block = new SharedBlock(layout.DeclaringType.Name, layout);
				block.OpenOrCreate();
				block.Initialize();
				object data = block.Read();
				field.SetValue(data, Convert.ChangeType(pair[1], field.FieldType));
				block.Write(data);
				return;
			}
			throw new ArgumentException("No block holds " + pair[0]);
		}
	}
}
