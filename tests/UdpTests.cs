using System;
using System.Net;
using System.Text;
using System.Threading;
using Network;
using Xunit;

public class UdpTests {
	// UDP binds to the host's own address from DNS (127.0.0.1 here, another address elsewhere), on a
	// free port; the sender aims at that endpoint, so the datagram never leaves the host.
	static UDP Sender(UDP receiver) {
		var ep = (IPEndPoint)receiver.udpSocket.LocalEndPoint;
		return new UDP(ep.Address.ToString(), "0", ep.Port.ToString());
	}

	static void WaitFor(UDP u, int count) {
		for (int ms = 0; u.receivedBuffer.Count < count && ms < 5000; ms += 5) Thread.Sleep(5);
	}

	[Fact]
	public void SendMessageReachesReceiveData() {
		UDP rx = new UDP("127.0.0.1", "0", "9"), tx = Sender(rx);
		tx.SendMessage("hello");
		var t = new Thread(rx.ReceiveData);
		t.Start();
		WaitFor(rx, 5);
		rx.stopReceiving();
		Assert.True(t.Join(5000));
		Assert.Equal("hello", Encoding.ASCII.GetString(rx.receivedBuffer.ToArray()));
		rx.udpSocket.Close(); tx.udpSocket.Close();
	}

	[Fact]
	public void SendMessageReachesReceiveMessages() {
		UDP rx = new UDP("127.0.0.1", "0", "9"), tx = Sender(rx);
		rx.ReceiveMessages();
		tx.SendMessage("hello");
		WaitFor(rx, 5);
		Assert.Equal("hello", Encoding.ASCII.GetString(rx.receivedBuffer.ToArray()));
		// rx stays open: closing it would end its pending receive with an exception in ReceiveCallback.
		tx.udpSocket.Close();
	}
}
