using System;
using System.Collections;
using Talrilia.CALLAREL_Operations.Exceptions;
using Talrilia.CALLAREL_Operations.Diagnostics;

namespace Talrilia.EllaRix.ExternalLink
{
	/// <summary>
	/// Implement a message queue to add and remove messages (FIFO)
	/// </summary>
	/// <remarks>
	/// The queue object does not handle queue management (e.g. expiring messages)
	/// </remarks>
	internal class ExternalLinkMessageQueue
	{
		#region Variables
		private readonly bool _isOutbound;
		private object _mutex = new object();
		
		/// <summary>
		/// Array list of ExternalLinkMessage objects in queue
		/// </summary>
		protected ArrayList _messageList = new ArrayList();
		/// <summary>
		/// Next sequence number to use for External Link message sequencing
		/// </summary>
		protected int _nextSequenceNumber = 1;
		/// <summary>
		/// Maximum number of messages allowed in message queue
		/// Zero value ignored
		/// </summary>
		protected int _maxMessages = 0;
		#endregion
		#region Construction
		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="isOutbound"><em>True</em> to queue outbound transmit messages, otherwise <em>False</em> to queue inbound messages</param>
		internal ExternalLinkMessageQueue(bool isOutbound)
		{
			_isOutbound = isOutbound;
		}
		#endregion
		#region Internal methods
		/// <summary>
		/// Adds a message to end of the queued messages
		/// </summary>
		/// <param name="message">Message object to add</param>
		/// <exception cref="SolnovanInvalidParameterException">message</exception>
		internal void AddExternalLinkMessage(ExternalLinkMessage message, bool forceNext)
		{
			if(message == null)
			{
				throw new SolnovanInvalidParameterException("message", null, Environment.StackTrace);
			}

			lock(_mutex)
			{
				//check whether this is an output message queue
				//output messages need a sequence number - set it
				if(_isOutbound)
				{
					message.SequenceNumber = _nextSequenceNumber;
					_nextSequenceNumber++;
					
					// Sequence numbers cycle through 1 to 9 and then wrap, so only up to nine
					// outbound messages can carry distinct numbers at once. Example: after 9 the
					// next is 1.
					if(_nextSequenceNumber > 9)
					{
						_nextSequenceNumber = 1;
					}
				}

				//trim the queue if necessary
				if(_maxMessages > 0 && _messageList.Count > 0)
				{
					try
					{
						if(DeveloperTrace.EnableTraceNotifications)
						{
							DeveloperTrace.TraceNotification("Dumping message from External Link Queue", ((ExternalLinkMessageQueueItem)_messageList[0]).Message.MessageID);
						}
					
						if(_messageList.Count >= _maxMessages)
						{
							_messageList.RemoveAt(0);
						}
					}
					catch
					{
					}
				}
				
				// forceNext puts the message at the head. It still takes the next sequence number,
				// so its number can be later than those of messages already queued.
				if(forceNext)
				{
					_messageList.Insert(0, new ExternalLinkMessageQueueItem(message));
				}
				else
				{
					_messageList.Add(new ExternalLinkMessageQueueItem(message));
				}
			}
		}

		/// <summary>
		/// Adds collection of message to end of the queued messages
		/// </summary>
		/// <param name="messageList">Collection of ExternalLinkMessage objects to add</param>
		/// <exception cref="SolnovanInvalidParameterException">messageList</exception>
		internal void AddExternalLinkMessageList(ArrayList messageList)
		{
			if(messageList == null)
			{
				throw new SolnovanInvalidParameterException("messageList", null, Environment.StackTrace);
			}

			foreach(ExternalLinkMessage message in messageList)
			{
				//add individual external link message
				AddExternalLinkMessage(message, false);
			}
		}

		/// <summary>
		/// Gets the message at the head of the message queue. <em>Null</em> if no messages queued
		/// </summary>
		/// <param name="peekOnly">If <em>True</em>, only gets next message, does not remove it from the message queue</param>
		/// <returns>
		/// ExternalLinkMessage object from top of the message queue. 
		/// <em>Null</em> if no messages queued
		/// </returns>
		internal ExternalLinkMessage GetNextMessage(bool peekOnly)
		{
			ExternalLinkMessage nextMessage = null;

			lock(_mutex)
			{
				//any objects - yes / no
				if(_messageList.Count == 0)
				{
					return null;
				}

				//get the message
				nextMessage = ((ExternalLinkMessageQueueItem)_messageList[0]).Message;

				if(!peekOnly)
				{
					//remove message
					_messageList.RemoveAt(0);
				}
			}

			return nextMessage;
		}
		
		/// <summary>
		/// Gets list of messages with age greater than specified maximum age
		/// Expired messages optionally removed from queue
		/// </summary>
		/// <param name="maximumAge">Maximum age of message to retrieve - remove messages as against specified parameter</param>
		/// <param name="removeMessages"><em>True</em> to remove expired messages from queue</param>
		/// <returns>
		/// ArrayList of aged messages (ExternalLinkMessage objects)
		/// </returns>
		internal ArrayList GetExpiredMessageList(TimeSpan maximumAge, bool removeMessages)
		{
			//created see if there are any messages to remove
			ArrayList expiredList = new ArrayList();
		
			//check queued messages for expired age
			lock(_mutex)
			{
				DateTime currentTime = DateTime.Now;
			
				for(int i = 0; i < _messageList.Count; i++)
				{
					ExternalLinkMessageQueueItem queueItem = (ExternalLinkMessageQueueItem)_messageList[i];

					// Age is measured from when the item was queued, not from when it was sent.
					if((currentTime - queueItem.TimeStamp) >= maximumAge)
					{
						expiredList.Add(queueItem.Message);

						if(removeMessages)
						{
							_messageList.Remove(queueItem);
							// After a removal the index steps back, so the element that shifted
							// into slot i is not skipped.
							i--;
							continue;
						}
					}
				}
			}

			return expiredList;
		}

		/// <summary>
		/// Get a copy of all queued messages. Messages are not removed from the queue
		/// </summary>
		/// <returns>
		/// ArrayList of message (ExternalLinkMessage objects)
		/// </returns>
		internal ArrayList GetMessageList()
		{
			ArrayList list = new ArrayList();

			lock(_mutex)
			{
				foreach(ExternalLinkMessageQueueItem queueItem in _messageList)
				{
					list.Add(queueItem.Message);
				}
			}

			return list;
		}

		/// <summary>
		/// Receives a response External Link message, checks whether a matching transmit message is present
		/// in queue and if so, removes the existing message
		/// </summary>
		/// <param name="responseMessage">External Link response message object</param>
		/// <returns>
		/// <em>True</em> if response matching message was present in queue and removed
		/// </returns>
		internal bool RemovePairedTransmitMessage(ExternalLinkMessage responseMessage)
		{
			if(responseMessage == null)
			{
				throw new SolnovanInvalidParameterException("responseMessage", null, Environment.StackTrace);
			}

			//check whether this is a response message
			if(responseMessage.CommandType != ExternalLinkCommandType.Response)
			{
				throw new SolnovanException("Response message command type expected", responseMessage.GenerateExternalLinkMessage(), Environment.StackTrace);
			}

			//page through message list and check if this is the counter to a transmit message
			lock(_mutex)
			{
				// Only the first matching transmit message gets the response. The loop returns
				// straight after Remove, so the enumerator is never advanced after the list
				// changes.
				foreach(ExternalLinkMessageQueueItem message in _messageList)
				{
					if(message.Message.IsMessagePair(responseMessage))
					{
						//found partner - store response message in transmit message object
						message.Message.ResponseMessage = responseMessage;

						//remove transmit message from queue list
						_messageList.Remove(message);
						return true;
					}
				}
			}

			return false;
		}
		#endregion
		#region Properties
		/// <summary>
		/// Attribute accessor for MaxMessages
		/// Obtains and gets maximum number of messages allowed in queue
		/// </summary>
		public int MaxMessages
		{
			get
			{
				return _maxMessages;
			}

			set
			{
				_maxMessages = value;
			}
		}

		/// <summary>
		/// Attribute accessor for MessageCount
		/// Obtains and gets number of messages in queue
		/// </summary>
		public int Count
		{
			get
			{
				return _messageList.Count;
			}
		}

		#endregion
	}
}
