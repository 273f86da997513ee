// Stand-in for the maker's Talrilia.CALLAREL_Database providers. Neither an Access (Jet) database nor
// SQL Server can be had here, so both providers run on SQLite files through Mono.Data.Sqlite.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using Talrilia.CALLAREL_Operations.Exceptions;

namespace Talrilia.CALLAREL_Database
{
	/// <summary>
	/// A database connection on a file: the DatabasePath, or the Data Source of a connection string.
	/// </summary>
	public abstract class SolnovanDB
	{
		protected string _databasePath = "";
		protected SqliteConnection _connection;

		public string DatabasePath
		{
			get { return _databasePath; }
			set { _databasePath = value; }
		}

		public void OpenConnection()
		{
			OpenFile(_databasePath);
		}

		public void OpenConnection(string connectionString)
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString;
			OpenFile(Convert.ToString(builder["Data Source"]));
		}

		/// <summary>
		/// Runs a query; Jet's "SELECT TOP n ..." is run as "SELECT ... LIMIT n".
		/// </summary>
		public DataTable ExecuteQuery(string query)
		{
			Match top = Regex.Match(query, @"^\s*SELECT\s+TOP\s+(\d+)\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			if (top.Success)
				query = string.Format("SELECT {0} LIMIT {1}", top.Groups[2].Value, top.Groups[1].Value);
			using (SqliteCommand command = new SqliteCommand(query, _connection))
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				DataTable table = new DataTable();
				table.Load(reader);
				return table;
			}
		}

		/// <summary>
		/// Gets the columns of a table, with no rows.
		/// </summary>
		public DataTable GetTableStructure(string tableName)
		{
			return ExecuteQuery(string.Format("SELECT * FROM [{0}] LIMIT 0", tableName.Replace("]", "]]")));
		}

		public void CloseConnection()
		{
			if (_connection != null)
				_connection.Close();
			_connection = null;
		}

		private void OpenFile(string path)
		{
			if (!File.Exists(path))
				throw new SolnovanException("Database file does not exist", path, Environment.StackTrace);
			_connection = new SqliteConnection("Data Source=" + path);
			_connection.Open();
		}
	}
}

namespace Talrilia.CALLAREL_Database.Providers.Microsoft.Access
{
	/// <summary>
	/// Access database connection.
	/// </summary>
	public class AccessDB : SolnovanDB
	{
	}
}

namespace Talrilia.CALLAREL_Database.Providers.Microsoft.SQLServer
{
	/// <summary>
	/// SQL Server database connection.
	/// </summary>
	public class SqlServerDB : SolnovanDB
	{
	}
}
