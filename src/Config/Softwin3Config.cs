using System;
using System.Collections;				//ArrayList
using System.IO;						//File.Exists
using Microsoft.Win32;					//Key
using System.Data;						//Table
using Talrilia.CALLAREL_Operations;				//Constants
using Talrilia.CALLAREL_Operations.CustomConvert;	//SafeConvert
using Talrilia.CALLAREL_Operations.Exceptions;	//SolnovanInvalidParameterException, SolnovanException
using Talrilia.CALLAREL_Database;					//SolnovanDB
using Talrilia.CALLAREL_Database.Providers.Microsoft.Access;	//AccessDB
using Talrilia.CALLAREL_Database.Providers.Microsoft.SQLServer;	//SqlServerDB
using Talrilia.EllaRix.Config.Database;		//Database, Field, Table
using Talrilia.EllaRix.Database;			//Softwin3DataType
using Talrilia.EllaRix.Security;			//Encryption

namespace Talrilia.EllaRix.Config{
	//---------------------------------------------------------------
	/// <summary>
	/// Gets the softwin3 config database information.
	/// </summary>
	//---------------------------------------------------------------
	public class Softwin3Config{
		/// <summary>
		/// Static instance.
		/// </summary>
		protected static Softwin3Config _global_Instance = new Softwin3Config();

		/// <summary>
		/// Collection of database configuration values.
		/// </summary>
		protected ArrayList _databaseArray = new ArrayList(5);
		
		//---------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		//---------------------------------------------------------------
		protected Softwin3Config(){}

		#region Method: LoadDatabaseConfig
		//---------------------------------------------------------------
		/// <summary>
		/// Loads database config information from the config database
		/// file.
		/// <param name="filePath">Config database file path name.</param>
		/// </summary>
		//---------------------------------------------------------------
		public void LoadDatabaseConfig(string filePath){
			// An empty or null path falls back to the fixed default location of the config
			// database.
			if(filePath == null || filePath.Length == 0){filePath = "C:\\Softwin3\\Config\\Database.mdb";}
			if(!File.Exists(filePath)){throw new SolnovanException("File does not exist", filePath, Environment.StackTrace);}

			//Open the config database
			AccessDB accessDB = new AccessDB();
			accessDB.DatabasePath = filePath;
			// The connection is opened before Reset, so a file that cannot be opened leaves the
			// previously loaded configuration intact.
			try{accessDB.OpenConnection();}
			catch{throw new SolnovanException("Error opening config database", filePath, Environment.StackTrace);}

			//Reset
			Reset();

			//Check if this is the new database file, with new format
			bool tableReferenceIDExists = false;
			// The SOURCES query runs before the format checks, so a file without that table fails
			// early with the connection closed.
			string queryString = "SELECT [ID],[NAME] FROM [SOURCES]";
			DataTable dataTable = null;
			try{dataTable = accessDB.ExecuteQuery(queryString);}
			catch{
				accessDB.CloseConnection();
				throw new SolnovanException("Error loading database information", queryString, Environment.StackTrace);
			}

			// Older config files lack REFERENCE_ID in TABLES; the column test picks which query
			// shape is used below, and the name match ignores case.
			DataTable dataTableTableInfo = accessDB.GetTableStructure("TABLES");
			tableReferenceIDExists = false;
			foreach(DataColumn dataColumn in dataTableTableInfo.Columns){
				if(String.Compare(	dataColumn.ColumnName,
					"REFERENCE_ID", true) == 0){
					tableReferenceIDExists = true;
					break;
				}
			}

			// FIELDS is checked separately, so a file may carry the reference column in one table
			// and not the other.
			dataTableTableInfo = accessDB.GetTableStructure("FIELDS");
			bool fieldReferenceIDExists = false;
			foreach(DataColumn dataColumn in dataTableTableInfo.Columns){
				if(String.Compare(	dataColumn.ColumnName,
					"REFERENCE_ID", true) == 0){
					fieldReferenceIDExists = true;
					break;
				}
			}

			//Process databases
			foreach(DataRow dataRow in dataTable.Rows){
				#region Add Database
				Softwin3Database softwin3Database = new Softwin3Database();
				softwin3Database.Name = SafeConvert.ToString(dataRow["NAME"], "");
				softwin3Database.ID = SafeConvert.ToString(dataRow["ID"], "");
				AddDatabase(softwin3Database);
				#endregion

				// The source ID is converted to an integer before it is put into the SQL; a
				// non-numeric ID closes the connection and throws.
				int sourceID = 0;
				try{sourceID = Convert.ToInt32(softwin3Database.ID);}
				catch{
					accessDB.CloseConnection();
					throw new SolnovanException("Invalid source ID", softwin3Database.ID, Environment.StackTrace);
				}

				//Create new query
				if(!tableReferenceIDExists){
					queryString = string.Format("SELECT [ID],[NAME] FROM [TABLES] WHERE [SOURCE_ID]={0}", sourceID);
				}
				else{
					queryString = string.Format("SELECT [ID],[NAME],[TABLE_TYPE],[REFERENCE_ID] FROM [TABLES] WHERE [SOURCE_ID]={0}", sourceID);
				}

				//Execute query
				DataTable dataTableTables = null;
				try{dataTableTables = accessDB.ExecuteQuery(queryString);}
				catch{
					accessDB.CloseConnection();
					throw new SolnovanException("Error loading table information", queryString, Environment.StackTrace);
				}

				//Process tables
				foreach(DataRow dataRowTable in dataTableTables.Rows){
					#region Add Table
					Softwin3Table softwin3Table = new Softwin3Table();
					softwin3Table.Name = SafeConvert.ToString(dataRowTable["NAME"], "");
					softwin3Table.ID = SafeConvert.ToString(dataRowTable["ID"], "");
					if(tableReferenceIDExists){
						// TABLE_TYPE falls back to 0 when the value is null or cannot be
						// converted.
						softwin3Table.TableType = (DatabaseTableType)SafeConvert.ToInt32(dataRowTable["TABLE_TYPE"], 0);
						softwin3Table.ReferenceID = SafeConvert.ToString(dataRowTable["REFERENCE_ID"], "");
					}
					softwin3Database.AddTable(softwin3Table);
					#endregion
					//Create new query
					string escapedTableID = softwin3Table.ID.Replace("'", "''");
					if(!fieldReferenceIDExists){
						queryString = string.Format("SELECT [ID],[NAME],[TYPE],[SIZE],[DEFAULT],[INDEX],[HELP] FROM [FIELDS] WHERE [TABLE_ID]='{0}'", escapedTableID);
					}
					else{
						queryString = string.Format("SELECT [ID],[NAME],[TYPE],[SIZE],[DEFAULT],[INDEX],[HELP],[REFERENCE_ID] FROM [FIELDS] WHERE [TABLE_ID]='{0}'", escapedTableID);
					}

					//Execute query
					DataTable dataTableFields = null;
					try{dataTableFields = accessDB.ExecuteQuery(queryString);}
					catch{
						accessDB.CloseConnection();
						throw new SolnovanException("Error loading field information", queryString, Environment.StackTrace);
					}

					foreach(DataRow dataRowField in dataTableFields.Rows){
						#region Add Field
						Softwin3Field softwin3Field = new Softwin3Field();
						softwin3Field.Name = SafeConvert.ToString(dataRowField["NAME"], "");
						softwin3Field.ID = SafeConvert.ToString(dataRowField["ID"], "");
						softwin3Field.DataType = new Softwin3DataType(SafeConvert.ToString(dataRowField["TYPE"], ""));
						softwin3Field.Size = SafeConvert.ToInt32(dataRowField["SIZE"], 0);
						softwin3Field.Default = SafeConvert.ToString(dataRowField["DEFAULT"], "");
						softwin3Field.Index = SafeConvert.ToInt32(dataRowField["INDEX"], 0);
						softwin3Field.Description = SafeConvert.ToString(dataRowField["HELP"], "");
						if(fieldReferenceIDExists){
							softwin3Field.ReferenceID = SafeConvert.ToString(dataRowField["REFERENCE_ID"], "");
						}
						softwin3Table.AddField(softwin3Field);
						#endregion
					}
				}
			}
			//Close config database
			accessDB.CloseConnection();
			#region Validate reference fields
			// Validation runs only after everything is loaded, because a reference may point to a
			// field in a later table or source. The first bad reference throws with the partly
			// loaded data kept.
			foreach(Softwin3Database softwin3Database in _databaseArray){
				foreach(Softwin3Table softwin3Table in softwin3Database.TableArray){
					if(tableReferenceIDExists){
						if(	softwin3Table.ReferenceID.Length > 0){
							if(FindFieldByID(softwin3Table.ReferenceID) == null){
								throw new SolnovanException(	"Invalid table reference field ID",
									softwin3Table.ReferenceID, Environment.StackTrace);
							}
						}
					}
					foreach(Softwin3Field softwin3Field in softwin3Table.FieldArray){
						if(	fieldReferenceIDExists){
							if(	softwin3Field.ReferenceID.Length > 0){
								if(FindFieldByID(softwin3Field.ReferenceID) == null){
									throw new SolnovanException(	"Invalid field reference field ID",
										softwin3Field.ReferenceID, Environment.StackTrace);
								}
							}
						}
					}
				}
			}
			#endregion
		}
		#endregion

		#region Method: IsAuthorizedSoftwin3Login
		//---------------------------------------------------------------
		/// <summary>
		/// Determines whether the specified user name and password match
		/// a Softwin3 editor database user.
		/// <param name="userName">User name to search for.</param>
		/// <param name="password">Password for user name.</param>
		/// <param name="filePath">Editor database file path name.</param>
		/// </summary>
		//---------------------------------------------------------------
		public bool IsAuthorizedSoftwin3Login(string userName, string password, string filePath){
			if(userName == null || userName.Length == 0){
				throw new SolnovanInvalidParameterException("userName", userName, Environment.StackTrace);}
			if(password == null){
				throw new SolnovanInvalidParameterException("password", password, Environment.StackTrace);
			}
			// Falls back to the default editor database path when none is given.
			if(filePath == null || filePath.Length == 0){filePath = "C:\\softwin3\\config\\editor.mdb";}

			//Open the editor database
			AccessDB accessDB = new AccessDB();
			accessDB.DatabasePath = filePath;
			try{accessDB.OpenConnection();}
			catch{throw new SolnovanException("Error opening connection to Editor Database", Environment.StackTrace);}

			//Check for user password
			DataTable dataTable = null;
			// The user name is quoted as a literal, with single quotes doubled.
			try{dataTable = accessDB.ExecuteQuery(string.Format("SELECT [PASSWORD] FROM [USERS] WHERE [NAME]='{0}'", userName.Replace("'", "''")));}
			catch{
				accessDB.CloseConnection();
				throw new SolnovanException("Error loading user password value", userName, Environment.StackTrace);
			}

			//Close database and release resources
			accessDB.CloseConnection();

			//Validate results
			if(dataTable.Rows.Count != 1){return false;}

			//Load value
			byte[] bytePassword = null;
			// PASSWORD must hold binary data; a null or text value fails the cast and is reported
			// as a load error.
			try{bytePassword = (byte[])dataTable.Rows[0][0];}
			catch(Exception e){throw new SolnovanException("Error loading user password value", userName, e);}

			//Now decrypt connection string and login
			string storedPassword = String.Empty;
			try{storedPassword = Encryption.Decrypt(bytePassword);}
			catch(Exception e){throw new SolnovanException("Error decrypting password data", userName, e);}

			//Compare values
			return String.Compare(password, storedPassword, false) == 0;
		}
		#endregion

		#region Method: AddDatabase
		/// <summary>
		/// Adds a Softwin3 database to database array.
		/// </summary>
		/// <param name="database">Database to add.</param>
		/// <remarks>
		/// Throws Solnovan Exceptions.
		/// </remarks>
		public void AddDatabase(Softwin3Database database){
			if(database == null){throw new SolnovanInvalidParameterException("database", null, Environment.StackTrace);}
			// Duplicates are decided by Softwin3Database.Equals, which compares names without
			// regard to case, so two sources whose names differ only in case cannot both be
			// loaded.
			if(HasDatabase(database)){throw new SolnovanException("Database already exists in array", database.Name, Environment.StackTrace);}
			_databaseArray.Add(database);
		}
		#endregion

		#region Method: HasDatabase
		/// <summary>
		/// Determines if database is already in database array.
		/// </summary>
		/// <param name="database">Database to search for.</param>
		/// <returns>Success.</returns>
		/// <remarks>
		/// Throws Solnovan Exceptions.
		/// </remarks>
		public bool HasDatabase(Softwin3Database database){
			if(database == null){throw new SolnovanInvalidParameterException("database", null, Environment.StackTrace);}
			foreach(Softwin3Database item in _databaseArray){
				if(item.Equals(database)){return true;}
			}
			return false;
		}
		#endregion

		#region Method: FindTableByID
		//---------------------------------------------------------------
		/// <summary>
		/// Finds a table with the specified reference ID.
		/// </summary>
		/// <param name="id">Reference ID.</param>
		/// <returns>Table.</returns>
		/// <remarks>
		/// Throws Solnovan Exceptions.
		/// </remarks>
		//---------------------------------------------------------------
		public Softwin3Table FindTableByID(string id){
			if(id == null || id.Length == 0){throw new SolnovanInvalidParameterException("id", id, Environment.StackTrace);}

			//Search databases first
			Softwin3Table table;
			foreach(Softwin3Database database in _databaseArray){
				table = database.FindTableByID(id);
				if(table != null){return table;}
			}
			return null;
		}
		#endregion

		#region Method: FindFieldByID
		//---------------------------------------------------------------
		/// <summary>
		/// Finds a field with the specified reference ID.
		/// </summary>
		/// <param name="id">Reference ID.</param>
		/// <returns>Field.</returns>
		/// <remarks>
		/// Throws Solnovan Exceptions.
		/// </remarks>
		//---------------------------------------------------------------
		public Softwin3Field FindFieldByID(string id){
			if(id == null || id.Length == 0){throw new SolnovanInvalidParameterException("id", id, Environment.StackTrace);}

			//Search databases first
			Softwin3Field field;
			foreach(Softwin3Database database in _databaseArray){
				field = database.FindFieldByID(id);
				if(field != null){return field;}
			}
			return null;
		}
		#endregion

		#region Method: Reset
		//---------------------------------------------------------------
		/// <summary>
		/// Clears all values.
		/// </summary>
		//---------------------------------------------------------------
		protected void Reset(){
			_databaseArray.Clear();
		}
		#endregion

		/// <summary>
		/// Gets the database collection.
		/// </summary>
		public ArrayList DatabaseArray{get{return _databaseArray;}}
		/// <summary>
		/// Gets the global instance.
		/// </summary>
		public static Softwin3Config GlobalInstance{get{return _global_Instance;}}
	}
}
