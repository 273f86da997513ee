using System;
using System.ComponentModel;

using Talrilia.CALLAREL_Operations.Serialize;

namespace Talrilia.EllaRix.ExternalLink
{
	/// <summary>
	///		Properties of the <see cref="ExternalLinkWorker"/>.
	///	</summary>
	public class ExternalLinkProperties : ObjectProperties
	{
		/// <summary>
		///		IP address that the External Link listens on.
		///	</summary>
		[Category("Connection")]
		[DisplayName("Listen IP")]
		[Description("IP address that the External Link listens on.")]
		public string ListenIP
		{
			get { return _listenIP; }
			set { _listenIP = value; }
		}

		/// <summary>
		///		Port that the External Link listens on.
		///	</summary>
		[Category("Connection")]
		[DisplayName("Listen Port")]
		[Description("Port that the External Link listens on.")]
		public int ListenPort
		{
			get { return _listenPort; }
			set { _listenPort = value; }
		}

		/// <summary>
		///		Time without received data after which the connection is closed.
		///	</summary>
		[Category("Timing")]
		[DisplayName("Communication Timeout")]
		[Description("Time without received data after which the connection is closed.")]
		public TimeSpan CommunicationTimeout
		{
			get { return _communicationTimeout; }
			set { _communicationTimeout = value; }
		}

		/// <summary>
		///		Time to wait for the client's response to a message.
		///	</summary>
		[Category("Timing")]
		[DisplayName("Response Wait Timeout")]
		[Description("Time to wait for the client's response to a message.")]
		public TimeSpan ResponseWaitTimeout
		{
			get { return _responseWaitTimeout; }
			set { _responseWaitTimeout = value; }
		}

		/// <summary>
		///		Number of times a message send is retried before giving up.
		///	</summary>
		[Category("Timing")]
		[DisplayName("Message Send Retry Count")]
		[Description("Number of times a message send is retried before giving up.")]
		public int MessageSendRetryCount
		{
			get { return _messageSendRetryCount; }
			set { _messageSendRetryCount = value; }
		}

		/// <summary>
		///		Path of the log file, empty for no log.
		///	</summary>
		[Category("Logging")]
		[DisplayName("Log File Path")]
		[Description("Path of the log file, empty for no log.")]
		public string LogFilePath
		{
			get { return _logFilePath; }
			set { _logFilePath = value; }
		}

		#region Protected Members

		protected string _listenIP = "127.0.0.1";

		protected int _listenPort = 7010;

		protected TimeSpan _communicationTimeout = new TimeSpan(0,0,20);

		protected TimeSpan _responseWaitTimeout = new TimeSpan(0,0,10);

		protected int _messageSendRetryCount;

		protected string _logFilePath = "";

		#endregion
	}
}
