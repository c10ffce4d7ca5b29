using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Utility
{
	/// <summary>
	/// The link to the interface computer: each message goes out as one UDP datagram.
	/// </summary>
	public static class AvionicsLink
	{
		// Started alone, the program sends to this machine.
		public static IPAddress interfaceIPAddress = IPAddress.Loopback;
		public static int interfacePort = 49050;
		public static IPEndPoint interfaceEndPoint;

		public static void SendMessageInterface(string message)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(message);
			using (UdpClient client = new UdpClient())
			{
				client.Send(bytes, bytes.Length, interfaceEndPoint);
			}
		}
	}
}
