using System;

namespace Talrilia.EllaRix.ExternalLink
{
	/// <summary>
	/// Contains details of message queued to send. Used by ExternalLinkQueue
	/// </summary>
	internal class ExternalLinkMessageQueueItem
	{
		#region Variables
		/// <summary>
		/// External Link message in queue item
		/// </summary>
		protected readonly ExternalLinkMessage _message;
		
		/// <summary>
		/// Time that downlink message is received at local machine - used to remove expired actions
		/// </summary>
		protected readonly DateTime _timeStamp;
		#endregion
		#region Construction
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">Message to queue</param>
		internal ExternalLinkMessageQueueItem(ExternalLinkMessage message)
		{
			_message	 = message; 
			// Set at construction, which is when the message is queued. Expiry checks compare
			// against this time.
			_timeStamp = DateTime.Now;
		}
		#endregion
		#region Properties
		/// <summary>
		/// Attribute accessor for External link message
		/// </summary>
		internal ExternalLinkMessage Message
		{
			get
			{
				return _message; 
			}
		}

		/// <summary>
		/// Attribute accessor for queued time stamp
		/// </summary>
		internal DateTime TimeStamp
		{
			get
			{
				return _timeStamp; 
			}
		}

		#endregion
	}
}
