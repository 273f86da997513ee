using System;
using System.Collections;								//Hashtable
using System.Runtime.InteropServices;					//Marshal
using System.Net;										//Dns
using Microsoft.Win32;									//Registry
using System.ComponentModel;							//ProgressChanged
using System.Data;										//DataTable, DataColumn, DataRow
using System.IO;										//Directory, File

using Microsoft.Win32.SafeHandles;						//Safe file handle


using Talrilia.CALLAREL_Operations;						//Constants
using Talrilia.CALLAREL_Operations.Exceptions;			//SolnovanInvalidParameterException, SolnovanException
using Talrilia.CALLAREL_Operations.CustomConvert;			//SafeConvert
using Talrilia.CALLAREL_Operations.CustomCollections;		//StringCollection

using Talrilia.EllaRix.Marshaling;				//DoCallBack_FOFV, RPCHub
using Talrilia.EllaRix.Config;					//Softwin3Config
using Talrilia.EllaRix.Config.Database;			//Software configuration database items
using Talrilia.EllaRix.Platform;				//Win32ReturnCode
using Talrilia.EllaRix.Security;				//Encryption

namespace Talrilia.EllaRix.SoftwinAPI{	
	//---------------------------------------------------------------
	/// <summary>
	/// Base class for all Solnovan Win3 API implementation classes.
	/// This exposes all the common members between the tunnel and
	/// client API implementations.
	/// </summary>
	//---------------------------------------------------------------
	public abstract partial class SoftwinAPI{
		/// <summary>
		/// Table containing saved search strings by table id.</summary>
		protected static Hashtable _tableSearchString = new Hashtable(200);
		/// <summary>
		/// Table containing file names by hash key.</summary>
		protected static Hashtable _hashKeyFileName = new Hashtable(200);

		#region Method: OpenTable
		//---------------------------------------------------------------
		/// <summary>
		/// Opens a table to the server.
		/// </summary>
		/// <param name="tableDef">Table definition, taking into account table type and reference IDs.</param>
		/// <returns>Hash key.</returns>
		//---------------------------------------------------------------
		public virtual string OpenTable(SoftwinTableDefinition tableDef){throw UnsupportedCall("OpenTable");}
		#endregion

		#region Method: OpenTable
		//---------------------------------------------------------------
		/// <summary>
		/// Opens a table to the server.
		/// </summary>
		/// <param name="apiType">API type.</param>
		/// <param name="tableId">Table identification to open.</param>
		/// <returns>Table reference.</returns>
		/// <remarks>
		/// Throws Solnovan Exceptions.
		/// </remarks>
		//---------------------------------------------------------------
		public static string OpenTable(SoftwinAPIType apiType, string tableId){
			// Each call builds a new API object. Shared state lives only in the static tables.
			if(tableId == null || tableId.Length == 0){
				throw new SolnovanInvalidParameterException("tableId", tableId, Environment.StackTrace);}

			//Create table definition
			SoftwinTableDefinition def = new SoftwinTableDefinition();
			def.TableID = tableId;

			//Create API
			SoftwinAPI api =  Softwin3Support.CreateSoftwinAPI(apiType);
			// CreateSoftwinAPI throws rather than returning null, so this check is only a
			// fallback.
			if(api == null){throw new SolnovanException("API object creation error", Environment.StackTrace);}

			//Open table and return reference
			return api.OpenTable(def);
		}
		#endregion
		#region Method: OpenMenu
		//---------------------------------------------------------------
		/// <summary>
		/// Opens a menu to the server.
		/// </summary>
		/// <param name="menuId">Menu identification to open.</param>
		/// <returns>Menu reference.</returns>
		/// <remarks>
		/// Throws Solnovan Exceptions.
		/// </remarks>
		//---------------------------------------------------------------
		public virtual string OpenMenu(string menuId){throw UnsupportedCall("OpenMenu");}
		#endregion

		#region Method: AddRecord
		//---------------------------------------------------------------
		/// <summary>
		/// Adds the current record data as a new record into the database.
		/// </summary>
		/// <param name="hashKey">Table hash key.</param>
		//---------------------------------------------------------------
		public virtual void AddRecord(string hashKey){throw UnsupportedCall("AddRecord");}
		#endregion
		#region Method: DeleteRecord
		//---------------------------------------------------------------
		/// <summary>
		/// Delete the current record from the table and database.
		/// </summary>
		/// <param name="hashKey">Table hash key.</param>
		//---------------------------------------------------------------
		public virtual void DeleteRecord(string hashKey){throw UnsupportedCall("DeleteRecord");}
		#endregion

		#region Method: BeginFindRecords
		//---------------------------------------------------------------
		/// <summary>
		/// This asynchronous find method calls the specified finished
		/// event handler when the Softwin client returns the data.
		/// </summary>
		/// <param name="tableHashKey">Table hash key.</param>
		/// <param name="validSearchStrings">Array of valid search strings.</param>
		/// <param name="validSearchFieldNames">Array of corresponding valid search field names.</param>
		/// <param name="appendedSearchStrings">Array of search strings for the number of appended fields.</param>
		/// <param name="appendedSearchFieldNames">Array of field names to append to with search strings.</param>
		/// <param name="includeProtectedRecords">Indicates whether to include protected records in results.</param>
		/// <param name="findFinishedHandler">Record find results finished method.</param>
		//---------------------------------------------------------------
		public virtual void BeginFindRecords(	string tableHashKey, string [] validSearchStrings, string [] validSearchFieldNames,
												string [] appendedSearchStrings, string [] appendedSearchFieldNames,
												bool includeProtectedRecords, FindRecordsFinishEventHandler findFinishedHandler){throw UnsupportedCall("BeginFindRecords");}
		#endregion
		#region Method: FindRecords
		//---------------------------------------------------------------
		/// <summary>
		/// Finds the matching records and returns them when the Softwin
		/// client returns the data.
		/// </summary>
		/// <param name="tableHashKey">Table hash key.</param>
		/// <param name="validSearchStrings">Array of valid search strings.</param>
		/// <param name="validSearchFieldNames">Array of corresponding valid search field names.</param>
		/// <param name="appendedSearchStrings">Array of search strings for the number of appended fields.</param>
		/// <param name="appendedSearchFieldNames">Array of field names to append to with search strings.</param>
		/// <param name="includeProtectedRecords">Indicates whether to include protected records in results.</param>
		/// <returns>Found records.</returns>
		/// <remarks>
		/// Throws Solnovan Exceptions.
		/// </remarks>
		//---------------------------------------------------------------
		public virtual DataTable FindRecords(	string tableHashKey, string [] validSearchStrings, string [] validSearchFieldNames,
												string [] appendedSearchStrings, string [] appendedSearchFieldNames,
												bool includeProtectedRecords){throw UnsupportedCall("FindRecords");}
		#endregion

		#region Method: CloseHashKey
		//---------------------------------------------------------------
		/// <summary>
		/// Closes the specified table and removes its configuration
		/// object from the manager. If all the objects are closed it
		/// closes the manager.
		/// </summary>
		/// <param name="apiType">API type.</param>
		/// <param name="hashKey">Hash key to close.</param>
		/// <remarks>
		/// Throws Solnovan Exceptions.
		/// </remarks>
		//---------------------------------------------------------------
		public static void CloseHashKey(SoftwinAPIType apiType, string hashKey){
			// The hash key must be closed through the same API type that opened it.
			if(hashKey == null || hashKey.Length == 0){
				throw new SolnovanInvalidParameterException("hashKey", hashKey, Environment.StackTrace);}

			//Create API
			SoftwinAPI api = Softwin3Support.CreateSoftwinAPI(apiType);
			if(api == null){throw new SolnovanException("API object creation error", Environment.StackTrace);}

			//Close hash key
			api.CloseHashKey(hashKey);
		}
		#endregion

		//---------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		//---------------------------------------------------------------
		protected SoftwinAPI(){}
	}
}
