/*
 * Tests drive the Solnovan External Link API end to end. Each test points it at a free loopback
 * port, starts CALLAREL_Client under mono as a separate process on its own SQLite file, and waits
 * for it to connect; inserts, updates, selects, counts and raw commands then go over the link, and
 * the client runs their SQL on that file. Dispose stops the API and kills a client that has not
 * left.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Talrilia.CALLAREL_Database.Scripting;
using Talrilia.CALLAREL_Operations.Exceptions;
using Talrilia.EllaRix.Config;
using Talrilia.EllaRix.Config.Database;
using Talrilia.EllaRix.Database;
using Talrilia.EllaRix.ExternalLink;
using Talrilia.EllaRix.SoftwinAPI;
using Xunit;

namespace Talrilia.EllaRix.Tests
{
	public class ExternalLinkTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own client database and
		/// API object.
		/// </summary>
		private readonly string _clientDatabase = TestFiles.NewPath("client.db");
		private readonly SolnovanExternalLink _api = (SolnovanExternalLink)Softwin3Support.CreateSoftwinAPI(SoftwinAPIType.SolnovanExternalLinkAPI);
		private readonly Softwin3Table _table;
		private Process _client;

		public ExternalLinkTests()
		{
			// The STATIONS table is created in the client's file with the three columns that the
			// config describes for T1.
			Softwin3Config.GlobalInstance.LoadDatabaseConfig(TestFiles.CreateConfig(false, ""));
			_table = Softwin3Config.GlobalInstance.FindTableByID("T1");
			TestFiles.Execute(_clientDatabase, "CREATE TABLE STATIONS (STATION_ID INTEGER, STATION_NAME TEXT, RATE REAL)");
		}

		public void Dispose()
		{
			// Stopping first lets the client leave by itself on T9999; Kill is only for a client
			// still running.
			_api.StopAPI();
			if (_client != null && !_client.HasExited)
				_client.Kill();
		}

		private int Start(ExternalLinkCommsMode mode, bool connectClient)
		{
			// Binding port 0 makes the system choose a free port; the listener is stopped at once
			// so the API can bind that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			SolnovanExternalLinkProperties properties = (SolnovanExternalLinkProperties)_api.GetProperties();
			properties.CommunicationMode = mode;
			properties.ExternalLinkProperties.ListenPort = port;
			properties.ExternalLinkProperties.LogFilePath = TestFiles.NewPath("link.log");
			// Properties are set before StartAPI; a later test shows SetProperties throws while
			// the link runs.
			_api.SetProperties(properties);
			_api.StartAPI();
			if (!connectClient)
				return port;

			// The client program is expected next to the test assembly.
			string clientPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CALLAREL_Client.exe");
			ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("\"{0}\" 127.0.0.1 {1} \"{2}\"", clientPath, port, _clientDatabase));
			start.UseShellExecute = false;
			// Standard output is redirected so a test can read the messages the client printed.
			start.RedirectStandardOutput = true;
			_client = Process.Start(start);
			// Waits up to 200 × 100 ms, 20 s, for the client, which retries its connection every
			// 200 ms; a timeout does not fail here, so a later call reports the link as not
			// connected.
			for (int wait = 0; wait < 200 && !_api.IsAPIConnected(); wait++)
				Thread.Sleep(100);
			return port;
		}

		private Softwin3FieldData Data(string fieldName, object value)
		{
			return new Softwin3FieldData(_table.FindField(fieldName), value);
		}

		private Softwin3FieldCondition Condition(string fieldName, object value)
		{
			return new Softwin3FieldCondition(Data(fieldName, value), SqlCompareOperator.Equal);
		}

		/// <summary>
		/// Builds SELECT STATION_NAME,RATE FROM STATIONS WHERE STATION_ID = id; Rows[0] throws if
		/// no row matches.
		/// </summary>
		private DataRow SelectStation(int stationID)
		{
			Softwin3DatabaseSelect select = new Softwin3DatabaseSelect();
			select.Table = _table;
			select.FieldDataList.Add(Data("STATION_NAME", null));
			select.FieldDataList.Add(Data("RATE", null));
			select.ConditionList.Add(Condition("STATION_ID", stationID));
			return _api.Database_Select(select).Rows[0];
		}

		private int CountStations()
		{
			Softwin3DatabaseCount count = new Softwin3DatabaseCount();
			count.Table = _table;
			return _api.Database_Count(count);
		}

		[Theory]
		[InlineData(ExternalLinkCommsMode.Synchronous)]
		[InlineData(ExternalLinkCommsMode.Asynchronous)]
		public void InsertUpdateAndCommandChangeTheClientDatabase(ExternalLinkCommsMode mode)
		{
			Start(mode, true);
			Softwin3DatabaseInsert insert = new Softwin3DatabaseInsert();
			insert.Table = _table;
			insert.FieldDataList.Add(Data("STATION_ID", 7));
			// The apostrophe and pipe in the name must survive both SQL quoting and the message's
			// separators.
			insert.FieldDataList.Add(Data("STATION_NAME", "O'Neil | Main"));
			insert.FieldDataList.Add(Data("RATE", 2.5));
			_api.Database_Insert(insert, true);
			DataRow row = SelectStation(7);
			Assert.Equal("O'Neil | Main", row["STATION_NAME"]);
			// The client answers a select with text values, so getting the double 2.5 back shows
			// the API converts them back.
			Assert.Equal(2.5, row["RATE"]);

			Softwin3DatabaseUpdate update = new Softwin3DatabaseUpdate();
			update.Table = _table;
			update.FieldDataList.Add(Data("STATION_NAME", "North"));
			update.ConditionList.Add(Condition("STATION_ID", 7));
			_api.Database_Update(update, false);
			Assert.Equal("North", SelectStation(7)["STATION_NAME"]);

			_api.Database_Command("DELETE FROM STATIONS WHERE STATION_ID = 7", "T1", false);
			Assert.Equal(0, CountStations());
		}

		[Fact]
		public void CountAndMaximumWaitForTheirAnswerInAsynchronousModeAndStopLetsTheClientLeave()
		{
			// The rows are written before the link starts, so counts must see all three.
			TestFiles.Execute(_clientDatabase, "INSERT INTO STATIONS VALUES (3, 'A', 1.5), (9, 'B', 4), (5, 'C', 2)");
			Start(ExternalLinkCommsMode.Asynchronous, true);

			Assert.Equal(3, CountStations());
			Softwin3DatabaseMaximum maximum = new Softwin3DatabaseMaximum();
			maximum.Table = _table;
			maximum.SourceField = _table.FindField("STATION_ID");
			// RATE < 3 keeps IDs 3 (1.5) and 5 (2) and drops 9 (4), so the maximum is 5, returned
			// as the double 5.0.
			maximum.ConditionList.Add(new Softwin3FieldCondition(Data("RATE", 3), SqlCompareOperator.LessThan));
			Assert.Equal(5.0, _api.Database_Maximum(maximum));

			ExternalLinkDiagnostics diagnostics = (ExternalLinkDiagnostics)_api.GetDiagnostics();
			// Once every answer has arrived and paired with its request, neither queue holds a
			// message.
			Assert.Equal(0, diagnostics.SentMessageQueueCount + diagnostics.FailMessageQueueCount);
			Assert.Throws<SolnovanException>(() => _api.SetProperties(_api.GetProperties()));

			// Stopping sends T9999, which the client prints and then leaves on with exit code 0.
			_api.StopAPI();
			Assert.True(_client.WaitForExit(10000));
			Assert.Contains("Received: T9999", _client.StandardOutput.ReadToEnd());
			string log = File.ReadAllText(_api.GetLogFilePath());
			Assert.Contains("SELECT MAX(STATION_ID) FROM STATIONS WHERE RATE < 3", log);
			// The client forms R2000 by adding 10000 to T2000's value; the log shows the matching
			// transmit message being removed when it arrived.
			Assert.Contains("Removed transmit message for response: R2000", log);
		}

		[Fact]
		public void FailingSqlEndsInAnErrorResponse()
		{
			Start(ExternalLinkCommsMode.Synchronous, true);
			// The client fails on an unknown table and on an unknown column and sends an error
			// response, which the API turns into this exception.
			SolnovanException e = Assert.Throws<SolnovanException>(() => _api.Database_Command("DELETE FROM NOWHERE", "T1", false));
			Assert.Equal("Error response received from CALLAREL_Client", e.Message);
			e = Assert.Throws<SolnovanException>(() => _api.Database_Command("UPDATE STATIONS SET NOPE = 1", "T1", false));
			Assert.Equal("Error response received from CALLAREL_Client", e.Message);
		}

		[Fact]
		public void BytesOutsideAFrameAreSkippedAndTheFrameAfterThemIsRead()
		{
			// No client process is started; the test connects as the client itself.
			int port = Start(ExternalLinkCommsMode.Synchronous, false);
			ExternalLinkMessage leave = new ExternalLinkMessage();
			leave.Command = ExternalLinkCommand.T9999;
			byte[] frame = leave.GenerateExternalLinkMessageBuffer();
			using (TcpClient client = new TcpClient("127.0.0.1", port))
			{
				NetworkStream stream = client.GetStream();
				// An ETX and two bytes before any STX must be skipped so that the T9999 frame
				// after them is read and the API closes the connection, making Read return 0; the
				// 10 s timeout stops a stuck link from hanging the test.
				stream.Write(new byte[] { 0x03, (byte)'a', (byte)'b' }, 0, 3);
				stream.Write(frame, 0, frame.Length);
				stream.ReadTimeout = 10000;
				Assert.Equal(0, stream.Read(new byte[16], 0, 16));
			}
		}

		[Fact]
		public void CallsBeforeStartOrBeforeTheClientConnectsAreRefused()
		{
			// Before StartAPI calls fail as not started, and after it, with no client, as not
			// connected.
			SolnovanException e = Assert.Throws<SolnovanException>(() => CountStations());
			Assert.Equal("External link process not started", e.Message);
			Start(ExternalLinkCommsMode.Synchronous, false);
			e = Assert.Throws<SolnovanException>(() => _api.Database_Command("DELETE FROM STATIONS", "T1", false));
			Assert.Equal("External link not connected", e.Message);
		}
	}
}
