using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace BRIROVAN.DotNetJ {
	class AsyncClient
	{
		class ConnState 
		{
			internal Socket mSock;
			internal EndPoint mEP;

			internal byte[] mSend;
			internal ReceiveData mReceive = new ReceiveData(1000);

			internal ManualResetEvent mLock = new ManualResetEvent(false);
			internal SocketException mError;
		}

		class ReceiveData
		{
			internal byte[] Buffer;
			internal byte[] Data = new byte[0];

			internal ReceiveData(int bufferLength)
			{
				Buffer = new byte[bufferLength];
			}

			/// <summary>
			/// Appends the first l bytes of Buffer to Data, reallocating each time; for example 5
			/// bytes held plus 3 received gives 8.
			/// </summary>
			internal void Flush(int l)
			{
				var tmp = new byte[Data.Length + l];
				Data.CopyTo(tmp, 0);

				for (int i = 0; i < l; i++)
					tmp[Data.Length + i] = Buffer[i];

				Data = tmp;
			}
		}

		/// <summary>
		/// Blocks until the peer closes its side, then returns every byte received; an empty array
		/// if nothing came back. A socket error once connected is thrown as an IOException.
		/// </summary>
		internal static byte[] SendReceive(Socket s, EndPoint e, byte[] data)
		{
			var state = new ConnState();
			state.mEP = e;
			state.mSock = s;
			// Lingers up to 10 seconds on close so unsent bytes still get delivered.
			state.mSock.SetSocketOption(SocketOptionLevel.Socket,
				SocketOptionName.Linger, new LingerOption(true, 10));

			state.mSend = data;
			StartConnect(state);

			state.mLock.WaitOne();
			state.mLock.Close();
			if (state.mError != null)
				throw new IOException("Connection to the Java side failed", state.mError);
			return state.mReceive.Data;
		}

		/// <summary>
		/// On a synchronous socket error it waits 500 ms and retries with no limit, so an
		/// unreachable endpoint keeps retrying forever.
		/// </summary>
		static void StartConnect(ConnState state)
		{
			try {
				state.mSock.BeginConnect(state.mEP, new AsyncCallback(ConnectCallback), state);
			}
			catch (SocketException)
			{
				Thread.Sleep(500);
				StartConnect(state);
			}
		}

		static void ConnectCallback(IAsyncResult ar)
		{
			var state = (ConnState)ar.AsyncState;

			try {
				state.mSock.EndConnect(ar);
			}
			catch (SocketException e)
			{
				// Asynchronous connect failures also loop back into a new connect attempt; a reset
				// means the connection was made and dropped, which ends the call as a failed send does.
				if (e.SocketErrorCode == SocketError.ConnectionReset)
					Fail(state, e);
				else
					StartConnect(state);
				return;
			}
			try {
				state.mSock.BeginSend(state.mSend, 0, state.mSend.Length, SocketFlags.None,
					new AsyncCallback(SendCallback), state);
			}
			catch (SocketException e)
			{
				// The socket is connected now, so a failed send ends the call.
				Fail(state, e);
			}
		}

		static void SendCallback(IAsyncResult ar)
		{
			var state = (ConnState)ar.AsyncState;

			try {
				state.mSock.EndSend(ar);

				// Shutting down the send side signals end of request; the reply is then read until
				// the peer closes.
				state.mSock.Shutdown(SocketShutdown.Send);
				StartReceive(state);
			}
			catch (SocketException e)
			{
				Fail(state, e);
			}
		}

		static void StartReceive(ConnState state)
		{
			state.mSock.BeginReceive(state.mReceive.Buffer, 0, state.mReceive.Buffer.Length, SocketFlags.None,
				new AsyncCallback(ReceiveCallback), state);
		}

		static void ReceiveCallback(IAsyncResult ar)
		{
			var state = (ConnState)ar.AsyncState;

			try {
				int l = state.mSock.EndReceive(ar);
				// A zero-byte read means the peer closed, so the socket is closed and the waiting
				// caller released.
				if (l > 0)
				{
					state.mReceive.Flush(l);
					StartReceive(state);
				}
				else
				{
					state.mSock.Close();
					state.mLock.Set();
				}
			}
			catch (SocketException e)
			{
				Fail(state, e);
			}
		}

		/// <summary>
		/// Closes the socket and releases the waiting caller with the error.
		/// </summary>
		static void Fail(ConnState state, SocketException e)
		{
			state.mError = e;
			state.mSock.Close();
			state.mLock.Set();
		}

	}
}
