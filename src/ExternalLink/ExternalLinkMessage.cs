using System;
using System.Collections;
using System.Text;

using Talrilia.CALLAREL_Operations.Exceptions;

namespace Talrilia.EllaRix.ExternalLink
{
	/// <summary>
	///		A message exchanged over the External Link.
	///	</summary>
	/// <remarks>
	///		The message text is its fields separated by '|': the command text (such as T2100, followed
	///		by '!' on an error response), the sequence number, each parameter, and last the checksum
	///		(<see cref="ExternalLinkSupport.CalculateChecksum"/>) of all the text before that last '|'.
	///		In a parameter, '|', '\' and every character outside printable ASCII are written as '\'
	///		and the four hex digits of the character. Example: "T2000|3|7|SELECT NAME FROM STATIONS|26".
	///		On the wire the text stands between STX and ETX, in ASCII.
	///	</remarks>
	public class ExternalLinkMessage
	{
		#region Variables

		private const char Separator = '|';
		private const char EscapeCharacter = '\\';
		private const string ErrorMark = "!";

		private ExternalLinkCommand _command = ExternalLinkCommand.T0000;
		private int _sequenceNumber;
		private int _sendFailCount;
		private bool _isErrorResponse;
		private ExternalLinkMessage _responseMessage;
		private ArrayList _parameters = new ArrayList();

		#endregion
		#region Properties

		/// <summary>
		/// Command of the message
		/// </summary>
		public ExternalLinkCommand Command
		{
			get { return _command; }
			set { _command = value; }
		}

		/// <summary>
		/// Transmit or response, from the command
		/// </summary>
		public ExternalLinkCommandType CommandType
		{
			get { return ExternalLinkSupport.GetExternalLinkCommandType(_command); }
		}

		/// <summary>
		/// Sequence number, set by the outbound queue and repeated by the response
		/// </summary>
		public int SequenceNumber
		{
			get { return _sequenceNumber; }
			set { _sequenceNumber = value; }
		}

		/// <summary>
		/// Command text and sequence number
		/// </summary>
		public string MessageID
		{
			get { return ExternalLinkSupport.GetExternalLinkCommandText(_command) + ":" + _sequenceNumber; }
		}

		/// <summary>
		/// Number of times the message went without a response
		/// </summary>
		public int SendFailCount
		{
			get { return _sendFailCount; }
			set { _sendFailCount = value; }
		}

		/// <summary>
		/// Response paired with this transmit message, null until it arrives
		/// </summary>
		public ExternalLinkMessage ResponseMessage
		{
			get { return _responseMessage; }
			set { _responseMessage = value; }
		}

		/// <summary>
		/// Whether this response reports that the command failed
		/// </summary>
		public bool IsErrorResponse
		{
			get { return _isErrorResponse; }
			set { _isErrorResponse = value; }
		}

		#endregion
		#region Public methods

		/// <summary>
		/// Adds a parameter after those already added
		/// </summary>
		public void AddMessageParameter(string parameter)
		{
			_parameters.Add(parameter);
		}

		/// <summary>
		/// Gets the parameters in the order they were added
		/// </summary>
		public string[] GetMessageParameters()
		{
			return (string[])_parameters.ToArray(typeof(string));
		}

		/// <summary>
		/// Generates the message text
		/// </summary>
		public string GenerateExternalLinkMessage()
		{
			string text = ExternalLinkSupport.GetExternalLinkCommandText(_command) + (_isErrorResponse ? ErrorMark : "") + Separator + _sequenceNumber;
			foreach (string parameter in _parameters)
			{
				text += Separator + Escape(parameter);
			}

			return text + Separator + ExternalLinkSupport.CalculateChecksum(text);
		}

		/// <summary>
		/// Generates the message as sent: STX, the message text and ETX, in ASCII
		/// </summary>
		public byte[] GenerateExternalLinkMessageBuffer()
		{
			return Encoding.ASCII.GetBytes("\x02" + GenerateExternalLinkMessage() + "\x03");
		}

		/// <summary>
		/// Reads the message from its text
		/// </summary>
		/// <param name="messageText">Message text</param>
		/// <param name="isInbound"><em>True</em> for text received from the client, whose checksum is checked</param>
		/// <exception cref="SolnovanException">Invalid External Link message text</exception>
		/// <exception cref="SolnovanException">External Link message checksum error</exception>
		public void ParseMessageText(string messageText, bool isInbound)
		{
			string[] fields;
			ExternalLinkCommand command;
			int sequenceNumber;
			ArrayList parameters = new ArrayList();
			try
			{
				fields = messageText.Split(Separator);
				if (fields.Length < 3)
					throw new FormatException("Too few message fields");
				command = ExternalLinkSupport.GetExternalLinkCommand(fields[0].Replace(ErrorMark, ""));
				sequenceNumber = Convert.ToInt32(fields[1]);
				for (int index = 2; index < fields.Length - 1; index++)
				{
					parameters.Add(Unescape(fields[index]));
				}
			}
			catch (Exception e)
			{
				throw new SolnovanException("Invalid External Link message text", messageText, e);
			}

			if (isInbound && ExternalLinkSupport.CalculateChecksum(messageText.Substring(0, messageText.LastIndexOf(Separator))) != fields[fields.Length - 1])
				throw new SolnovanException("External Link message checksum error", messageText, Environment.StackTrace);

			_command = command;
			_isErrorResponse = fields[0].EndsWith(ErrorMark);
			_sequenceNumber = sequenceNumber;
			_parameters = parameters;
		}

		/// <summary>
		/// Whether the response answers this transmit message: the same sequence number and the
		/// same command group, the hundreds of the command ID
		/// </summary>
		public bool IsMessagePair(ExternalLinkMessage responseMessage)
		{
			return CommandType == ExternalLinkCommandType.Transmit
				&& responseMessage.CommandType == ExternalLinkCommandType.Response
				&& responseMessage.SequenceNumber == _sequenceNumber
				&& ExternalLinkSupport.GetExternalLinkCommandID(responseMessage.Command) / 100 == ExternalLinkSupport.GetExternalLinkCommandID(_command) / 100;
		}

		#endregion
		#region Private methods

		private static string Escape(string parameter)
		{
			StringBuilder text = new StringBuilder();
			foreach (char c in parameter)
			{
				if (c < ' ' || c > '~' || c == Separator || c == EscapeCharacter)
					text.Append(EscapeCharacter).Append(((int)c).ToString("X4"));
				else
					text.Append(c);
			}

			return text.ToString();
		}

		private static string Unescape(string text)
		{
			StringBuilder parameter = new StringBuilder();
			for (int index = 0; index < text.Length; index++)
			{
				if (text[index] != EscapeCharacter)
				{
					parameter.Append(text[index]);
					continue;
				}
				parameter.Append((char)Convert.ToInt32(text.Substring(index + 1, 4), 16));
				index += 4;
			}

			return parameter.ToString();
		}

		#endregion
	}
}
