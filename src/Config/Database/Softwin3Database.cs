using System;
using System.Collections;							//IEnumerable, IEnumerator
using Microsoft.Win32;								//Registry, RegistryKey
using System.ComponentModel;						//Collection Editor

using Talrilia.CALLAREL_Operations.Exceptions;		//Exceptions
using Talrilia.CALLAREL_Database;						//SolnovanDB
using Talrilia.CALLAREL_Database.Providers.Microsoft.Access;		//AccessDB
using Talrilia.CALLAREL_Database.Providers.Microsoft.SQLServer;	//SqlServerDB

namespace Talrilia.EllaRix.Config.Database {
	//---------------------------------------------------------------
	/// <summary>
	/// Defines a Softwin3 database.
	/// </summary>
	//---------------------------------------------------------------
	public class Softwin3Database:Softwin3DatabaseItem{
		#region Public Methods and Data Members
		//------------------------
		//DataMembers
		/// <summary>
		/// Database name.
		/// </summary>
		protected string _name = string.Empty;
		/// <summary>
		/// Database ID;
		/// </summary>
		protected string _id = string.Empty;
		/// <summary>
		/// Table array.
		/// </summary>
		protected ArrayList _tableArray = new ArrayList(5);

		//Class constructor
		internal Softwin3Database():base(DatabaseItemType.Database){}

		//Overrides
		#region Method: Equals
		public override bool Equals(object obj){
			if(base.Equals(obj)){return true;}
			// An exact type match is required, so derived types never compare equal. A null
			// argument throws.
			if(obj.GetType() != typeof(Softwin3Database)){return false;}
			Softwin3Database database = (Softwin3Database)obj;

			//Now check the name
			if(String.Compare(_name, database.Name, true) != 0){return false;}

			return true;
		}
		#endregion
		#region Method: GetHashCode
		//---------------------------------------------------------------
		/// <summary>
		/// Gets the database item hashcode.
		/// </summary>
		/// <returns>Hashcode</returns>
		//---------------------------------------------------------------
		public override int GetHashCode(){
			return base.GetHashCode();
		}
		#endregion
		#region Method: ToString
		//---------------------------------------------------------------
		/// <summary>
		/// Returns the name of the database.
		/// </summary>
		/// <returns>Database name.</returns>
		//---------------------------------------------------------------
		public override string ToString(){
			return Name;
		}
		#endregion

		//------------------------
		//List Methods
		#region Method: AddTable
		//---------------------------------------------------------------
		/// <summary>
		/// Adds a table to the database.
		/// </summary>
		/// <param name="table">Table to add.</param>
		/// <remarks>
		/// Throws Solnovan Exceptions.
		/// </remarks>
		//---------------------------------------------------------------
		public void AddTable(Softwin3Table table){
			if(table == null){throw new SolnovanInvalidParameterException("table", null, Environment.StackTrace);}
			// The parent is assigned before the duplicate check, so a rejected table still points
			// to this database.
			table.Database = this;
			if(HasTable(table)){throw new SolnovanException("Table already exists in array", table.Name, Environment.StackTrace);}
			_tableArray.Add(table);
		}
		#endregion
		#region Method: HasTable
		//---------------------------------------------------------------
		/// <summary>
		/// Determines if values is already in table array.
		/// </summary>
		/// <param name="table">Table to search for.</param>
		/// <remarks>
		/// Throws Solnovan Exceptions.
		/// </remarks>
		//---------------------------------------------------------------
		public bool HasTable(Softwin3Table table){
			if(table == null){throw new SolnovanInvalidParameterException("table", null, Environment.StackTrace);}
			foreach(Softwin3Table item in _tableArray){
				if(item.Equals(table)){return true;}
			}
			return false;
		}
		#endregion
		#region Method: FindTableByID
		//---------------------------------------------------------------
		/// <summary>
		/// Loads the first table based on the ID parameter.
		/// </summary>
		/// <param name="id">ID value of table to find.</param>
		/// <returns>Found table.</returns>
		/// <remarks>
		/// Throws Solnovan Exceptions.
		/// </remarks>
		//---------------------------------------------------------------
		public Softwin3Table FindTableByID(string id){
			if(id == null || id.Length == 0){throw new SolnovanInvalidParameterException("id", id, Environment.StackTrace);}
			//Move through table and save table when found
			foreach(Softwin3Table table in _tableArray){
				// Table IDs match without regard to case.
				if(String.Compare(table.ID, id, true) == 0){return table;}
			}
			return null;
		}
		#endregion
		#region Method: FindFieldByID
		//---------------------------------------------------------------
		/// <summary>
		/// Loads the first field in the tables array of the database
		/// with the specified ID.
		/// </summary>
		/// <param name="id">ID value of field to find.</param>
		/// <returns>Found field.</returns>
		/// <remarks>
		/// Throws Solnovan Exceptions.
		/// </remarks>
		//---------------------------------------------------------------
		public Softwin3Field FindFieldByID(string id){
			if(id == null || id.Length == 0){throw new SolnovanInvalidParameterException("id", id, Environment.StackTrace);}

			//Search tables first
			Softwin3Field field;
			foreach(Softwin3Table table in _tableArray){
				field = table.FindFieldByID(id);
				if(field != null){return field;}
			}
			return null;
		}
		#endregion

		//------------------------
		//DataBase Methods
		#region Method: GetConnectionString
		//---------------------------------------------------------------
		/// <summary>
		/// Gets the connection string for the specified database.
		/// </summary>
		/// <returns>Connection string.</returns>
		//---------------------------------------------------------------
		public string GetConnectionString(RegistryKey baseKey){
			//Get connection string
			RegistryKey keyStrings = null;
			// If the subkey is missing, OpenSubKey returns null and the next read fails, which is
			// reported as a value read error.
			try{keyStrings = baseKey.OpenSubKey(@"SOFTWARE\Solnovan Win3\Config data bases\Initialization strings");}
			catch(System.Exception e){throw new SolnovanException("Error opening registry key", e.Message, e);}
			// The value is looked up by the database name. A missing value returns null.
			try{return (string)keyStrings.GetValue(Name);}
			catch(System.Exception e){throw new SolnovanException("Error reading registry key value", Name, e);}
			finally{if(keyStrings != null){keyStrings.Close();}}
		}
		#endregion
		#region Method: GetDatabaseConnection
		//---------------------------------------------------------------
		/// <summary>
		/// Gets a win32 database connection object for this database
		/// object and returns it.
		/// </summary>
		/// <returns>Win32 database object.</returns>
		//---------------------------------------------------------------
		public SolnovanDB GetDatabaseConnection(){
			//Get connection string from registry for database
			string connection = GetConnectionString(Registry.CurrentUser);
			if(connection == null){throw new SolnovanException("Error reading registry key value", Name, Environment.StackTrace);}
			SolnovanDB db = null;
			//Create access database connection
			if(connection.IndexOf("Microsoft.Jet.OLEDB.4.0") >= 0){
				db = new AccessDB();
			}
			else{ //This is a SQL Server database
				db = new SqlServerDB();
			}
			try{db.OpenConnection(connection);}
			catch{throw new SolnovanException("Error opening database connection", connection, Environment.StackTrace);}

			return db;
		}
		#endregion
		//------------------------
		//Public DataMembers
		/// <summary>
		/// Gets or sets the Softwin3Database name.
		/// </summary>
		public string Name{
			get{return _name;}
			internal set{_name = value;}
		}
		/// <summary>
		/// Gets or sets the Softwin3Database ID.
		/// </summary>
		public string ID{
			get{return _id;}
			internal set{_id = value;}
		}
		/// <summary>
		/// Gets the table collection.
		/// </summary>
		public ArrayList TableArray{get{return _tableArray;}}
		#endregion
	}
}
