using System;
using System.Data;										//DataTable

using Talrilia.CALLAREL_Operations.Exceptions;			//SolnovanException
using Talrilia.CALLAREL_Operations.Diagnostics;			//ObjectDiagnostics
using Talrilia.CALLAREL_Operations.Serialize;			//ObjectProperties

using Talrilia.EllaRix.Database;				//Softwin3DatabaseInsert, Softwin3DatabaseSelect

namespace Talrilia.EllaRix.SoftwinAPI{
	//---------------------------------------------------------------
	/// <summary>
	/// The calls that each API type may implement. A call that an
	/// API type does not implement throws a SolnovanException.
	/// </summary>
	//---------------------------------------------------------------
	public abstract partial class SoftwinAPI{
		/// <summary>Gets the property set of the API.</summary>
		public virtual ObjectProperties GetProperties(){throw UnsupportedCall("GetProperties");}
		/// <summary>Sets the property set of the API.</summary>
		public virtual void SetProperties(ObjectProperties properties){throw UnsupportedCall("SetProperties");}
		/// <summary>Gets the diagnostics of the API.</summary>
		public virtual ObjectDiagnostics GetDiagnostics(){throw UnsupportedCall("GetDiagnostics");}
		/// <summary>Starts the API.</summary>
		public virtual void StartAPI(){throw UnsupportedCall("StartAPI");}
		/// <summary>Stops the API.</summary>
		public virtual void StopAPI(){throw UnsupportedCall("StopAPI");}
		/// <summary>Returns whether the API is running.</summary>
		public virtual bool IsAPIRunning(){throw UnsupportedCall("IsAPIRunning");}
		/// <summary>Returns whether the API is connected.</summary>
		public virtual bool IsAPIConnected(){throw UnsupportedCall("IsAPIConnected");}
		/// <summary>Runs an SQL command.</summary>
		public virtual void Database_Command(string sqlCommand, string tableID, bool reloadRAM){throw UnsupportedCall("Database_Command");}
		/// <summary>Inserts a record.</summary>
		public virtual void Database_Insert(Softwin3DatabaseInsert databaseInsert, bool reloadRAM){throw UnsupportedCall("Database_Insert");}
		/// <summary>Updates records.</summary>
		public virtual void Database_Update(Softwin3DatabaseUpdate databaseUpdate, bool reloadRAM){throw UnsupportedCall("Database_Update");}
		/// <summary>Selects a record.</summary>
		public virtual DataTable Database_Select(Softwin3DatabaseSelect databaseSelect){throw UnsupportedCall("Database_Select");}
		/// <summary>Counts records.</summary>
		public virtual int Database_Count(Softwin3DatabaseCount databaseRecordCount){throw UnsupportedCall("Database_Count");}
		/// <summary>Gets the maximum value of a field.</summary>
		public virtual object Database_Maximum(Softwin3DatabaseMaximum databaseFieldMaximum){throw UnsupportedCall("Database_Maximum");}
		/// <summary>Closes a table or menu opened by this API.</summary>
		public virtual void CloseHashKey(string hashKey){throw UnsupportedCall("CloseHashKey");}

		//---------------------------------------------------------------
		/// <summary>
		/// Creates the exception for a call that this API type does
		/// not support.
		/// </summary>
		/// <param name="callName">Name of the call.</param>
		//---------------------------------------------------------------
		protected SolnovanException UnsupportedCall(string callName){
			return new SolnovanException("This API does not support the call", GetType().Name + "." + callName, Environment.StackTrace);
		}
	}
}
