/*
 * Sends one XML request over TCP and returns the reply text. Execute starts DoExecute on a worker
 * thread and waits up to RequestTimeoutMs. The worker connects, sends the request as UTF-8 ending
 * in CRLF, and reads through ReceiveResponse until a chunk ends with a newline byte or the peer
 * closes. It leaves its reply or error in instance fields that Execute reads after the join, so
 * concurrent calls on one instance overwrite each other. OLD_Execute is a callback chain that
 * reads until the peer closes and reports failures inside the reply XML.
 */
using System;
using System.IO;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using System.Net;


namespace dortezo.runtime
{
	public class pcmCsClient
	{
		/// <summary>
		/// Defaults are 10,000 ms to connect and 3,000,000 ms, that is 50 minutes, for a whole
		/// Execute call.
		/// </summary>
		private static int DEFAULT_CONNECTION_TIMEOUT = 10000;
		private static int DEFAULT_REQUEST_TIMEOUT = 3000000;
		/// <summary>
		/// Appended to each request that lacks it; in replies only its last character, the newline,
		/// is looked for.
		/// </summary>
		private static string END_OF_PCM_MESSAGE = "\r\n";
		/// <summary>
		/// Size in bytes of each Receive chunk in ReceiveResponse.
		/// </summary>
		private static int RECEIVE_BUFFER_LENGTH = 50000;

		private int mConnectionTimeoutMs = DEFAULT_CONNECTION_TIMEOUT;
		/// <summary>
		/// Created and closed by the worker in DoExecute, and also closed by Execute on a timeout
		/// to end a blocked connect or receive.
		/// </summary>
		private Socket mCommunicationSocket;
		private IPEndPoint mDestinationEndPoint;
		private int mRequestTimeoutMs = DEFAULT_REQUEST_TIMEOUT;
		private Thread mParentThread;
		private string mRequestXml;
		private byte[] mResponseBuffer;
		private bool mResponseReady;
		private MemoryStream mResponseStream;
		private string mResponseXml;
		private Exception mResultingException;
		private bool mTracing;


		/// <summary>
		/// Paired by index with REPLACE_CHARACTERS, so both strings must keep the same length of
		/// 26; for example the curly quote ’ maps to a straight '.
		/// </summary>
		private const string INVALID_CHARACTERS = "‚ƒ„…†‡ˆ‰Š‹ŒŽ‘’“”•–—˜™š›œžŸ";
		private const string REPLACE_CHARACTERS = ",f\".  ^ S< Z''\"\".--\" s> zY";

		public pcmCsClient()
		{
		}
		//  pcmCsClient

		public pcmCsClient(IPEndPoint destinationEndPoint)
		{
			mDestinationEndPoint = destinationEndPoint;
		}
		//  pcmCsClient

		public pcmCsClient(string host, int port)
		{
			try
			{
				// Uses the first address the lookup returns; a SocketException from the lookup
				// becomes a PCMInvalidSocketException naming host and port.
				mDestinationEndPoint = new IPEndPoint(Dns.GetHostEntry(host).AddressList[0], port);
			}
			catch (System.Net.Sockets.SocketException sx)
			{
				throw new PCMInvalidSocketException(string.Format("Cannot connect to '{0}:{1}'", host, port), sx);
			}
		}
		//  pcmCsClient

		public int ConnectionTimeoutSeconds
		{
			get
			{
				// Integer division truncates, so 1500 ms reads as 1 second.
				return ConnectionTimeoutMs / 1000;
			}
			set
			{
				ConnectionTimeoutMs = value * 1000;
			}
		}
		//  ConnectionTimeoutSeconds

		public int ConnectionTimeoutMs
		{
			get
			{
				return mConnectionTimeoutMs;
			}
			set
			{
				mConnectionTimeoutMs = value;
			}
		}
		//  ConnectionTimeoutMs

		public IPEndPoint DestinationEndPoint
		{
			get
			{
				return mDestinationEndPoint;
			}
			set
			{
				mDestinationEndPoint = value;
			}
		}
		//  DestinationEndPoint

		public int RequestTimeoutSeconds
		{
			get
			{
				return RequestTimeoutMs / 1000;
			}
			set
			{
				RequestTimeoutMs = value * 1000;
			}
		}
		//  RequestTimeoutSeconds

		public int RequestTimeoutMs
		{
			get
			{
				return mRequestTimeoutMs;
			}
			set
			{
				mRequestTimeoutMs = value;
			}
		}
		//  RequestTimeoutMs

		public bool Tracing
		{
			get
			{
				return mTracing;
			}
			set
			{
				mTracing = value;
			}
		}
		//  Tracing

		public string Execute(string xml)
		{
			// Blocks the caller until the worker ends or the timeout passes. A timeout gives
			// PCMTimeoutException, a worker error is wrapped in a PCMException, a null reply gives
			// PCMEmptyResponseException, and any other exception is wrapped; PCMExceptions raised
			// here pass through unchanged.
			DateTime startTime = DateTime.Now;

			mParentThread = System.Threading.Thread.CurrentThread;
			mRequestXml = xml;
			// An error of an earlier call on this instance must not fail this one.
			mResultingException = null;


			Thread thread = new Thread(new ThreadStart(DoExecute));
			try
			{
				thread.Start();

				bool completed = false;
				// A RequestTimeoutMs of zero or less waits without limit.
				if (RequestTimeoutMs > 0)
				{
					completed = thread.Join(RequestTimeoutMs);
				}
				else
				{
					thread.Join();
					completed = true;
				}

				if (!completed)
				{
					// The worker may finish between the timed Join and this check, so it is only
					// interrupted if still running; the call reports a timeout either way.
					if (thread.IsAlive)
					{
						// Interrupt only ends the worker if it is blocked in a wait or sleep, so the
						// socket is closed too, which ends a blocked connect or receive.
						thread.Interrupt();
						if (mCommunicationSocket != null) mCommunicationSocket.Close();
					}

					throw new PCMTimeoutException(string.Format("Timeout occurred in request to '{0}:{1}'", mDestinationEndPoint.Address.ToString(), mDestinationEndPoint.Port));
				}

				if (mResultingException != null)
				{
					throw new PCMException("An exception occurred in the communication thread", mResultingException);
				}
				else
				{
					if (mResponseXml == null)
					{
						throw new PCMEmptyResponseException(string.Format("No response received from '{0}:{1}'", mDestinationEndPoint.Address.ToString(), mDestinationEndPoint.Port));
					}
					else
					{
						DateTime endTime = DateTime.Now;
						if (mTracing)
						{
							// Tracing adds clock times and the elapsed ms to every "<pcm" in the
							// reply, e.g. 10:00:00.000 to 10:00:01.250 gives diff="1250"; the
							// worker's attributes are already there, so these end up before them.
							string totalXmlDebugInfo = string.Format("start=\"{0}\" end=\"{1}\" diff=\"{2}\" ", startTime.ToString("HH:mm:ss.fff"), endTime.ToString("HH:mm:ss.fff"), (endTime.Ticks - startTime.Ticks) / TimeSpan.TicksPerMillisecond);
							mResponseXml = mResponseXml.Replace("<pcm", string.Format("<pcm {0}", totalXmlDebugInfo));
						}

						return mResponseXml;
					}
				}
			}
			catch (PCMException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new PCMException("An unexpected exception occurred", ex);
			}
		}
		//  Execute

		private void DoExecute()
		{
			mCommunicationSocket = new Socket(DestinationEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			try
			{
				DateTime t1 = DateTime.Now;
				// The connect waits at most ConnectionTimeoutMs.
				IAsyncResult connecting = mCommunicationSocket.BeginConnect(mDestinationEndPoint, null, null);
				// A connect that has not finished in time raises SocketError.TimedOut, which the
				// catch below reports as PCMInvalidSocketException.
				if (!connecting.AsyncWaitHandle.WaitOne(mConnectionTimeoutMs))
					throw new SocketException((int)SocketError.TimedOut);
				mCommunicationSocket.EndConnect(connecting);
				DateTime t2 = DateTime.Now;
             
				

				// E.g. "<pcm/>" is sent as "<pcm/>\r\n"; a request already ending in CRLF is left
				// as is.
				if (!mRequestXml.EndsWith(END_OF_PCM_MESSAGE))
				{
					mRequestXml += END_OF_PCM_MESSAGE;
				}
				byte[] mBuffer = Encoding.UTF8.GetBytes(mRequestXml);
				mCommunicationSocket.Send(mBuffer);
				DateTime t3 = DateTime.Now;

				mResponseXml = ReceiveResponse();
				DateTime t4 = DateTime.Now;

				if (mTracing)
				{
					// commStart and commEnd are clock times; connected, send and receive are the
					// durations of each step in ms.
					string communicationXmlDebugInfo = string.Format(@"commStart=""{0}"" connected=""{1}"" send=""{2}"" receive=""{3}"" commEnd=""{4}""", t1.ToString("HH:mm:ss.fff"), (t2.Ticks - t1.Ticks) / TimeSpan.TicksPerMillisecond, (t3.Ticks - t2.Ticks) / TimeSpan.TicksPerMillisecond, (t4.Ticks - t3.Ticks) / TimeSpan.TicksPerMillisecond, t4.ToString("HH:mm:ss.fff"));
					mResponseXml = mResponseXml.Replace("<pcm", string.Format("<pcm {0}", communicationXmlDebugInfo));
				}
			}
			catch (SocketException sx)
			{
				// Every socket error, including those during send or receive, gets this connect
				// message, with the original as inner exception.
				mResultingException = new PCMInvalidSocketException(string.Format("Cannot connect to '{0}:{1}'", mDestinationEndPoint.Address.ToString(), mDestinationEndPoint.Port), sx);
			}
			catch (Exception ex)
			{
				// Also catches errors caused by Execute closing the socket or interrupting the
				// thread after a timeout, when Execute has already thrown.
				mResultingException = ex;

			}
			finally
			{
				mCommunicationSocket.Close();
			}
		}
		//  DoExecute

		private bool CheckForEndOfResponse(byte[] responseBuffer, int bytesReceived)
		{
			bool result = false;

			if (bytesReceived > 0)
			{
				result = responseBuffer[bytesReceived - 1] == END_OF_PCM_MESSAGE[END_OF_PCM_MESSAGE.Length - 1];
			}

			return result;
		}

		/// <summary>
		/// Replaces each listed character with its partner at the same index, writing &lt; and &gt;
		/// as &amp;lt; and &amp;gt; so no markup is added; e.g. "‹a›" becomes "&amp;lt;a&amp;gt;".
		/// The IndexOfAny check skips all 26 passes when none occurs.
		/// </summary>
		private string ReplaceInvalidCharacters(string inputString)
		{
			string cleanedString = inputString;
			if (cleanedString.IndexOfAny(INVALID_CHARACTERS.ToCharArray()) > -1)
			{
				for (int ii = 0; ii < INVALID_CHARACTERS.Length; ii++)
				{
					string lookForString = new string(INVALID_CHARACTERS[ii], 1);
					string replaceString = new string(REPLACE_CHARACTERS[ii], 1);
					if (replaceString == "<")
					{
						replaceString = "&lt;";
					}
					else if (replaceString == ">")
					{
						replaceString = "&gt;";
					}

					cleanedString = cleanedString.Replace(lookForString, replaceString);
				}
			}

			return cleanedString;
		}

		/// <summary>
		/// Requires mCommunicationSocket to be connected. Bytes are collected and decoded as UTF-8
		/// once at the end, so a multi-byte character split between chunks still decodes whole.
		/// </summary>
		public string ReceiveResponse()
		{
			MemoryStream responseStream = new MemoryStream();

			byte[] responseBuffer = new byte[RECEIVE_BUFFER_LENGTH];
			int bytesReceived;
			bool endOfResponse = false;
			while (!endOfResponse)
			{
				// Receive blocks; a return of 0 means the peer closed the connection, which also
				// ends the reply.
				bytesReceived = mCommunicationSocket.Receive(responseBuffer);
				if (bytesReceived > 0)
				{
					responseStream.Write(responseBuffer, 0, bytesReceived);
				}

				endOfResponse = bytesReceived == 0 || CheckForEndOfResponse(responseBuffer, bytesReceived);
				if (!endOfResponse)
				{
					Thread.Sleep(1);
				}
			}

			// GetBuffer returns the stream's backing array, which can be longer than the data, so
			// the length comes from the stream.
			string xmlString = Encoding.UTF8.GetString(responseStream.GetBuffer(), 0, (int)responseStream.Length);
			xmlString = ReplaceInvalidCharacters(xmlString);

			return xmlString;
		}

		/// <summary>
		/// Receive callback over mResponseBuffer and mResponseStream: each chunk is appended and
		/// another receive started; a 0-byte receive starts none, and mResponseReady is set once a
		/// chunk ends in the newline byte.
		/// </summary>
		private void OnReceiveResponse(IAsyncResult asynchResult)
		{
			int bytesReceived = mCommunicationSocket.EndReceive(asynchResult);
			if (bytesReceived > 0)
			{
				mResponseStream.Write(mResponseBuffer, 0, bytesReceived);
				mCommunicationSocket.BeginReceive(this.mResponseBuffer, 0, this.mResponseBuffer.Length, SocketFlags.None, OnReceiveResponse, mCommunicationSocket);

				if (!mResponseReady)
				{
					mResponseReady = CheckForEndOfResponse(mResponseBuffer, bytesReceived);
				}
			}
		}
		//  OnReceiveResponse

		private byte[] m_RemoteBuffer = new byte[1024];

		protected byte[] RemoteBuffer
		{
			get { return this.m_RemoteBuffer; }
		}

		private Socket destinationSocket;
		private bool ready;

		public Socket DestinationSocket
		{
			get
			{
				return this.destinationSocket;
			}
			// Closes the previous socket first, so replacing or clearing it releases the old
			// connection.
			set
			{
				if (this.destinationSocket != null)
				{
					this.destinationSocket.Close();
				}

				this.destinationSocket = value;
			}
		}

		#region String modifiers

		private string requestXML;
		public string RequestXML
		{
			get
			{
				return this.requestXML;
			}
			set
			{
				// Appends CRLF when missing, as DoExecute does; a null value throws
				// NullReferenceException.
				string fixxml = value;
				if (!fixxml.EndsWith(END_OF_PCM_MESSAGE))
				{
					fixxml += END_OF_PCM_MESSAGE;
				}

				this.requestXML = fixxml;
			}
		}

		private string responseXML;
		public string ResponseXML
		{
			get
			{
				return this.responseXML;
			}
			set
			{
				this.responseXML = value;
			}
		}
		#endregion

		/// <summary>
		/// Connects within ConnectionTimeoutMs, then callbacks send and read. The caller polls
		/// every millisecond until ready is set, which Dispose does on peer close or error; there
		/// is no request timeout here. An exception while connecting returns the error reply at
		/// once.
		/// </summary>
		public string OLD_Execute(string xml)
		{
			this.RequestXML = xml;
			// A reply of an earlier call on this instance is not returned again.
			this.ready = false;
			this.ResponseXML = null;
			try
			{
				DestinationSocket = new Socket(DestinationEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

				IAsyncResult asyncConnect = this.DestinationSocket.BeginConnect
					 (this.DestinationEndPoint, new AsyncCallback(OnConnected), this.DestinationSocket);
				// Wait for the async connect to complete:					
				if (!asyncConnect.AsyncWaitHandle.WaitOne(this.ConnectionTimeoutMs, false))
				{
					// On a connect timeout Dispose releases the wait below, and ResponseXML is
					// returned as it stands, null unless a callback has set it.
					DestinationSocket.Close();
					this.Dispose();
				}
				else
				{
					// AsyncState is the socket passed to BeginConnect.
					Socket s = (Socket)asyncConnect.AsyncState;
					s.EndConnect(asyncConnect);
				}
			}
			catch (Exception e)
			{
				return FatalErrorReply(e);
			}

			while (!this.ready)
			{
				System.Threading.Thread.Sleep(1);
			}
			return ResponseXML;
		}
		/// <summary>
		/// The request with the error placed inside its own &lt;pcm&gt; element, the reply that
		/// OLD_Execute gives for any failure.
		/// </summary>
		private string FatalErrorReply(Exception e)
		{
			// E.g. request "<pcm><q/></pcm>\r\n" and message "x" give
			// "<pcm><fatalerror>x</fatalerror><q/></pcm>\r\n"; only a bare "<pcm>" tag matches, so
			// a tag with attributes leaves the request unchanged.
			return requestXML.Replace("<pcm>", "<pcm><fatalerror>" + e.Message + "</fatalerror>");
		}
		/// <summary>
		/// Runs when the connect completes and sends the whole request, with the CRLF already added
		/// by the RequestXML setter.
		/// </summary>
		private void OnConnected(IAsyncResult ar)
		{
			try
			{
				byte[] bytes = Encoding.UTF8.GetBytes(this.RequestXML);
				DestinationSocket.BeginSend(bytes, 0, bytes.Length, SocketFlags.None, new AsyncCallback(this.OnRequestSent), DestinationSocket);
			}
			catch (Exception e)
			{
				// A send error is reported in the reply body, as OLD_Execute reports a connect error.
				this.ResponseXML = FatalErrorReply(e);
				this.Dispose();
			}
		}
		private void OnRequestSent(IAsyncResult ar)
		{
			try
			{
				int sent = DestinationSocket.EndSend(ar);
				// Check for problems in sending
				if (sent == -1)
				{
					// Failed to send! Couldn't connect!
					this.Dispose();
					return;
				}
				// Reading starts only after the send has completed.
				StartGetResponse();
			}
			catch (Exception e)
			{
				this.ResponseXML = FatalErrorReply(e);
				this.Dispose();
			}
		}
		public void StartGetResponse()
		{
			try
			{
				DestinationSocket.BeginReceive(RemoteBuffer, 0, RemoteBuffer.Length, SocketFlags.None, new AsyncCallback(this.OnResponseReceive), DestinationSocket);
			}
			catch(Exception e)
			{
				this.ResponseXML = FatalErrorReply(e);
				this.Dispose();
			}
		}
		/// <summary>
		/// Appends each chunk as UTF-8 and starts the next receive until a read of 0 bytes, when
		/// the peer has closed; ResponseXML starts null, which concatenation treats as empty.
		/// Unlike ReceiveResponse, there is no newline check and no character replacement.
		/// </summary>
		protected void OnResponseReceive(IAsyncResult ar)
		{
			try
			{
				int read = DestinationSocket.EndReceive(ar);
				if (read <= 0)
				{
					// Done!
					ready = true;
					Dispose();
					return;
				}
				// Append received data
				ResponseXML += Encoding.UTF8.GetString(RemoteBuffer, 0, read);
			}
			catch (Exception e)
			{
				// A receive error replaces what was read so far, as the caller must see the failure.
				this.ResponseXML = FatalErrorReply(e);
				this.Dispose();
				return;
			}

			// Clears the flag before another receive is started, so the caller keeps waiting and a
			// receive that ends at once is not overwritten.
			this.ready = false;
			DestinationSocket.BeginReceive(RemoteBuffer, 0, RemoteBuffer.Length, SocketFlags.None, new AsyncCallback(this.OnResponseReceive), DestinationSocket);
		}
		/// <summary>
		/// Can run more than once: Shutdown on a null or closed socket fails and that error is
		/// ignored, Close is skipped for null, and ready is set again.
		/// </summary>
		public void Dispose()
		{
			try
			{
				DestinationSocket.Shutdown(SocketShutdown.Both);
			}
			catch
			{
			}
			if (this.DestinationSocket != null)
			{
				this.DestinationSocket.Close();
			}
			this.DestinationSocket = null;
			// The endpoint is kept for later calls. Sets ready so that any caller waiting in
			// OLD_Execute is released.
			this.ready = true;
		}
	}

	/// <summary>
	/// Every message is prefixed, so "bad" becomes "SoapEngineException: bad"; the protected
	/// constructor supports serialization.
	/// </summary>
	[Serializable]
	public class SoapEngineException : Exception
	{
		public SoapEngineException()
			: base("SoapEngineException")
		{
		}

		public SoapEngineException(string message)
			: base("SoapEngineException: " + message)
		{
		}

		public SoapEngineException(string message, Exception innerException)
			: base("SoapEngineException: " + message, innerException)
		{
		}

		protected SoapEngineException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
	}
}
