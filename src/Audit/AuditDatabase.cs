using System;
using Talrilia.CALLAREL_Operations;						//Constants
using Talrilia.CALLAREL_Operations.Exceptions;			//SolnovanInvalidParameterException, SolnovanException
using Talrilia.CALLAREL_Operations.CustomConvert;			//SafeConvert
using Talrilia.CALLAREL_Operations.CustomCollections;		//StringCollection
using Talrilia.CALLAREL_Database;							//SolnovanDB
using Talrilia.CALLAREL_Database.Providers.Microsoft.Access;		//AccessDB
using Talrilia.EllaRix.Config;					//Softwin3Config
using Talrilia.EllaRix.Security;				//Encryption
using System.ComponentModel;							//ProgressChanged
using System.IO;										//Directory
using System.Data;										//DataTable
using System.Threading;									//Thread
using System.Runtime.InteropServices;					//Marshal

namespace Talrilia.EllaRix.Audit{
	#region class AuditDatabase
	//---------------------------------------------------------------
	/// <summary>
	/// Provides access to the contents of an audit database, stored
	/// in the AUDIT table.
	/// </summary>
	//---------------------------------------------------------------
public class AuditDatabase{
	//================================
	// Protected data members
	//================================
	/// <summary>
	/// Database access object.
	/// </summary>
	protected Talrilia.CALLAREL_Database.Providers.Microsoft.Access.AccessDB _accessDB = new AccessDB();
	
	//---------------------------------------------------------------
	/// <summary>
	/// Class constructor.
	/// </summary>
	/// <param name="filePath">File path of database.</param>
	//---------------------------------------------------------------
	public AuditDatabase(string filePath){
		if(filePath == null || filePath.Length == 0){
			throw new SolnovanInvalidParameterException("filePath", filePath, Environment.StackTrace);
		}
		//Save values
		_accessDB.DatabasePath = filePath;
	}

	#region Method: GetContent
	//---------------------------------------------------------------
	/// <summary>
	/// Gets the entire contents of an audit database.
	/// </summary>
	/// <returns>DataTable containing database data.</returns>
	/// <remarks>
	/// Throws Solnovan Exceptions.
	/// </remarks>
	//---------------------------------------------------------------
	public DataTable GetContent(){
		//Open database
		try{_accessDB.OpenConnection();}
		catch{throw new SolnovanException("Error opening database connection", Environment.StackTrace);}

		//Execute query
		DataTable resultsDT = null;
		try{resultsDT = _accessDB.ExecuteQuery("SELECT * FROM [AUDIT]");}
		catch{
			_accessDB.CloseConnection();
			throw new SolnovanException("Error loading audit database contents", Environment.StackTrace);
		}

		//Close database
		try{_accessDB.CloseConnection();}
		catch{throw new SolnovanException("Error closing database connection", Environment.StackTrace);}

		//Exit with success
		return resultsDT;
	}
	#endregion

	#region Method: GetFields
	//---------------------------------------------------------------
	/// <summary>
	/// Gets the fields of the audit database.
	/// </summary>
	/// <returns>Field columns contained in database.</returns>
	/// <remarks>
	/// Throws Solnovan Exceptions.
	/// </remarks>
	//---------------------------------------------------------------
	public DataColumnCollection GetFields(){
		//Open database
		try{_accessDB.OpenConnection();}
		catch{throw new SolnovanException("Error opening database connection", Environment.StackTrace);}

		//Execute query
		DataTable resultsDT = null;
		// TOP 1 keeps the read small while still returning the full column schema, even when AUDIT
		// holds no rows.
		try{resultsDT = _accessDB.ExecuteQuery("SELECT TOP 1 * FROM [AUDIT]");}
		catch{
			_accessDB.CloseConnection();
			throw new SolnovanException("Error loading audit database default data", Environment.StackTrace);
		}

		//Close database
		try{_accessDB.CloseConnection();}
		catch{throw new SolnovanException("Error closing database connection", Environment.StackTrace);}

		//Exit with success
		return resultsDT.Columns;
	}
	#endregion
	
	#region Method: GetAuditDatabaseNames
	//---------------------------------------------------------------
	/// <summary>
	/// Gets a list of the Audit database names, and filters based
	/// on the specified date range.
	/// </summary>
	/// <param name="minDate">Minimum date to return results for.</param>
	/// <param name="maxDate">Maximum date to return results for.</param>
	/// <returns>String collection of database names.</returns>
	/// <remarks>
	/// Throws Solnovan Exceptions.
	/// </remarks>
	//---------------------------------------------------------------
	public static StringCollection GetAuditDatabaseNames(DateTime minDate, DateTime maxDate){
		//Get a list of the database files
		string [] paths =  Directory.GetFiles("C:\\softwin3\\audit");
		// The true argument is passed through to StringCollection unchanged.
		StringCollection nameCollection = new StringCollection(true);

		//Filter results
		foreach(string name in paths){
			//Check if it is a mdb file
			if(name.IndexOf(".mdb") >= 0){
				//Check the file name to filter the results
				DateTime auditDate = DateTime.MinValue;
				// One file name that cannot be parsed aborts the whole listing instead of being
				// skipped.
				try{auditDate = Softwin3Support.GetAuditDatabaseDateTime(name);}
				catch{throw new SolnovanException("Error extracting audit database date/time", Environment.StackTrace);}
				// Both ends of the range are inclusive. The audit date has no time part, so a
				// maxDate with a time of day still includes that day.
				if(auditDate < minDate){continue;}
				if(auditDate > maxDate){continue;}

				//Save database name
				nameCollection.Add(name);
			}
		}

		//Success
		return nameCollection;
	}
	#endregion
}
	#endregion
}
