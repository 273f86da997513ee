using System;
using System.IO;
using Mono.Data.Sqlite;

namespace Talrilia.EllaRix.Tests
{
	/// <summary>
	/// Makes the database files that the tests run on.
	/// </summary>
	internal static class TestFiles
	{
		internal static string NewPath(string name)
		{
			return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + name);
		}

		internal static void Execute(string path, string sql, params object[] values)
		{
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + path))
			{
				connection.Open();
				using (SqliteCommand command = new SqliteCommand(sql, connection))
				{
					for (int index = 0; index < values.Length; index++)
						command.Parameters.AddWithValue("@p" + index, values[index]);
					command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// A config database with source MAIN, table T1 STATIONS and fields F1 STATION_ID (Number),
		/// F2 STATION_NAME (Text, default "~F1") and F3 RATE (Number); with references, the table
		/// and F2 refer to the given field ID.
		/// </summary>
		internal static string CreateConfig(bool withReferences, string referenceID)
		{
			string path = NewPath("config.mdb");
			string references = withReferences ? ", REFERENCE_ID TEXT)" : ")";
			Execute(path, "CREATE TABLE SOURCES (ID INTEGER, NAME TEXT)");
			Execute(path, "CREATE TABLE TABLES (ID TEXT, NAME TEXT, SOURCE_ID INTEGER" + (withReferences ? ", TABLE_TYPE INTEGER" : "") + references);
			Execute(path, "CREATE TABLE FIELDS (ID TEXT, NAME TEXT, TYPE TEXT, SIZE INTEGER, [DEFAULT] TEXT, [INDEX] INTEGER, HELP TEXT, TABLE_ID TEXT" + references);
			Execute(path, "INSERT INTO SOURCES VALUES (@p0, @p1)", 1, "MAIN");
			if (withReferences)
				Execute(path, "INSERT INTO TABLES VALUES (@p0, @p1, @p2, @p3, @p4)", "T1", "STATIONS", 1, 1, referenceID);
			else
				Execute(path, "INSERT INTO TABLES VALUES (@p0, @p1, @p2)", "T1", "STATIONS", 1);
			string insertField = "INSERT INTO FIELDS VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7" + (withReferences ? ", @p8)" : ")");
			Execute(path, insertField, "F1", "STATION_ID", "Number", 0, "", 1, "Station number", "T1", "");
			Execute(path, insertField, "F2", "STATION_NAME", "Text", 40, "~F1", 0, "Station name", "T1", referenceID);
			Execute(path, insertField, "F3", "RATE", "Number", 0, "", 0, "Rate", "T1", "");
			return path;
		}
	}
}
