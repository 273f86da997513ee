// Stand-in for CALLAREL_Client, the program that connects to the back end's External Link and runs the
// SQL sent to it on the system's database, here a SQLite file.
// Usage: mono CALLAREL_Client.exe HOST PORT DATABASE_FILE
// It retries until the link listens, sends T9990 every second to keep the link alive, answers T2000
// with the first row's values and T2100 with its plain response, answers SQL that fails (or any other
// command) with an error response, and leaves on T9999 or when the link closes.
using System;
using System.Globalization;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;
using Talrilia.EllaRix.ExternalLink;

namespace Talrilia.CALLAREL_Client
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length != 3)
			{
				Console.Error.WriteLine("Usage: CALLAREL_Client HOST PORT DATABASE_FILE");
				return 2;
			}

			using (TcpClient client = Connect(args[0], Convert.ToInt32(args[1])))
			using (NetworkStream stream = client.GetStream())
			using (SqliteConnection database = new SqliteConnection("Data Source=" + args[2]))
			{
				database.Open();
				Console.WriteLine("Connected to {0}:{1}", args[0], args[1]);
				string input = "";
				byte[] bytes = new byte[4096];
				DateTime lastSent = DateTime.MinValue;
				while (true)
				{
					if (DateTime.Now - lastSent > TimeSpan.FromSeconds(1))
					{
						ExternalLinkMessage keepAlive = new ExternalLinkMessage();
						keepAlive.Command = ExternalLinkCommand.T9990;
						Send(stream, keepAlive);
						lastSent = DateTime.Now;
					}
					if (!client.Client.Poll(200000, SelectMode.SelectRead))
						continue;
					int size = stream.Read(bytes, 0, bytes.Length);
					if (size == 0)
						return 0;
					input += Encoding.ASCII.GetString(bytes, 0, size);
					for (int end = input.IndexOf('\x03'); end >= 0; end = input.IndexOf('\x03'))
					{
						int start = input.IndexOf('\x02') + 1;
						ExternalLinkMessage message = new ExternalLinkMessage();
						message.ParseMessageText(input.Substring(start, end - start), true);
						input = input.Substring(end + 1);
						Console.WriteLine("Received: " + message.GenerateExternalLinkMessage());
						if (message.Command == ExternalLinkCommand.T9999)
							return 0;
						Send(stream, Answer(database, message));
					}
				}
			}
		}

		private static TcpClient Connect(string host, int port)
		{
			while (true)
			{
				try { return new TcpClient(host, port); }
				catch (SocketException) { Thread.Sleep(200); }
			}
		}

		private static void Send(NetworkStream stream, ExternalLinkMessage message)
		{
			byte[] buffer = message.GenerateExternalLinkMessageBuffer();
			stream.Write(buffer, 0, buffer.Length);
		}

		private static ExternalLinkMessage Answer(SqliteConnection database, ExternalLinkMessage message)
		{
			ExternalLinkMessage response = new ExternalLinkMessage();
			response.Command = (ExternalLinkCommand)((int)message.Command + 10000);
			response.SequenceNumber = message.SequenceNumber;
			string[] parameters = message.GetMessageParameters();
			try
			{
				if (message.Command != ExternalLinkCommand.T2000 && message.Command != ExternalLinkCommand.T2100)
					throw new NotSupportedException("Command not supported");
				using (SqliteCommand command = new SqliteCommand(parameters[parameters.Length - 1], database))
				{
					if (message.Command == ExternalLinkCommand.T2100)
						command.ExecuteNonQuery();
					else
						using (SqliteDataReader reader = command.ExecuteReader())
						{
							if (reader.Read())
								for (int index = 0; index < reader.FieldCount; index++)
									response.AddMessageParameter(Convert.ToString(reader.GetValue(index), CultureInfo.InvariantCulture));
						}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("Error: " + e.Message);
				response.IsErrorResponse = true;
			}
			return response;
		}
	}
}
