using System.ComponentModel;

using Talrilia.CALLAREL_Operations.Diagnostics;

namespace Talrilia.EllaRix.ExternalLink
{
	/// <summary>
	///		Displays external link diagnostic information.
	///	</summary>
	public class ExternalLinkDiagnostics : ObjectDiagnostics
	{
		#region Protected Members

		/// <summary>
		/// These counts are copied once per GetDiagnostics call and do not change as the queues
		/// change.
		/// </summary>
		protected int _outboundMessageQueueCount;

		protected int _inboundMessageQueueCount;

		protected int _sentMessageQueueCount;

		protected int _failMessageQueueCount;

		#endregion

		/// <summary>
		///		Initializes an instance of the <see cref="ExternalLinkDiagnostics"/> class.
		///	</summary>
		public ExternalLinkDiagnostics()
		{
		}

		/// <summary>
		///		Gets or sets the current count of outbound messages.
		///	</summary>
		[Category("Message Queues")]
		[ReadOnly(true)]
		[Description("Number of messages in outbound message queue")]
		public int OutboundMessageQueueCount
		{
			get { return _outboundMessageQueueCount; }
			// Only the assembly sets these counts, and ReadOnly keeps the property grid from
			// editing them.
			internal set { _outboundMessageQueueCount = value; }
		}

		/// <summary>
		///		Gets or sets the current count of inbound messages.
		///	</summary>
		[Category("Message Queues")]
		[ReadOnly(true)]
		[Description("Number of messages in inbound message queue")]
		public int InboundMessageQueueCount
		{
			get { return _inboundMessageQueueCount; }
			internal set { _inboundMessageQueueCount = value; }
		}

		/// <summary>
		///		Gets or sets the current count of sent messages.
		///	</summary>
		[Category("Message Queues")]
		[ReadOnly(true)]
		[Description("Number of messages in sent message queue")]
		public int SentMessageQueueCount
		{
			get { return _sentMessageQueueCount; }
			internal set { _sentMessageQueueCount = value; }
		}

		/// <summary>
		///		Gets or sets the current count of failed messages.
		///	</summary>
		[Category("Message Queues")]
		[ReadOnly(true)]
		[Description("Number of messages in failed message queue")]
		public int FailMessageQueueCount
		{
			get { return _failMessageQueueCount; }
			internal set { _failMessageQueueCount = value; }
		}
	}
}
