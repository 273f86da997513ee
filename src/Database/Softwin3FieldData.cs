using System;
using Talrilia.CALLAREL_Operations.Exceptions;	//SolnovanException
using Talrilia.EllaRix.Config.Database;	//Field

namespace Talrilia.EllaRix.Database{
	//---------------------------------------------------------------
	/// <summary>
	/// These data store the field information as well as the field
	/// data themselves for a given field in the database. The data is
	/// stored as a Variant type.
	/// </summary>
	//---------------------------------------------------------------
	public class Softwin3FieldData{
		/// <summary>
		/// Database configuration field instance.
		/// </summary>
		protected readonly Softwin3Field _field = null;
		/// <summary>
		/// Field data value.
		/// </summary>
		protected object _data = "";

		#region Constructor(Softwin3Field field, object data)
		//---------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="field">Database configuration field instance.</param>
		/// <param name="data">Field data value.</param>
		/// <remarks>
		/// Throws Solnovan exceptions.
		/// </remarks>
		//---------------------------------------------------------------
		public Softwin3FieldData(Softwin3Field field, object data){
			if(field == null){throw new SolnovanInvalidParameterException("field", null, Environment.StackTrace);}
			_field = field;
			Data = data;
		}
		#endregion

		#region Method: GetFormattedQueryDataString
		//---------------------------------------------------------------
		/// <summary>
		/// Generates a formatted database query string from the current
		/// data value.
		/// </summary>
		/// <returns>SQL search data string.</returns>
		/// <remarks>
		/// Throws Solnovan exceptions.
		/// </remarks>
		//---------------------------------------------------------------
		public string GetFormattedQueryDataString(){
			return _field.DataType.GetFormattedQueryDataString(Convert.ToString(_data));
		}
		#endregion

		/// <summary>
		/// Gets the database configuration field instance.
		/// </summary>
		public Softwin3Field Field{get{return _field;}}
		/// <summary>
		/// Gets or sets the field data value.
		/// </summary>
		public object Data{
			get{return _data;}
			set{
				try{Convert.ToString(value);}
				catch{throw new SolnovanException("Value can not be converted to System.String", Environment.StackTrace);}
				_data = value;
			}
		}
	}
}
