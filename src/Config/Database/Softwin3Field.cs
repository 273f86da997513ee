using System;
using Talrilia.CALLAREL_Operations;				//Constants, SolnovanMessageArgs
using Talrilia.CALLAREL_Operations.Exceptions;	//SolnovanInvalidParameterException, SolnovanException
using Talrilia.CALLAREL_Operations.CustomConvert;	//SafeConvert
using Talrilia.EllaRix.Platform;		//Win32ReturnCode
using Talrilia.EllaRix.Database;		//Softwin3FieldAttribute

namespace Talrilia.EllaRix.Config.Database{
	//---------------------------------------------------------------
	/// <summary>
	/// Stores the configuration items in a row of the FIELDS collection
	/// for a given table. A field is defined as the name of a defined
	/// column in the database. 
	/// </summary>
	//---------------------------------------------------------------
	public partial class Softwin3Field: Softwin3DatabaseItem{
		//Protected data members.
		/// <summary>
		/// ID of field.
		/// </summary>
		protected string _id = "";
		/// <summary>
		/// For Native tables this contains the code that identifies
		/// the type of data for this field.
		/// </summary>
		protected Softwin3DataType _dataType = new Softwin3DataType(Softwin3DataType.TEXT);
		/// <summary>
		/// Attribute flags for Audit database fields.
		/// </summary>
		protected Softwin3FieldAttribute _attribute = new Softwin3FieldAttribute();
		/// <summary>
		/// This contains the maximum length of the field.
		/// </summary>
		protected int _size = 0;
		/// <summary>
		/// Default value for field when adding records.
		/// </summary>
		protected string _default = "";
		/// <summary>
		/// If indexed this is the index position of the field.
		/// </summary>
		protected int _index = 0;
		/// <summary>
		/// Contains the string to be displayed as a hint on the Edit
		/// Choice Screen for this field.
		/// </summary>
		protected string _description = "";
		/// <summary>
		/// Reference ID to use in searches, if ref ID doesn't exist.
		/// This is primarily for the status field.</summary>
		protected string _referenceID = "";

		#region Constructor: Softwin3Field()
		//---------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		//---------------------------------------------------------------
		internal Softwin3Field():base(DatabaseItemType.Field){}
		#endregion

		//================================
		// Public methods and data members
		//================================
		#region Method: GetHashCode
		//---------------------------------------------------------------
		/// <summary>
		/// Gets the database item hashcode.
		/// </summary>
		/// <returns>Hashcode</returns>
		//---------------------------------------------------------------
		public override int GetHashCode(){
			// Equality is by name and table, while the hash comes from the base class, so the two
			// may not agree in hashed collections.
			return base.GetHashCode();
		}
		#endregion

		#region Method: ToString
		/// <summary>
		/// Returns the name of the field.
		/// </summary>
		/// <returns>Field name.</returns>
		public override string ToString(){
			return Name;
		}
		#endregion

		/// <summary>
		/// ID of field.
		/// </summary>
		public string ID{
			get{return _id;}
			set{_id = value;}
		}
		/// <summary>
		/// For Native tables this contains the code that identifies
		/// the type of data for this field.
		/// </summary>
		public Softwin3DataType DataType{
			get{return _dataType;}
			set{_dataType = value;}
		}
		/// <summary>
		/// Attribute flags for Audit database fields.
		/// </summary>
		public Softwin3FieldAttribute Attribute{
			get{return _attribute;}
			set{_attribute = value;}
		}
		/// <summary>
		/// This contains the maximum length of the field.
		/// </summary>
		public int Size{
			get{return _size;}
			set{_size = value;}
		}
		/// <summary>
		/// Default value for field when adding records.
		/// </summary>
		public string Default{
			get{return _default;}
			set{_default = value;}
		}
		/// <summary>
		/// If indexed this is the index position of the field.
		/// </summary>
		public int Index{
			get{return _index;}
			set{_index = value;}
		}
		/// <summary>
		/// Contains the string to be displayed as a hint on the Edit
		/// Choice Screen for this field.
		/// </summary>
		public string Description{
			get{return _description;}
			set{_description = value;}
		}
		/// <summary>
		/// Reference ID to use in searches and validations.
		/// This is primarily for the status field.</summary>
		public string ReferenceID{
			get{return _referenceID;}
			set{_referenceID = value;}
		}
	}
}
