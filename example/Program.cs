/*
 * Inserts one record through the External Link API and reads it back, then prints the table's
 * record count. The command line gives the config database, the listen port, the mode, the log
 * file, a table ID and FIELD_ID=VALUE pairs. Those pairs fill both an insert and a select for the
 * table. The API is configured through its property set before StartAPI. The program then waits
 * for a CALLAREL_Client to connect before it runs any database call.
 */
using System;
using System.Data;
using System.Threading;

using Talrilia.CALLAREL_Database.Scripting;
using Talrilia.CALLAREL_Operations.Exceptions;

using Talrilia.EllaRix;
using Talrilia.EllaRix.Config;
using Talrilia.EllaRix.Config.Database;
using Talrilia.EllaRix.Database;
using Talrilia.EllaRix.ExternalLink;
using Talrilia.EllaRix.SoftwinAPI;

namespace EllaRixExample
{
	/// <summary>
	/// Does the front end's part: loads the config, starts the External Link API, inserts a record
	/// through the connected CALLAREL_Client, selects it back, counts the table and stops the API.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			// Six arguments is the minimum, so at least one FIELD_ID=VALUE pair is required. A
			// usage error returns 2, while the other failures return 1.
			if (args.Length < 6)
			{
				Console.WriteLine("Usage: EllaRixExample CONFIG_DATABASE PORT sync|async LOG_FILE TABLE_ID FIELD_ID=VALUE [FIELD_ID=VALUE ...]");
				return 2;
			}

			Softwin3Config.GlobalInstance.LoadDatabaseConfig(args[0]);
			Softwin3Table table = Softwin3Config.GlobalInstance.FindTableByID(args[4]);
			if (table == null)
			{
				Console.WriteLine("Unknown table ID: {0}", args[4]);
				return 1;
			}

			Softwin3DatabaseInsert insert = new Softwin3DatabaseInsert();
			insert.Table = table;
			Softwin3DatabaseSelect select = new Softwin3DatabaseSelect();
			select.Table = table;
			// Pairs begin at args[5]. Split with a count of 2 keeps any further '=' in the value,
			// so "NAME=a=b" sets NAME to "a=b". An argument with no '=' gives a single element and
			// is reported as an unknown field.
			for (int index = 5; index < args.Length; index++)
			{
				string[] pair = args[index].Split(new char[] { '=' }, 2);
				Softwin3Field field = table.FindFieldByID(pair[0]);
				if (field == null || pair.Length < 2)
				{
					Console.WriteLine("Unknown field ID in {0} for table {1}", args[index], table.Name);
					return 1;
				}
				insert.FieldDataList.Add(new Softwin3FieldData(field, pair[1]));
				select.FieldDataList.Add(new Softwin3FieldData(field, pair[1]));
			}
			// Only the first pair becomes the select's condition (field equals its value). The
			// other pairs do not narrow the select.
			select.ConditionList.Add(new Softwin3FieldCondition((Softwin3FieldData)insert.FieldDataList.GetItem(0), SqlCompareOperator.Equal));

			SoftwinAPI api = Softwin3Support.CreateSoftwinAPI(SoftwinAPIType.SolnovanExternalLinkAPI);
			SolnovanExternalLinkProperties properties = (SolnovanExternalLinkProperties)api.GetProperties();
			properties.ExternalLinkProperties.ListenPort = Convert.ToInt32(args[1]);
			// Any mode text other than exactly "sync" selects asynchronous.
			properties.CommunicationMode = args[2] == "sync" ? ExternalLinkCommsMode.Synchronous : ExternalLinkCommsMode.Asynchronous;
			properties.ExternalLinkProperties.LogFilePath = args[3];
			api.SetProperties(properties);

			api.StartAPI();
			try
			{
				Console.WriteLine("Waiting for CALLAREL_Client on {0}:{1}...", properties.ExternalLinkProperties.ListenIP, args[1]);
				// Polls every 100 ms with no limit, so the program waits until a client connects.
				while (!api.IsAPIConnected())
					Thread.Sleep(100);

				api.Database_Insert(insert, false);
				DataTable result = api.Database_Select(select);
				// Prints the columns of the first returned row only.
				foreach (DataColumn column in result.Columns)
					Console.WriteLine("{0} = {1}", column.ColumnName, result.Rows[0][column]);

				Softwin3DatabaseCount count = new Softwin3DatabaseCount();
				count.Table = table;
				Console.WriteLine("{0} holds {1} records", table.Name, api.Database_Count(count));
				return 0;
			}
			catch (SolnovanException e)
			{
				Console.WriteLine(e.Message);
				return 1;
			}
			finally
			{
				// Runs on every path after StartAPI, including the success return and a caught
				// SolnovanException.
				api.StopAPI();
			}
		}
	}
}
