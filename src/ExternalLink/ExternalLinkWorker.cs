using System;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Text;
using System.Threading;

using Talrilia.CALLAREL_Operations.Diagnostics;
using Talrilia.CALLAREL_Operations.Exceptions;
using Talrilia.CALLAREL_Operations.Serialize;
using Talrilia.CALLAREL_Operations.Logging;
using Talrilia.CALLAREL_Operations.Processing;

namespace Talrilia.EllaRix.ExternalLink
{
	/// <summary>
	///		Worker that exchanges external link messages with a connected client.
	/// </summary>
	public class ExternalLinkWorker : WorkerBase, IObjectProperties
	{
		#region External Members

		/// <summary>
		///		Used to indicate if the <see cref="ExternalLinkWorker"/> class is connected to a client.
		///	</summary>
		public bool IsConnected
		{ get { return _isConnected; } }

		#endregion

		#region Connection Properties

		/// <summary>
		///		IP address used to start Solnovan Window 'Talker' on.
		///	</summary>
		protected IPAddress _listenIP = IPAddress.Parse("127.0.0.1");

		/// <summary>
		///		Port number used to start Solnovan Window 'Talker' on.
		///	</summary>
		protected int _listenPort = 7010;

		/// <summary>
		///		Timeout for how long the communications should wait before closing an idle connection.
		///	</summary>
		protected TimeSpan _communicationTimeout = new TimeSpan(0,0,20);

		/// <summary>
		///		Timeout for how long the communications should wait for a response from the client.
		///	</summary>
		protected TimeSpan _responseWaitTimeout = new TimeSpan(0,0,10);

		/// <summary>
		///		Number of times a message send should be retried before giving up.
		///	</summary>
		protected int _messageSendRetryCount;

		/// <summary>
		///		Indicates whether the client is connected to the external link.
		///	</summary>
		protected bool _isConnected;

		/// <summary>
		///		Path to use when logging to file.
		///	</summary>
		protected string _logFilePath = "";

		#endregion

		/// <summary>
		///		Input buffer for receiving data across comms system.
		///	</summary>
		private string _inputBuffer = "";

		/// <summary>
		///		Internal variable for tracking the incoming connection request socket
		///	</summary>
		private TcpListener _listener;

		/// <summary>
		///		Internal tracking variable to determine if socket should be disconnected
		///	</summary>
		private bool _remoteDisconnected = false;

		/// <summary>
		///		Queue for outbound messages to client.
		///	</summary>
		private ExternalLinkMessageQueue _outboundMessageQueue = new ExternalLinkMessageQueue(true);

		/// <summary>
		///		Queue for inbound messages from client.
		///	</summary>
		private ExternalLinkMessageQueue _inboundMessageQueue = new ExternalLinkMessageQueue(false);

		/// <summary>
		///		Queue for sent messages awaiting a response from client.
		///	</summary>
		private ExternalLinkMessageQueue _sentMessageQueue = new ExternalLinkMessageQueue(false);

		/// <summary>
		///		Queue for failed outbound messages to client.
		///	</summary>
		private ExternalLinkMessageQueue _failMessageQueue = new ExternalLinkMessageQueue(false);

		/// <summary>
		///		Logger to maintain log of all network transmissions.
		///	</summary>
		private TextFileLog _textFileLog = new TextFileLog();

		/// <summary>
		///		Constructor
		/// </summary>
		public ExternalLinkWorker()
		{
			// Assign a reasonable limit of failed messages
			_failMessageQueue.MaxMessages = 100;
		}

		/// <summary>
		///		Retrieves the properties associated with <see cref="ExternalLinkWorker"/> object.
		///	</summary>
		/// <returns>
		///		<see cref="ExternalLinkProperties"/> associated with <see cref="ExternalLinkWorker"/> object.
		///	</returns>
		public ObjectProperties GetProperties()
		{
			// Define ExternalLinkProperties to work with
			ExternalLinkProperties retProperties = new ExternalLinkProperties();

			// Fill in the properties from local data
			retProperties.ListenIP = _listenIP.ToString();
			// Copies current settings into a new object, so changing the result has no effect on
			// the worker.
			retProperties.ListenPort  = _listenPort;
			retProperties.CommunicationTimeout = _communicationTimeout;
			retProperties.ResponseWaitTimeout = _responseWaitTimeout;
			retProperties.MessageSendRetryCount = _messageSendRetryCount;
			retProperties.LogFilePath = _logFilePath;

			return retProperties;
		}

		/// <summary>
		///		Sets the properties associated with this object.
		///	</summary>
		/// <param name="properties">
		///		<see cref="ExternalLinkProperties"/> to configure this object with.
		///	</param>
		/// <exception cref="SolnovanInvalidParameterException">
		///		Thrown if the <paramref name="properties"/> argument is a null reference.
		///	</exception>
		public void SetProperties(ObjectProperties properties)
		{
			// Validation
			if (properties == null)
				throw new SolnovanInvalidParameterException("properties", null, Environment.StackTrace);

			// Check that the thread is not running
			if (IsThreadRunning == true)
				throw new SolnovanException("Can not update properties while thread is running", Environment.StackTrace);

			// Cast the incoming data
			ExternalLinkProperties setProp = (ExternalLinkProperties)properties;

			// Configure this object
			_listenIP  = IPAddress.Parse(setProp.ListenIP);
			// Only allowed while the thread is stopped. A ListenIP that does not parse throws
			// before any field changes, but other invalid values are applied unchecked.
			_listenPort = setProp.ListenPort;
			_communicationTimeout = setProp.CommunicationTimeout;
			_responseWaitTimeout = setProp.ResponseWaitTimeout;
			_messageSendRetryCount = setProp.MessageSendRetryCount;
			_logFilePath = setProp.LogFilePath;
		}

		/// <summary>
		///		Retrieves Solnovan Window API diagnostic information.
		///	</summary>
		/// <returns>
		///		<see cref="ExternalLinkDiagnostics"/> containing diagnostic information.
		///	</returns>
		public ExternalLinkDiagnostics GetDiagnostics()
		{			
			ExternalLinkDiagnostics retData = new ExternalLinkDiagnostics();

			// Set the diagnostic data - message queues
			retData.OutboundMessageQueueCount = _outboundMessageQueue.Count;
			retData.InboundMessageQueueCount = _inboundMessageQueue.Count;
			retData.SentMessageQueueCount = _sentMessageQueue.Count;
			retData.FailMessageQueueCount = _failMessageQueue.Count;

			return retData;
		}

		/// <summary>
		///		Adds an outbound message to the outbound message queue.
		///	</summary>
		/// <param name="messageText">
		///		Outbound message text to add to queue.
		///	</param>
		/// <exception cref="SolnovanInvalidParameterException">
		///		Thrown if the <paramref name="messageText"/> argument is a null reference or <see cref="string.Empty"/>.
		///	</exception>
		/// <remarks>
		///		The message text should be in the form of a complete external link message.
		///	</remarks>
		public void AddOutboundMessage(string messageText)
		{
			// Validation
			if (string.IsNullOrEmpty(messageText))
				throw new SolnovanInvalidParameterException("messageText", messageText, Environment.StackTrace);

			// Generate a message from the text
			ExternalLinkMessage message = new ExternalLinkMessage();
			try
			{
				message.ParseMessageText(messageText, false);
			}
			catch
			{
				throw new SolnovanException("Error parsing message text", messageText, Environment.StackTrace);
			}

			// Add the the queue
			_outboundMessageQueue.AddExternalLinkMessage(message, false);
		}

		/// <summary>
		///		Adds an outbound message to the outbound message queue.
		///	</summary>
		/// <param name="message">
		///		Outband <see cref="ExternalLinkMessage"/> to add to queue.
		///	</param>
		/// <exception cref="SolnovanInvalidParameterException">
		///		Thrown if the <paramref name="message"/> argument is a null reference.
		///	</exception>
		public void AddOutboundMessage(ExternalLinkMessage message)
		{
			// Validation
			if (message == null)
				throw new SolnovanInvalidParameterException("message", null, Environment.StackTrace);

			// Add the the queue
			_outboundMessageQueue.AddExternalLinkMessage(message, false);
		}

		/// <summary>
		///		Starts the worker thread for processing message queues.
		///	</summary>
		/// <param name="startWait">
		///		Time, in milliseconds, to wait to start thread.
		///	</param>
		public override void StartWorker(int startWait)
		{
			// Start the text logging if required
			_textFileLog.StartLogging(_logFilePath,true);

			// Create the socket listener - if required
			try
			{
				DeveloperTrace.TraceNotification(string.Format("Creating TcpListener on {0}:{1}", _listenIP, _listenPort), null);
				// Every failure in StartWorker is caught and StartWorker returns without starting
				// the thread, so callers get no exception.
				_listener = new TcpListener(new IPEndPoint(_listenIP, _listenPort));
			}
			catch(Exception ex)
			{
				try
				{
					throw new SolnovanException("Error creating TCP listener", ex, Environment.StackTrace);
				}
				catch
				{
					_textFileLog.StopLogging(true);
					return;
				}
			}

			// Show a message that we are setting up
			LogMessage(string.Format("Starting TCP/IP socket listener on {0}:{1}...", _listenIP, _listenPort));

			// Attempt to start the socket
			try
			{
				// A backlog of 0 lets the system choose the queue length for pending connections.
				_listener.Start(0);
			}
			catch(Exception ex)
			{
				try
				{
					throw new SolnovanException("Error starting TCP listener", ex, Environment.StackTrace);
				}
				catch
				{
					_textFileLog.StopLogging(true);
					return;
				}
			}

			// Start the thread
			base.StartWorker (startWait);
		}

		/// <summary>
		///		Stops the worker thread that is processing message queues.
		///	</summary>
		/// <param name="waitPeriod">
		///		Amount of time, in milliseconds, to wait for thread to stop.
		///	</param>
		/// <seealso cref="WorkerBase.StopWorker"/>
		/// <seealso cref="WorkerBase.IsThreadRunning"/>
		public override void StopWorker(Int32 waitPeriod)
		{
			// Check the running status
			if (IsThreadRunning == false)
				return;
			
			// Stop the thread
			base.StopWorker (waitPeriod);

			// Send the message
			LogMessage("Closing client connection...");		

			// Close the socket
			if (_listener != null)
				_listener.Stop();

			// Stop text logging if required
			_textFileLog.StopLogging(true);
		}

		/// <summary>
		///		Worker thread for processing message queues.
		///	</summary>
		protected override void DoWork()
		{
			// Define variables to use
			Socket commSocket = null;
			DateTime lastSocketCommTime = DateTime.Now;

			while(true)
			{
				// Checking for connection; Always outputs not connected cause no client is connected yet first time through
				bool outputNotConnected = false;
				// Loops until a client is accepted or a stop is requested. A stop leaves this loop
				// with commSocket possibly still unconnected.
				while (commSocket == null || !commSocket.Connected)
				{
					// Connected state tracking
					_isConnected = false;

					// See if we need to bail out of this
					if (ShouldStopWorker == true)
						break;

					// Check if we should warn of no connection
					if (outputNotConnected == false)
					{
						LogMessage("Client not connected, waiting for pending connection...");
						outputNotConnected = true;
					}

					// Sleep briefly
					Thread.Sleep(100);

					// Check for a pending connection
					if (_listener.Pending())
					{
						LogMessage("Pending client connection detected, attempting to connect...");

						// If Pending Connection, Check if Client is trying to connect and if so, accept it                
						try 
						{
							commSocket = _listener.AcceptSocket();
							// Timeouts of 1000 ms keep a blocked send or receive from stalling the
							// loop for long.
							commSocket.ReceiveTimeout = 1000;
							commSocket.SendTimeout = 1000;
						}
						catch (Exception ex)
						{
							LogMessage("Unable to connect to client: " + ex.Message);
						}

						// Reset the drop comm timer once the Client has connected
						if (commSocket != null && commSocket.Connected)
						{
							LogMessage("Client successfully connected");

							lastSocketCommTime = DateTime.Now;
							_remoteDisconnected = false;
						}
					}
				}

				// See if we are connected
				_isConnected = true;

				// Always start with shutdown check
				if (ShouldStopWorker)
				{
					// If we are not connected - break out
					if (commSocket == null || !commSocket.Connected)
						break;

					// Register a shutdown message
					ExternalLinkMessage shutMessage = new ExternalLinkMessage();
					// The T9999 message is queued at the front on every pass while stopping and
					// connected. The thread ends only at the next shutdown check.
					shutMessage.Command = ExternalLinkCommand.T9999;
					_outboundMessageQueue.AddExternalLinkMessage(shutMessage, true);
				}

				// Declare a send buffer to use
				Byte[] sendBuffer = null;
				
				// Get the next outbound message
				ExternalLinkMessage sendMessage = _outboundMessageQueue.GetNextMessage(false);
				if (sendMessage != null)
				{
					// Convert the message to a byte data
					sendBuffer = sendMessage.GenerateExternalLinkMessageBuffer();

					LogMessage(string.Format("Sending outbound message [{0}-{1}]: {2}", sendMessage.MessageID, sendMessage.SendFailCount, sendMessage.GenerateExternalLinkMessage()));

					// Wrap command in err trap to see if there is a comm issue
					try
					{
						// Only commands that expect a response go to the sent queue. All others
						// are forgotten once the send succeeds.
						commSocket.Send(sendBuffer);

						// Check if further action should be taken
						if (ExternalLinkSupport.ExternalLinkCommandExpectsResponse(sendMessage.Command) == true)
						{
							_sentMessageQueue.AddExternalLinkMessage(sendMessage, false);
						}
					}
					catch(Exception ex)
					{
						LogMessage("Error sending socket data: " + sendMessage.GenerateExternalLinkMessage() + " (" + ex.Message + ")");

						// Requeue the message
						_outboundMessageQueue.AddExternalLinkMessage(sendMessage, true);
					}
				}

				// Check for shutdown
				if (ShouldStopWorker)
					break;

				// Reached after a timeout close too, so Available is read on a closed socket.
				if (commSocket.Available > 0)
				{
					// Declare a receive comm
					Byte[] receiveBuffer = new Byte[commSocket.Available];
					int receivedSize=0;

					// Attempt to read the data
					try
					{
						// The buffer is sized from Available, and a receive failure leaves
						// receivedSize at 0 and the bytes unprocessed.
						receivedSize = commSocket.Receive(receiveBuffer, receiveBuffer.Length, SocketFlags.None);
					}
					catch(Exception ex)
					{
						LogMessage("Error receiving socket data (" + ex.Message + ")");
					}

					// See if we have any incoming data to process
					if (receivedSize > 0)
					{
						ProcessBufferData(receiveBuffer, receivedSize);

						// Update last data transfer
						lastSocketCommTime = DateTime.Now;
					}

					// If remote has issued a shutdown message, we close this end
					if (_remoteDisconnected)
					{
						LogMessage("Client issued disconnect message, closing socket...");
						commSocket.Close(1000);
						// Goes back to the top so the outer loop sees the closed socket and waits
						// for a new client.
						continue;
					}
				}

				// Check for expired messages
				ArrayList expiredMessageList = _sentMessageQueue.GetExpiredMessageList(_responseWaitTimeout, true);
				// Each expiry counts as one failure. With a retry count of 2, a message is sent 3
				// times before it moves to the fail queue.
				foreach (ExternalLinkMessage failMessage in expiredMessageList)
				{
					// Increment the send fail count
					failMessage.SendFailCount++;

					// See if we should try sending it again
					if (failMessage.SendFailCount <= _messageSendRetryCount)
					{
						_outboundMessageQueue.AddExternalLinkMessage(failMessage, false);
					}

						// We have failed to get a response for this message
					else
					{
						LogMessage("Failed getting any response for message: " + failMessage.GenerateExternalLinkMessage());

						// Add to fail queue
						_failMessageQueue.AddExternalLinkMessage(failMessage, false);
					}
				}

				// Clear the list
				expiredMessageList.Clear();

				// Only received data resets this timer. Successful sends do not, so a client that
				// never replies is dropped after _communicationTimeout, 20 s by default.
				if (DateTime.Now - lastSocketCommTime > _communicationTimeout)
				{
					LogMessage("Communications timeout exceeded, closing current connection...");
					commSocket.Close(1000);
				}

				// Take a short breather
				System.Threading.Thread.Sleep(50);
			}

			// Cleanup comm socket
			if (commSocket != null && commSocket.Connected)
			{
				commSocket.Shutdown(SocketShutdown.Both);
				commSocket.Close(1000);
			}

			_isConnected = false;
		}

		/// <summary>
		///		Processes received data bytes.
		///	</summary>
		/// <param name="byteBuffer">
		///		Array of bytes received.
		///	</param>
		/// <param name="size">
		///		Size of data bytes.
		///	</param>
		protected void ProcessBufferData(Byte[] byteBuffer, Int32 size)
		{
			// Add the data to input buffer
			string workingBuffer = _inputBuffer + Encoding.ASCII.GetString(byteBuffer,0,size);
			// A partial frame left from the previous read is placed in front of the new bytes
			// before scanning.
			_inputBuffer = "";

			// Start processing each character in the buffer
			int index=0;
			while(index < workingBuffer.Length)
			{
				// Check for the 'STX' character
				if (workingBuffer[index] == 0x02)
				{
					// Clear out the input buffer and the bytes before the 'STX'
					_inputBuffer = "";
					workingBuffer = workingBuffer.Remove(0,index);
					index = 1;
				}

					// Check for the 'ETX' character
				else if (workingBuffer[index] == 0x03)
				{
					// Define the input buffer for parsing; an 'ETX' with no 'STX' before it ends nothing
					_inputBuffer = workingBuffer[0] == 0x02 ? workingBuffer.Substring(1,index-1) : "";

					// Parse the input buffer
					ParseInputBufferData();

					// Check if stuff left in incoming inputBuffer
					if (index < workingBuffer.Length-1)
						DeveloperTrace.TraceNotification("Multiple input messages detected", workingBuffer);

					// Clear the inputBuffer up to the ETX
					workingBuffer = workingBuffer.Remove(0,index+1);
					index = 0;
				}

					// Store the input data
				else
				{
					index++;
				}
			}

			// Store the overflow remains of the buffer
			if (workingBuffer.Length > 0)
			{
				DeveloperTrace.TraceNotification("Last message character is not 0x03!", workingBuffer);
				// An unterminated tail is kept and joined to the next read.
				_inputBuffer = workingBuffer;
			}
		}

		/// <summary>
		///		Parses the contents of the packet buffer for processing.
		///	</summary>
		protected void ParseInputBufferData()
		{
			// Make sure there is some data to read
			if (_inputBuffer.Length == 0)
				return;

			// Store locally and clear global
			string workingBuffer = _inputBuffer;
			_inputBuffer = "";

			// Create a new message in local variable
			ExternalLinkMessage workMessage = new ExternalLinkMessage();

			// Parse the message
			try
			{
				// The second argument is true here for inbound text, unlike AddOutboundMessage,
				// which passes false.
				workMessage.ParseMessageText(workingBuffer, true);
			}
			catch
			{
				LogMessage("Invalid inbound message: " + workMessage.GenerateExternalLinkMessage());
				return;
			}

			// Check if this is a system communication type
			if (ExternalLinkSupport.ExternalLinkCommandIsSystemCommand(workMessage.Command) == true)
			{
				LogMessage("Inbound system message: " + workMessage.GenerateExternalLinkMessage());

				// See what type of system message this is
				if (workMessage.Command == ExternalLinkCommand.T9999)
				{
					// Only sets the flag. DoWork closes the socket after this buffer has been
					// processed.
					_remoteDisconnected = true;
				}

				return;
			}

			// Check if response
			if (workMessage.CommandType == ExternalLinkCommandType.Response)
			{
				// Remove the message and it's paired transmit message
				bool pairedRemoval = _sentMessageQueue.RemovePairedTransmitMessage(workMessage);
				if (pairedRemoval == true)
				{
					LogMessage("Removed transmit message for response: " + workMessage.GenerateExternalLinkMessage());
				}
				else
				{
					LogMessage("Unable to find transmit message for response: " + workMessage.GenerateExternalLinkMessage());
				}
			}

			// Otherwise - make a note of the inbound and add to inbound queue
			else
			{
				LogMessage("Adding inbound message to queue: " + workMessage.GenerateExternalLinkMessage());

				// Add to inbound queue
				_inboundMessageQueue.AddExternalLinkMessage(workMessage, false);
			}
		}

		/// <summary>
		///		Logs a message to log file.
		///	</summary>
		/// <param name="message">
		///		Message to log.
		///	</param>
		protected void LogMessage(string message)
		{
			// Empty text is skipped so blank lines never reach the log file.
			if ((message == null) || (message == string.Empty))
				return;

			// Log the message
			_textFileLog.LogText(message);
		}
	}
}
