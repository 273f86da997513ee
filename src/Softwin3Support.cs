using System;
using Talrilia.CALLAREL_Operations.Exceptions;			//SolnovanInvalidParameterException, SolnovanException
using Talrilia.EllaRix.SoftwinAPI;				//SoftwinAPIType, SolnovanExternalLink
using Talrilia.EllaRix.Config;					//Softwin3Config
using Talrilia.EllaRix.Config.Database;			//Softwin3Field

namespace Talrilia.EllaRix{
	//---------------------------------------------------------------
	/// <summary>
	/// General support methods for the Softwin3 interface.
	/// </summary>
	//---------------------------------------------------------------
	public class Softwin3Support{
		#region Method: GetSoftwinAPITypes
		//---------------------------------------------------------------
		/// <summary>
		/// Gets the display names of the available Softwin API types.
		/// </summary>
		/// <returns>Array of API type names.</returns>
		//---------------------------------------------------------------
		public static string[] GetSoftwinAPITypes(){
			// Keep this list in step with the cases in CreateSoftwinAPI.
			string[] apiTypes = new string[1];
			apiTypes[0] = "Solnovan External Link";
			return apiTypes;
		}
		#endregion

		#region Method: CreateSoftwinAPI
		//---------------------------------------------------------------
		/// <summary>
		/// Creates the Softwin API object for the specified API type.
		/// </summary>
		/// <param name="type">API type.</param>
		/// <returns>Softwin API object.</returns>
		/// <remarks>
		/// Throws Solnovan Exceptions.
		/// </remarks>
		//---------------------------------------------------------------
		public static SoftwinAPI.SoftwinAPI CreateSoftwinAPI(SoftwinAPIType type){
			switch(type){
				case SoftwinAPIType.SolnovanExternalLinkAPI:
					return new SolnovanExternalLink();
			}
			// Any enum value without a case, including a value cast from an integer, ends here.
			throw new SolnovanException("Unknown SoftwinAPIType", Convert.ToInt32(type), Environment.StackTrace);
		}
		#endregion

		#region Method: GetSoftwinAPIType
		//---------------------------------------------------------------
		/// <summary>
		/// Gets the API type for the specified Softwin API object type.
		/// </summary>
		/// <param name="objectType">Type derived from SoftwinAPI.</param>
		/// <returns>API type.</returns>
		/// <remarks>
		/// Throws Solnovan Exceptions.
		/// </remarks>
		//---------------------------------------------------------------
		public static SoftwinAPIType GetSoftwinAPIType(Type objectType){
			if(objectType == null){throw new SolnovanInvalidParameterException("objectType", null, Environment.StackTrace);}
			// Passing the base type itself fails this test, because IsSubclassOf excludes the type
			// itself.
			if(!objectType.IsSubclassOf(typeof(SoftwinAPI.SoftwinAPI))){
				throw new SolnovanException("Type not derived from SoftwinAPI", objectType, Environment.StackTrace);}

			if(objectType == typeof(SolnovanExternalLink)){return SoftwinAPIType.SolnovanExternalLinkAPI;}
			throw new SolnovanException("Unhandled object type", objectType, Environment.StackTrace);
		}
		#endregion

		#region Method: GetAuditDatabaseDateTime
		//---------------------------------------------------------------
		/// <summary>
		/// Extracts the date of an audit database from its file name,
		/// which ends with the date as YYMMDD followed by the extension.
		/// </summary>
		/// <param name="fileName">Audit database file name.</param>
		/// <returns>Audit date.</returns>
		/// <remarks>
		/// Throws Solnovan Exceptions.
		/// </remarks>
		//---------------------------------------------------------------
		public static DateTime GetAuditDatabaseDateTime(string fileName){
			if(fileName == null || fileName.Length == 0){
				throw new SolnovanInvalidParameterException("fileName", fileName, Environment.StackTrace);}

			// The date sits just before a four-character extension. For example, "AUD240315.mdb"
			// gives year 2024, month 03, day 15. Only years 2000 to 2099 can be represented, and
			// names shorter than 10 characters throw.
			int year = 2000 + Convert.ToInt32(fileName.Substring(fileName.Length - 10, 2));
			int month = Convert.ToInt32(fileName.Substring(fileName.Length - 8, 2));
			int day = Convert.ToInt32(fileName.Substring(fileName.Length - 6, 2));
			return new DateTime(year, month, day);
		}
		#endregion

		#region Method: GetDefaultValue_Access
		//---------------------------------------------------------------
		/// <summary>
		/// Gets the default value of a field as an Access expression,
		/// replacing field ID references with the referenced field name.
		/// </summary>
		/// <param name="field">Field to get the default value for.</param>
		/// <returns>Access default value expression.</returns>
		/// <remarks>
		/// Throws Solnovan Exceptions.
		/// </remarks>
		//---------------------------------------------------------------
		public static string GetDefaultValue_Access(Softwin3Field field){
			if(field == null){throw new SolnovanInvalidParameterException("field", null, Environment.StackTrace);}

			// Trim runs before the empty check, so a blank default gives the SQL literal NULL.
			string defaultValue = field.Default.Trim();
			if(defaultValue == null || defaultValue.Length == 0){return "NULL";}

			//Find the referenced field ID
			int startIndex = defaultValue.IndexOf("~") + 1;
			if(startIndex <= 0){return defaultValue;}
			// The field ID runs from just after "~" to the next space or the end of the text. For
			// "Item ~F12 x", startIndex is 6 and endIndex is 8, so the ID is "F12".
			int endIndex = defaultValue.IndexOf(" ", startIndex) - 1;
			if(endIndex < 0){endIndex = defaultValue.Length - 1;}
			string fieldID = defaultValue.Substring(startIndex, endIndex - startIndex + 1);

			//Load the referenced field
			Softwin3Field referenceField = Softwin3Config.GlobalInstance.FindFieldByID(fieldID);
			if(referenceField == null){throw new SolnovanException("Invalid field ID", fieldID, Environment.StackTrace);}

			//Only the field reference
			if(String.Compare(defaultValue, string.Format("~{0}", fieldID), false) == 0){
				return string.Format("[{0}]", referenceField.Name);
			}

			//Quote the text after the reference
			if(endIndex != defaultValue.Length - 1){
				// The trailing quotes go in first, so that the positions before the reference are
				// still valid for the later insertions.
				defaultValue = defaultValue.Insert(defaultValue.Length, "'");
				defaultValue = defaultValue.Insert(endIndex + 1, " & '");
			}
			//Quote the text before the reference
			if(startIndex != 1){
				defaultValue = defaultValue.Insert(startIndex - 1, "' & ");
				defaultValue = defaultValue.Insert(0, "'");
			}
			// Every occurrence of the reference is replaced, not only the first one.
			return defaultValue.Replace(string.Format("~{0}", fieldID), string.Format("[{0}]", referenceField.Name));
		}
		#endregion

		//---------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		//---------------------------------------------------------------
		public Softwin3Support(){}
	}
}
