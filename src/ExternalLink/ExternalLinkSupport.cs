using System;
using Talrilia.CALLAREL_Operations;
using Talrilia.CALLAREL_Operations.Exceptions;

namespace Talrilia.EllaRix.ExternalLink 
{	
	/// <summary>
	/// Provides a path to code which may be shared between server and client external interface
	/// </summary>
	public class ExternalLinkSupport 
	{		
		#region Public methods

		/// <summary>
		/// Gets and returns external command type for supplied external command
		/// Uses command range to determine type
		/// </summary>
		/// <param name="command">ExternalLinkCommand command to get type for</param>
		/// <returns>
		/// ExternalLinkCommandType for supplied command
		/// </returns>
		/// <exception cref="SolnovanException">External Link command value not supported</exception>
		public static ExternalLinkCommandType GetExternalLinkCommandType(ExternalLinkCommand command)
		{
			// Command values encode both type and ID. 10000 to 19999 are transmit commands and
			// 20000 to 29999 are responses. Example: T2100 is 12100, giving ID 2100.
			int intCommand = Convert.ToInt32(command);

			//inbound from CALLAREL_Client
			if(intCommand >= 10000 && intCommand <= 19999)
			{
				return ExternalLinkCommandType.Transmit;
			}
			//outbound from CALLAREL_Client
			else if(intCommand >= 20000 && intCommand <= 29999)
			{
				return ExternalLinkCommandType.Response;
			}
			//undefined
			else
			{
				throw new SolnovanException("External Link command value not supported", Convert.ToString(intCommand), Environment.StackTrace);
			}
		}

		/// <summary>
		/// Retrieve numeric ID component of supplied command
		/// </summary>
		/// <param name="command">ExternalLinkCommand command to get command ID for</param>
		/// <returns>
		/// ID of supplied command
		/// </returns>
		/// <exception cref="SolnovanException">External Link command type not supported</exception>
		public static int GetExternalLinkCommandID(ExternalLinkCommand command)
		{
			ExternalLinkCommandType commandType = GetExternalLinkCommandType(command);
			int intCommand = Convert.ToInt32(command);
			
			if(commandType == ExternalLinkCommandType.Transmit)
			{
				return (intCommand - 10000);
			}
			else if(commandType == ExternalLinkCommandType.Response)
			{
				return (intCommand - 20000);
			}
			else
			{
				throw new SolnovanException("External Link command type not supported", Convert.ToString(commandType), Environment.StackTrace);
			}	
		}

		/// <summary>
		/// Calculate checksum for supplied message string
		/// </summary>
		/// <param name="message">Message to calculate checksum for</param>
		/// <returns>
		/// Message checksum for supplied data
		/// </returns>
		/// <exception cref="SolnovanInvalidParameterException">message</exception>
		public static string CalculateChecksum(string message)
		{
			if(String.IsNullOrEmpty(message))
			{
				throw new SolnovanInvalidParameterException("message", message, Environment.StackTrace);
			}

			Int64 checkSum = 0;
			int length = message.Length;
			byte nextByte = 0;

			//calculate character sum
			for(int i = 0; i < length; i++)
			{
				// Convert.ToByte throws OverflowException for any character above 255, so messages
				// must stay within single-byte characters.
				nextByte = Convert.ToByte(message[i]);
				checkSum += nextByte;
			}
			
			//extract last 2 digits
			string checkSumString = checkSum.ToString();

			// Only the last two decimal digits of the sum are kept, padded to two. Example: a sum
			// of 7 gives "07", and a sum of 1234 gives "34".
			if(checkSumString.Length < 2)
			{
				checkSumString = checkSumString.Insert(0, "0");
			}

			return checkSumString.Substring(checkSumString.Length - 2, 2);
		}

		/// <summary>
		/// Gets the external link message command string representation
		/// from the external link message command
		/// </summary>
		/// <param name="command">External link command to transform</param>
		/// <returns>
		/// ExternalLInk command string
		/// </returns>
		/// <remarks>
		/// Function DOES NOT validate its supplied commands
		/// </remarks>
		/// <exception cref="SolnovanException">External Link command type not supported</exception>
		public static string GetExternalLinkCommandText(ExternalLinkCommand command)
		{
			ExternalLinkCommandType commandType = GetExternalLinkCommandType(command);
			string commandText = "";
			int intCommand = Convert.ToInt32(command);

			if(commandType == ExternalLinkCommandType.Transmit)
			{
				int decCommand = intCommand - 10000;
				// IDs are padded to four digits, so 10050 becomes "T0050" and 10005 becomes "T0005".
				commandText = String.Format("T{0:0000}", decCommand);
			}
			else if(commandType == ExternalLinkCommandType.Response)
			{
				int decCommand = intCommand - 20000;
				commandText = String.Format("R{0:0000}", decCommand);
			}
			else
			{
				//undefined
			throw new SolnovanException("External Link command type not supported", Convert.ToString(commandType), Environment.StackTrace);
			}						

			return commandText;
		}

		/// <summary>
		/// Gets the external link message command (enum) from the external link message command string
		/// </summary>
		/// <param name="commandText">External link command text to transform</param>
		/// <remarks>
		/// Function validates supplied commands
		/// </remarks>
		/// <exception cref="SolnovanException">External Link unknown command prefix</exception>
		/// <exception cref="SolnovanException">Invalid External Link command ID</exception>
		/// <exception cref="SolnovanException">External Link command not supported</exception>
		/// <exception cref="SolnovanException">External Link command type not supported</exception>
		/// <exception cref="SolnovanInvalidParameterException">commandText</exception>
		/// <returns>
		/// ExternalLinkCommand command enum
		/// </returns>
		public static ExternalLinkCommand GetExternalLinkCommand(string commandText)
		{
			if(String.IsNullOrEmpty(commandText))
			{
				throw new SolnovanInvalidParameterException("commandText", commandText, Environment.StackTrace);
			}

			char commandPrefix = commandText[0];

			//first character indicates command type
			if(commandPrefix != 'T' && commandPrefix != 'R')
			{
				throw new SolnovanException("External Link unknown command prefix", Convert.ToString(commandPrefix), Environment.StackTrace);
			}

			//remove command prefix and check contents
			string commandID = commandText.Substring(1, commandText.Length - 1);

			foreach(char c in commandID)
			{
				if(!Char.IsNumber(c))
				{
					throw new SolnovanException("Invalid External Link command ID", Convert.ToString(commandPrefix), Environment.StackTrace);
				}
			}

			int internalCommand = Convert.ToInt32(commandID);
			internalCommand += (commandPrefix == 'T' ? 10000 : 20000);

			// Casting an int to an enum never throws, so an undefined value is refused here.
			if(!Enum.IsDefined(typeof(ExternalLinkCommand), internalCommand))
			{
				throw new SolnovanException("External Link command not supported", Convert.ToString(commandPrefix), Environment.StackTrace);
			}

			return (ExternalLinkCommand)internalCommand;
		}

		/// <summary>
		/// Gets whether supplied external link command expects a response
		/// </summary>
		/// <param name="command">External command to check</param>
		/// <returns>
		/// <em>True</em> if supplied command expects a response, otherwise <em>False</em>
		/// </returns>
		public static bool ExternalLinkCommandExpectsResponse(ExternalLinkCommand command)
		{
			switch(command)
			{
				//no response messages
				case ExternalLinkCommand.T9990:
				// T9990 and T9999 are the system commands. They are the only ones that expect no
				// response, so callers waiting on them would never be paired.
				case ExternalLinkCommand.T9999:
					return false;
					
				//all other messages - expect response
				default:
					return true;
			}
		}

		/// <summary>
		/// Gets whether supplied external link command is a system commmand - used for ELink protocol management
		/// </summary>
		/// <param name="command">External link command to check</param>
		/// <returns>
		/// <em>True</em> if supplied command is a system command, otherwise <em>False</em>
		/// </returns>
		public static bool ExternalLinkCommandIsSystemCommand(ExternalLinkCommand command)
		{
			switch(command)
			{
				//system messages
				case ExternalLinkCommand.T9990:
				case ExternalLinkCommand.T9999:
					return true;
					
				//all other messages - not system messages
				default:
					return false;
			}
		}
		#endregion
	}
}
