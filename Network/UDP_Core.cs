/*
 * Binds a UDP socket to a local address and port, sends ASCII strings to one fixed remote
 * endpoint, and appends incoming datagram bytes to the shared receivedBuffer list. ReceiveMessages
 * starts an asynchronous callback chain, while ReceiveData and ReceiveData2 are blocking polling
 * loops that run until stopReceiving clears isReceiving. The async path reuses the single
 * 8192-byte array held in udpState.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Text;

namespace Network
{
    /// <summary>
    /// Carried as the async state object so ReceiveCallback can get the socket back.
    /// </summary>
    public class UdpState {
        public IPEndPoint iep = null;
        public Socket socket = null;
        public int bufferSize = 0;
        public byte[] buffer = null;

        public UdpState(IPEndPoint iep, Socket socket, int bufferSize, byte[] buffer) {
            this.iep = iep;
            this.socket = socket;
            this.bufferSize = bufferSize;
            this.buffer = buffer;
        }
    }

    public class UDP
    {
        private IPAddress localIP;
		private IPAddress remoteIP;
		private int		  localPort;
		private int		  remotePort;
		private IPEndPoint localIEP;
		private IPEndPoint remoteIEP;
		public  Socket	   udpSocket;
		public  bool      isReceiving;
		public UdpState udpState;

		public List<byte> receivedBuffer = new List<byte> (); 
		public byte[] buffer = null;

		public UDP(string remoteip, string localport, string remoteport)
		{
						// gets the addresses of the local pc
			IPAddress[ ] yourIPs =System.Net.Dns.GetHostAddresses (Dns.GetHostName());

						// always use the last address
			localIP = yourIPs [yourIPs.Length - 1];

						// parse the remote ip
			remoteIP = IPAddress.Parse(remoteip);

						// convert ports to ints
			localPort = System.Convert.ToInt32(localport);
			remotePort = System.Convert.ToInt32 (remoteport);

						// create enpoints with ports and ip addresses
			localIEP = new IPEndPoint(localIP, localPort);
			remoteIEP = new IPEndPoint(remoteIP, remotePort);

						// create a new socket object with:
						// PDU = datagram
						// Protocol = udp
			udpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

						// bind to your local Ip address and port
			udpSocket.Bind(localIEP);
			udpSocket.ReceiveBufferSize = 5000000;

			buffer = new byte [8192];

			// The state's buffer is the same array as the buffer field, so both names refer to one
			// block of memory.
			udpState = new UdpState(remoteIEP, udpSocket, buffer.Length, buffer);

		}

		public void ReceiveMessages(){

			Console.WriteLine ("listening for messages");
			udpSocket.BeginReceive (udpState.buffer, 0, udpState.bufferSize, SocketFlags.None, ReceiveCallback, udpState);
		}


		public void ReceiveCallback(IAsyncResult ar){
			System.Threading.Thread.Sleep (TimeSpan.FromMilliseconds (1));
			Socket socket = ((UdpState)ar.AsyncState).socket;

			// EndReceive gives the size of one datagram, which sits in the shared buffer, so it is
			// copied out before the next BeginReceive overwrites it; a 300-byte datagram grows
			// receivedBuffer by 300.
			int received = socket.EndReceive (ar);
			byte[] dataBuffer = new byte[received];
			Array.Copy (udpState.buffer, dataBuffer, received);
			receivedBuffer.AddRange (dataBuffer);

			Console.WriteLine ("Received Length: {0}, buffer length: {1}", received, receivedBuffer.Count);
			// Re-arming after every completion keeps the chain alive, and isReceiving has no
			// effect on it.
			socket.BeginReceive (udpState.buffer, 0, udpState.bufferSize, SocketFlags.None, ReceiveCallback, udpState);
		}


		public void ReceiveData(){
			 byte[] dataBuffer = null;
			EndPoint senderAddress = remoteIEP;
			isReceiving = true;
			System.Threading.Thread.Sleep (TimeSpan.FromMilliseconds (2));

			// When nothing is queued, this loop spins without sleeping until another thread calls
			// stopReceiving.
			while (isReceiving) {
				Console.WriteLine ("available: {0}", this.udpSocket.Available);
				int size = this.udpSocket.Available;

				// Available counts all queued bytes, but each ReceiveFrom returns a single
				// datagram, so only recv bytes are appended; with two 100-byte datagrams queued,
				// size is 200, recv is 100, then Available drops to 100.
				while (size > 0) {
					dataBuffer = new byte[size];

					int recv = udpSocket.ReceiveFrom (dataBuffer, size, SocketFlags.None, ref senderAddress);

					receivedBuffer.AddRange (new ArraySegment<byte> (dataBuffer, 0, recv));
					size = this.udpSocket.Available;
				}
				

			}
		}

		public void ReceiveData2(){
		
			byte[] dataBuffer = null;
			// ReceiveFrom overwrites this with each real sender, and datagrams from any sender are
			// kept.
			EndPoint senderAddress = remoteIEP;
			isReceiving = true;

			while (isReceiving) {
				
				Console.WriteLine ("available: {0}", this.udpSocket.Available);

				System.Threading.Thread.Sleep (TimeSpan.FromMilliseconds (2));

				if (this.udpSocket.Available > 0) {

					// The second pause lets more data queue up before the size is read.
					System.Threading.Thread.Sleep (TimeSpan.FromMilliseconds (2));

					int size = this.udpSocket.Available;
					dataBuffer = new byte[size];
					int recv = udpSocket.ReceiveFrom (dataBuffer, size, SocketFlags.None, ref senderAddress);

					Console.WriteLine ("available: {0}, recv: {1}", size, recv);
					receivedBuffer.AddRange (new ArraySegment<byte> (dataBuffer, 0, recv));
				}
			}
		}

		// Sends Provided message to connected user
		public void SendMessage(string message){
			// Encoding.ASCII turns any non-ASCII character into '?'.
			byte[] data = Encoding.ASCII.GetBytes (message);
			this.udpSocket.SendTo (data, remoteIEP);
		}


		// Stops data recieve if currently running
		public void stopReceiving()
		{
			// Only the polling loops read this flag, once per outer pass.
			this.isReceiving = false;
		}

	}

}
