using System;
using System.Threading;
using System.Data;

using Talrilia.CALLAREL_Operations.Exceptions;
using Talrilia.CALLAREL_Operations.Diagnostics;
using Talrilia.CALLAREL_Operations.Serialize;

using Talrilia.EllaRix.ExternalLink;
using Talrilia.EllaRix.Database;

namespace Talrilia.EllaRix.SoftwinAPI
{
	/// <summary>
	/// Class implementing Softwin API using External Link interface
	/// </summary>
	public class SolnovanExternalLink : SoftwinAPI
	{
		#region Variables
		/// <summary>
		/// Defaults to asynchronous. In that mode write calls return as soon as the message is
		/// queued, but select, count and maximum still wait for a response.
		/// </summary>
		protected ExternalLinkCommsMode _communicationMode = ExternalLinkCommsMode.Asynchronous;
		private ExternalLinkWorker _externalLink = new ExternalLinkWorker();
		#endregion
		#region Construction
		public SolnovanExternalLink()
			: base()
		{
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Gets the property set for this instance
		/// </summary>
		/// <returns>
		/// Typed property set for this instance
		/// </returns>
		public override ObjectProperties GetProperties()
		{
			//create and populate properties
			SolnovanExternalLinkProperties properties = new SolnovanExternalLinkProperties();
			// Returns the live mode plus the worker's current property set, so SetProperties can
			// apply the result straight back.
			properties.CommunicationMode = _communicationMode;
			properties.ExternalLinkProperties = (ExternalLinkProperties)_externalLink.GetProperties();

			return properties;
		}

		/// <summary>
		/// Sets property set for this instance
		/// </summary>
		/// <param name="properties">Typed property set for this instance</param>
		/// <exception cref="SolnovanInvalidParameterException">properties</exception>
		/// <exception cref="SolnovanException">APIAlreadyRunning</exception>
		public override void SetProperties(ObjectProperties properties)
		{
			if(properties == null)
			{
				throw new SolnovanInvalidParameterException("properties", properties, Environment.StackTrace);
			}

			//check if API already running
			if(IsAPIRunning())
			{
				throw new SolnovanException("Can not update properties while API is running", Environment.StackTrace);
			}

			// This is a direct cast, so any other ObjectProperties subtype throws
			// InvalidCastException rather than a SolnovanException.
			SolnovanExternalLinkProperties externalLinkProperties = (SolnovanExternalLinkProperties)properties;

			_communicationMode = externalLinkProperties.CommunicationMode;

			_externalLink.SetProperties(externalLinkProperties.ExternalLinkProperties);
		}

		/// <summary>
		/// Gets the current log file path of the External Link worker object
		/// </summary>
		/// <returns>
		/// Current log file path of the External Link worker object
		/// </returns>
		public string GetLogFilePath()
		{
			return ((ExternalLinkProperties)_externalLink.GetProperties()).LogFilePath;
		}

		/// <summary>
		/// Gets diagnostics for External Link worker
		/// </summary>
		/// <returns>
		/// External Link diagnostics object
		/// </returns>
		public override ObjectDiagnostics GetDiagnostics()
		{
			return _externalLink.GetDiagnostics();
		}

		/// <summary>
		/// Starts the API
		/// </summary>
		/// <exception cref="SolnovanException">Unable to start External Link class worker thread</exception>
		public override void StartAPI()
		{
			// Any start failure is replaced by a SolnovanException, and the cause is not attached.
			try 
			{
				//start external link with 1 second resolution
				_externalLink.StartWorker(1000);
			}
			catch
			{
				throw new SolnovanException("Error starting External Link Process", Environment.StackTrace);
			}
		}

		/// <summary>
		/// Stops the API
		/// </summary>
		public override void StopAPI()
		{
			//stop external link with 1 second resolution
			_externalLink.StopWorker(1000);
		}

		/// <summary>
		/// Returns whether the API is running
		/// </summary>
		/// <returns>
		/// <em>True</em> if API is running, otherwise <em>False</em>
		/// </returns>
		public override bool IsAPIRunning()
		{
			if(!_externalLink.IsThreadRunning)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Returns whether the API is connected
		/// </summary>
		/// <returns>
		/// <em>True</em> if API is running and connected, otherwise <em>False</em>
		/// </returns>
		public override bool IsAPIConnected()
		{
			if(!_externalLink.IsConnected)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Executes an T2100 Database_Command message command in the CALLAREL_Client
		/// </summary>
		/// <param name="sqlCommand">Argument 0 for command message. SQL command</param>
		/// <param name="tableID">Argument 1 for command message. ID of table being updated/inserted (required to load CALLAREL_Client RAM table on response)</param>
		/// <param name="reloadRAM"><em>True</em> reload RAM table, otherwise <em>False</em></param>
		public override void Database_Command(string sqlCommand, string tableID, bool reloadRAM)
		{
			if(String.IsNullOrEmpty(sqlCommand))
			{
				throw new SolnovanInvalidParameterException("sqlCommand", sqlCommand, Environment.StackTrace);
			}

			if(String.IsNullOrEmpty(tableID))
			{
				throw new SolnovanInvalidParameterException("tableID", tableID, Environment.StackTrace);
			}

			// The thread check comes before the connection check, so a stopped link reports "not
			// started" rather than "not connected".
			if(!_externalLink.IsThreadRunning)
			{
				throw new SolnovanException("External link process not started", Environment.StackTrace);
			}

			if(!_externalLink.IsConnected)
			{
				throw new SolnovanException("External link not connected", Environment.StackTrace);
			}

			//this is an asynchronous call
			ExternalLinkMessage message = new ExternalLinkMessage();
			// T2100 parameters go in a fixed order: reload flag, then table ID, then SQL text. The
			// same order is used by Database_Insert and Database_Update.
			message.Command = ExternalLinkCommand.T2100;
			message.AddMessageParameter(reloadRAM ? "1" : "0");
			message.AddMessageParameter(tableID);
			message.AddMessageParameter(sqlCommand);

			// The message goes into the queue before any wait. In synchronous mode the response is
			// later attached to this same object, so the wait below polls it.
			_externalLink.AddOutboundMessage(message);

			if(_communicationMode == ExternalLinkCommsMode.Asynchronous)
			{
				//in asynchronous mode - just return success here
				return;
			}
			else
			{
				//in synchronous mode - wait for a response
				try
				{
					SynchronousResponseWait(message);
				}
				catch
				{
					// Any wait failure, timeout included, is rethrown as a generic
					// SolnovanException. The timeout details in the inner exception are not passed
					// on.
					throw new SolnovanException("Waiting for synchronous response failed", Environment.StackTrace);
				}
				
				//check whether a valid response was received
				if(message.ResponseMessage.IsErrorResponse)
				{
					throw new SolnovanException("Error response received from CALLAREL_Client", Environment.StackTrace);
				}	
			}
		}
		
		/// <summary>
		/// Inserts a database record in Softwin DB3 database
		/// </summary>
		/// <param name="databaseInsert">Softwin3DatabaseInsert object containing insertion data specifications</param>
		/// <param name="reloadRAM"><em>True</em> to reload RAM table at Softwin controller, otherwise <em>False</em></param>
		/// <exception cref="SolnovanInvalidParameterException">databaseInsert</exception>
		/// <exception cref="SolnovanException">Insertion table not specified</exception>
		/// <exception cref="SolnovanException">Field insert data not specified</exception>
		/// <exception cref="SolnovanException">External link process not started</exception>
		/// <exception cref="SolnovanException">External link not connected</exception>
		/// <exception cref="SolnovanException">Error inserting fields to SQL command</exception>
		/// <exception cref="SolnovanException">Error inserting values to SQL command</exception>
		/// <exception cref="SolnovanException">Error waiting for synchronous response</exception>
		/// <exception cref="SolnovanException">Error response received from CALLAREL_Client</exception>
		public override void Database_Insert(Softwin3DatabaseInsert databaseInsert, bool reloadRAM)
		{
			if(databaseInsert == null)
			{
				throw new SolnovanInvalidParameterException("databaseInsert", databaseInsert, Environment.StackTrace);
			}

			if(databaseInsert.Table == null)
			{
				throw new SolnovanException("Insert table not specified", Environment.StackTrace);
			}

			if(databaseInsert.FieldDataList.Count == 0)
			{
				throw new SolnovanException("Insert field data not specified", Environment.StackTrace);
			}
			
			if(!_externalLink.IsThreadRunning)
			{
				throw new SolnovanException("External link process not started", Environment.StackTrace);
			}

			if(!_externalLink.IsConnected)
			{
				throw new SolnovanException("External link not connected", Environment.StackTrace);
			}

			//start forming SQL command string "INSERT INTO {Table name} (FIELD1[,FIELD2[...]]) VALUES ([VALUE1[,VALUE2[...]]])"
			//e.g. INSERT INTO 'Stations' ('StationID','StationName') VALUES (38,'NEW NAME')
			string sqlCommand = String.Format("INSERT INTO {0} (", databaseInsert.Table.Name);

			//add fields to command string
			//field names do not need to be within quotes
			try
			{
				Softwin3FieldData dataValue;

				// Fields and values are written in two passes over the same list index order, so
				// field N always pairs with value N. Example: fields A,B with values 1,'x' give
				// "(A,B) VALUES (1,'x')".
				for(int i = 0; i < databaseInsert.FieldDataList.Count; i++)
				{
					dataValue = (Softwin3FieldData)databaseInsert.FieldDataList.GetItem(i);
					sqlCommand += dataValue.Field.Name;
					
					// A comma is added after every item except the last, so there is no trailing
					// separator.
					if(i < (databaseInsert.FieldDataList.Count - 1))
					{
						sqlCommand += ",";
					}
				}
			}
			catch
			{
				throw new SolnovanException("Error inserting fields in SQL command", Environment.StackTrace);
			}

			sqlCommand += ") VALUES (";
			
			//add values to command string
			//text field values must be enclosed in single quotes
			try
			{
				Softwin3FieldData dataValue;

				for(int i = 0; i < databaseInsert.FieldDataList.Count; i++)
				{
					dataValue = (Softwin3FieldData)databaseInsert.FieldDataList.GetItem(i);
					// The value's quoting comes from the field data itself, so text fields carry
					// their own quotes.
					sqlCommand += dataValue.GetFormattedQueryDataString();

					if(i < (databaseInsert.FieldDataList.Count - 1))
					{
						sqlCommand += ",";
					}
				}
			}
			catch
			{
				throw new SolnovanException("Error inserting field data to SQL command", Environment.StackTrace);
			}

			sqlCommand += ")";

			//execute command asynchronously
			ExternalLinkMessage message = new ExternalLinkMessage();
			message.Command = ExternalLinkCommand.T2100;
			message.AddMessageParameter(reloadRAM ? "1" : "0");
			message.AddMessageParameter(databaseInsert.Table.ID);
			message.AddMessageParameter(sqlCommand);
			
			_externalLink.AddOutboundMessage(message);
			
			if(_communicationMode == ExternalLinkCommsMode.Asynchronous)
			{
				//in asynchronous mode - just return success here
				return;
			}
			else
			{
				//in synchronous mode - wait for a response
				try
				{
					SynchronousResponseWait(message);
				}
				catch
				{
					throw new SolnovanException("Waiting for synchronous response failed", Environment.StackTrace);
				}
				
				//check whether a valid response was received
				if(message.ResponseMessage.IsErrorResponse)
				{
					throw new SolnovanException("Error response received from CALLAREL_Client", Environment.StackTrace);
				}	
			}
		}

		/// <summary>
		/// Updates a database record in Softwin DB3 database
		/// </summary>
		/// <param name="databaseUpdate">Softwin3DatabaseUpdate object containing update data specifications</param>
		/// <param name="reloadRAM"><em>True</em> to reload RAM table at Softwin controller, otherwise <em>False</em></param>
		/// <exception cref="SolnovanInvalidParameterException">databaseUpdate</exception>
		/// <exception cref="SolnovanException">Update table not specified</exception>
		/// <exception cref="SolnovanException">Update field data not specified</exception>
		/// <exception cref="SolnovanException">External link process not started</exception>
		/// <exception cref="SolnovanException">External link not connected</exception>
		/// <exception cref="SolnovanException">Error inserting fields to SQL command</exception>
		/// <exception cref="SolnovanException">Error inserting values to SQL command</exception>
		/// <exception cref="SolnovanException">Error inserting conditions to SQL command</exception>
		/// <exception cref="SolnovanException">Error waiting for synchronous response</exception>
		/// <exception cref="SolnovanException">Error response received from CALLAREL_Client</exception>
		public override void Database_Update(Softwin3DatabaseUpdate databaseUpdate, bool reloadRAM)
		{
			if(databaseUpdate == null)
			{
				throw new SolnovanInvalidParameterException("databaseUpdate", databaseUpdate, Environment.StackTrace);
			}

			if(databaseUpdate.Table == null)
			{
				throw new SolnovanException("Update table not specified", Environment.StackTrace);
			}

			if(databaseUpdate.FieldDataList.Count == 0)
			{
				throw new SolnovanException("Update field data not specified", Environment.StackTrace);
			}
			
			if(!_externalLink.IsThreadRunning)
			{
				throw new SolnovanException("External link process not started", Environment.StackTrace);
			}

			if(!_externalLink.IsConnected)
			{
				throw new SolnovanException("External link not connected", Environment.StackTrace);
			}

			//start form SQL command string
			//UPDATE {Table name} SET {Data string} WHERE {Condition string}
			string sqlCommand = String.Format("UPDATE {0} SET ", databaseUpdate.Table.Name);

			//add field and data string to command string
			//text field values must be enclosed in single quotes
			try
			{
				Softwin3FieldData dataValue;

				for(int i = 0; i < databaseUpdate.FieldDataList.Count; i++)
				{
					dataValue = (Softwin3FieldData)databaseUpdate.FieldDataList.GetItem(i);
					sqlCommand += String.Format("{0}={1}", dataValue.Field.Name, dataValue.GetFormattedQueryDataString());

					if(i < (databaseUpdate.FieldDataList.Count - 1))
					{
						sqlCommand += ",";
					}
				}
			}
			catch
			{
				throw new SolnovanException("Error inserting field data to SQL command", Environment.StackTrace);
			}

			//add conditions to sql command
			//formatted query string includes "WHERE = " prefix string
			try
			{
				// The condition string brings its own prefix. If the condition list yields an
				// empty string, the UPDATE applies to every row.
				sqlCommand += databaseUpdate.ConditionList.GetFormattedQueryString();
			}
			catch
			{
				throw new SolnovanException("Error inserting conditions to SQL command", Environment.StackTrace);
			}

			//execute command asynchronously
			ExternalLinkMessage message = new ExternalLinkMessage();
			message.Command = ExternalLinkCommand.T2100;
			message.AddMessageParameter(reloadRAM ? "1" : "0");
			message.AddMessageParameter(databaseUpdate.Table.ID);
			message.AddMessageParameter(sqlCommand);
			
			_externalLink.AddOutboundMessage(message);

			if(_communicationMode == ExternalLinkCommsMode.Asynchronous)
			{
				//in asynchronous mode - just return success here
				return;
			}
			else
			{
				//in synchronous mode - wait for a response
				try
				{
					SynchronousResponseWait(message);
				}
				catch
				{
					throw new SolnovanException("Waiting for synchronous response failed", Environment.StackTrace);
				}
				
				//check whether a valid response was received
				if(message.ResponseMessage.IsErrorResponse)
				{
					throw new SolnovanException("Error response received from CALLAREL_Client", Environment.StackTrace);
				}	
			}
		}
		
		/// <summary>
		/// Selects data from the table in the Softwin DB database.
		/// This method is synchronous and will timeout after time specified by <see cref="ExternalLinkWorker.ResponseWaitTimeout"/>.
		/// </summary>
		/// <param name="databaseSelect">Softwin3DatabaseSelect object setup with query specifications</param>
		/// <returns>Data table containing a single row of results</returns>
		/// <exception cref="SolnovanInvalidParameterException">databaseSelect</exception>
		/// <exception cref="SolnovanException">Select table not specified</exception>
		/// <exception cref="SolnovanException">Select fields not specified</exception>
		/// <exception cref="SolnovanException">External link process not started</exception>
		/// <exception cref="SolnovanException">External link not connected</exception>
		/// <exception cref="SolnovanException">Error inserting fields to SQL command string</exception>
		/// <exception cref="SolnovanException">Error inserting conditions to SQL command string</exception>
		/// <exception cref="SolnovanException">Error waiting for synchronous response</exception>
		/// <exception cref="SolnovanException">Error response received from CALLAREL_Client</exception>
		/// <exception cref="SolnovanException">Error creating DataTable container</exception>
		/// <exception cref="SolnovanException">Error extracting response message parameters</exception>
		/// <exception cref="SolnovanException">Mismatch in response message field count</exception>
		public override DataTable Database_Select(Softwin3DatabaseSelect databaseSelect) 
		{			
			if(databaseSelect == null)
			{
				throw new SolnovanInvalidParameterException("databaseSelect", databaseSelect, Environment.StackTrace);
			}

			if(databaseSelect.Table == null)
			{
				throw new SolnovanException("Select table not specified", Environment.StackTrace);
			}

			if(databaseSelect.FieldDataList.Count == 0)
			{
				throw new SolnovanException("Select fields not specified", Environment.StackTrace);
			}

			if(!_externalLink.IsThreadRunning)
			{
				throw new SolnovanException("External link process not started", Environment.StackTrace);
			}

			if(!_externalLink.IsConnected)
			{
				throw new SolnovanException("External link not connected", Environment.StackTrace);
			}

			//form SQL command string
			//SELECT {Field string} FROM {Table name} [[[WHERE ...] GROUP BY ...] ORDER BY ...]
			string sqlCommand = "SELECT ";

			//add fields to command string
			try
			{
				Softwin3FieldData dataValue;

				for(int i = 0; i < databaseSelect.FieldDataList.Count; i++)
				{
					dataValue = (Softwin3FieldData)databaseSelect.FieldDataList.GetItem(i);
					sqlCommand += dataValue.Field.Name;

					if(i < (databaseSelect.FieldDataList.Count - 1))
					{
						sqlCommand += ",";
					}
				}
			}
			catch
			{
				throw new SolnovanException("Error inserting fields to SQL command", Environment.StackTrace);
			}

			sqlCommand += String.Format(" FROM {0}", databaseSelect.Table.Name);

			//add conditions to sql command
			//formatted query string includes "WHERE = " prefix string
			try
			{
				sqlCommand += databaseSelect.ConditionList.GetFormattedQueryString();
			}
			catch
			{
				throw new SolnovanException("Error inserting conditions to SQL command", Environment.StackTrace);
			}

			//issue transmit message for external links CALLAREL_T2000 - Database_Select
			//no care or attention to validity - CALLAREL_Client app checks
			ExternalLinkMessage message = new ExternalLinkMessage();
			// Select, count and maximum all use T2000 and are always synchronous, whatever the
			// communication mode. They carry only table ID and SQL, with no reload flag.
			message.Command = ExternalLinkCommand.T2000;
			message.AddMessageParameter(databaseSelect.Table.ID);
			message.AddMessageParameter(sqlCommand);

			_externalLink.AddOutboundMessage(message);

			//wait for response
			try
			{
				SynchronousResponseWait(message);
			}
			catch
			{
				throw new SolnovanException("Waiting for synchronous response failed", Environment.StackTrace);
			}

			//check for error response
			if(message.ResponseMessage.IsErrorResponse)
			{
				throw new SolnovanException("Error response received from CALLAREL_Client", Environment.StackTrace);
			}	
		
			//table object to be returned - populate with response
			DataTable table = null;

			//build data table - one row containing response data
			try
			{
				// The result always has exactly one row. Only the first result row can be
				// returned, because the response holds one parameter per field.
				table = databaseSelect.FieldDataList.CreateDataTableContainer();
				table.Rows.Add(table.NewRow());
			}
			catch
			{
				throw new SolnovanException("Error creating DataTable container", Environment.StackTrace);
			}

			//get array of response parameters
			string[] responseParameters = null;
			
			try
			{
				responseParameters = message.ResponseMessage.GetMessageParameters();
			}
			catch
			{
				throw new SolnovanException("Error extracting response message parameters", Environment.StackTrace);
			}
	
			// The response must hold one parameter per requested field, in the requested order.
			// Any other count is rejected before the table is filled.
			if(responseParameters.Length != databaseSelect.FieldDataList.Count)
			{
				throw new SolnovanException("Mismatch in response message field count", Environment.StackTrace);
			}

			//import response data with data [0,n]
			try
			{
				for(int i = 0; i < databaseSelect.FieldDataList.Count; i++)
				{
					// Response values are placed by position, not by column name, so the column
					// order from CreateDataTableContainer must match FieldDataList order.
					table.Rows[0][i] = responseParameters[i];
				}
			}
			catch(Exception e)
			{
				throw new SolnovanException("Error populating data table container", e);
			}

			//all done
			return table;
		}
		
		/// <summary>
		/// Performs database record count operation 
		/// </summary>
		/// <param name="databaseRecordCount">User populated Softwin3DatabaseCount record object</param>
		/// <exception cref="SolnovanInvalidParameterException">databaseRecordCount</exception>
		/// <exception cref="SolnovanException">Record count table not specified</exception>
		/// <exception cref="SolnovanException">External link process not started</exception>
		/// <exception cref="SolnovanException">External link not connected</exception>
		/// <exception cref="SolnovanException">Error inserting conditions to SQL command string</exception>
		/// <exception cref="SolnovanException">Error waiting for synchronous response</exception>
		/// <exception cref="SolnovanException">Error response received from CALLAREL_Client</exception>
		public override int Database_Count(Softwin3DatabaseCount databaseRecordCount)
		{
			if(databaseRecordCount == null)
			{
				throw new SolnovanInvalidParameterException("databaseRecordCount", databaseRecordCount, Environment.StackTrace);
			}

			if(databaseRecordCount.Table == null)
			{
				throw new SolnovanException("Record count table not specified", Environment.StackTrace);
			}

			if(!_externalLink.IsThreadRunning)
			{
				throw new SolnovanException("External link process not started", Environment.StackTrace);
			}

			if(!_externalLink.IsConnected)
			{
				throw new SolnovanException("External link not connected", Environment.StackTrace);				
			}

			//form SQL command string
			//SELECT COUNT(*) FROM {Table name} [[[WHERE ...] GROUP BY ...] ORDER BY ...]
			string sqlCommand = String.Format("SELECT COUNT(*) FROM {0}", databaseRecordCount.Table.Name);

			//add conditions to sql command
			//formatted query string includes "WHERE = " prefix string
			try
			{
				sqlCommand += databaseRecordCount.ConditionList.GetFormattedQueryString();
			}
			catch
			{
				throw new SolnovanException("Error inserting conditions to SQL command", Environment.StackTrace);
			}

			//issue transmit message for external links CALLAREL_T2000 - Database_Select
			//no care or attention to validity - CALLAREL_Client app checks
			ExternalLinkMessage message = new ExternalLinkMessage();
			message.Command = ExternalLinkCommand.T2000;
			message.AddMessageParameter(databaseRecordCount.Table.ID);
			message.AddMessageParameter(sqlCommand);

			_externalLink.AddOutboundMessage(message);

			//wait for response
			try
			{
				SynchronousResponseWait(message);
			}
			catch
			{
				throw new SolnovanException("Waiting for synchronous response failed", Environment.StackTrace);
			}

			//check for error response
			if(message.ResponseMessage.IsErrorResponse)
			{
				throw new SolnovanException("Error response received from CALLAREL_Client", Environment.StackTrace);
			}	

			string[] responseParameters = message.ResponseMessage.GetMessageParameters();
			
			// A non-numeric or missing first parameter escapes here as a format or index
			// exception, not as a SolnovanException.
			return Convert.ToInt32(responseParameters[0]);
		}

		/// <summary>
		/// Performs field maximum operation 
		/// </summary>
		/// <param name="databaseFieldMaximum">User populated Softwin3DatabaseMaximum record object</param>
		/// <exception cref="SolnovanInvalidParameterException">databaseFieldMaximum</exception>
		/// <exception cref="SolnovanException">Field maximum table not specified</exception>
		/// <exception cref="SolnovanException">Field maximum source field not specified</exception>
		/// <exception cref="SolnovanException">External link process not started</exception>
		/// <exception cref="SolnovanException">External link not connected</exception>
		/// <exception cref="SolnovanException">Error inserting conditions to SQL command string</exception>
		/// <exception cref="SolnovanException">Error waiting for synchronous response</exception>
		/// <exception cref="SolnovanException">Error response received from CALLAREL_Client</exception>
		public override object Database_Maximum(Softwin3DatabaseMaximum databaseFieldMaximum)
		{
			if(databaseFieldMaximum == null)
			{
				throw new SolnovanInvalidParameterException("databaseFieldMaximum", databaseFieldMaximum, Environment.StackTrace);
			}
			
			if(databaseFieldMaximum.Table == null)
			{
				throw new SolnovanException("Field maximum table not specified", Environment.StackTrace);
			}

			if(databaseFieldMaximum.SourceField == null)
			{
				throw new SolnovanException("Field maximum source field not specified", Environment.StackTrace);
			}

			if(!_externalLink.IsThreadRunning)
			{
				throw new SolnovanException("External link process not started", Environment.StackTrace);
			}

			if(!_externalLink.IsConnected)
			{
				throw new SolnovanException("External link not connected", Environment.StackTrace);
			}

			//form SQL command string
			//SELECT MAX({Source field name}) FROM {Table name} [[[WHERE ...] GROUP BY ...] ORDER BY ...]
			string sqlCommand = String.Format("SELECT MAX({0}) FROM {1}", databaseFieldMaximum.SourceField.Name, databaseFieldMaximum.Table.Name);

			//add conditions to sql command
			//formatted query string includes "WHERE = " prefix string
			try
			{
				sqlCommand += databaseFieldMaximum.ConditionList.GetFormattedQueryString();
			}
			catch
			{
				throw new SolnovanException("Error inserting conditions to SQL command", Environment.StackTrace);
			}

			//issue transmit message for external links CALLAREL_T2000 - Database_Select
			//no care or attention to validity - CALLAREL_Client app checks
			ExternalLinkMessage message = new ExternalLinkMessage();
			message.Command = ExternalLinkCommand.T2000;
			message.AddMessageParameter(databaseFieldMaximum.Table.ID);
			message.AddMessageParameter(sqlCommand);

			_externalLink.AddOutboundMessage(message);

			//wait for response
			try
			{
				SynchronousResponseWait(message);
			}
			catch
			{
				throw new SolnovanException("Waiting for synchronous response failed", Environment.StackTrace);
			}

			//check for error response
			if(message.ResponseMessage.IsErrorResponse)
			{
				throw new SolnovanException("Error response received from CALLAREL_Client", Environment.StackTrace);
			}	

			string[] responseParameters = message.ResponseMessage.GetMessageParameters();
			
			// The returned text is converted to the source field's system type. A value that
			// cannot be converted throws from Convert.ChangeType.
			return Convert.ChangeType(responseParameters[0], databaseFieldMaximum.SourceField.DataType.GetSystemType());
		}

		#endregion
		#region Protected methods

		/// <summary>
		/// Waits for response to synchronous external link message
		/// </summary>
		/// <param name="externalMessage">External link message to wait for</param>
		/// <exception cref="SolnovanInvalidParameterException">externalLink</exception>
		/// <exception cref="SolnovanException">Synchronous response time out</exception>
		protected void SynchronousResponseWait(ExternalLinkMessage externalMessage)
		{
			if(externalMessage == null)
			{
				throw new SolnovanInvalidParameterException("externalMessage", externalMessage, Environment.StackTrace);
			}

			// The timeout is read once when the wait starts, from the worker's properties.
			ExternalLinkProperties externalProperties = (ExternalLinkProperties)_externalLink.GetProperties();

			DateTime commsStarted = DateTime.Now;
			
			// ResponseMessage is set by the queue when a matching response arrives, on another
			// thread. This loop polls it every 100 ms until it is set or the timeout passes.
			while(externalMessage.ResponseMessage == null)
			{
				// Uses wall-clock DateTime.Now, so a system clock change can shorten or lengthen
				// the wait.
				if((DateTime.Now - commsStarted) > externalProperties.ResponseWaitTimeout)
				{
					throw new SolnovanException("Synchronous response timeout reached", externalMessage.GenerateExternalLinkMessage(), Environment.StackTrace);
				}
				
				//sleep
				Thread.Sleep(100);
			}
		}

		#endregion
	}
}
