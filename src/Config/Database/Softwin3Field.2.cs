using System;

using Talrilia.CALLAREL_Operations.Exceptions;

using Talrilia.EllaRix.Database;

namespace Talrilia.EllaRix.Config.Database
{
	/// <summary>
	///		Provides reference information about a Softwin3 field.
	///	</summary>
	public class Softwin3Field : Softwin3DatabaseItem
	{
		/// <summary>
		///		Provides the field name.
		///	</summary>
		public string Name
		{
			get { return _name; }
			internal set { _name = value; }
		}

		/// <summary>
		///		Provides the Softwin3 table that the field is defined in.
		///	</summary>
		public Softwin3Table Table
		{
			get { return _table; }
			internal set { _table = value; }
		}

		/// <summary>
		///		Provides the data type for the field.
		///	</summary>
		public Softwin3DataType DataType
		{
			get { return _dataType; }
			internal set { _dataType = value; }
		}

		/// <summary>
		///		Provides the unique string identifier for the field.
		///	</summary>
		public string ID
		{
			get { return _id; }
			internal set { _id = value; }
		}

		/// <summary>
		///		Provides the field data size.
		///	</summary>
		public int Size
		{
			get { return _size; }
			internal set { _size = value; }
		}

		/// <summary>
		///		Provides the table reference unique identifier.
		///	</summary>
		public string ReferenceID
		{
			get { return _referenceID; }
			internal set { _referenceID = value; }
		}

		/// <summary>
		///		Provides the default value.
		///	</summary>
		public string Default
		{
			get { return _default; }
			internal set { _default = value; }
		}

		/// <summary>
		///		Provides the field index.
		///	</summary>
		public int Index
		{
			get { return _index; }
			internal set { _index = value; }
		}

		/// <summary>
		///		Provides the field description.
		///	</summary>
		public string Description
		{
			get { return _description; }
			internal set { _description = value; }
		}

		#region Protected Members

		/// <summary>
		/// Set by Softwin3Table.AddField, which overwrites any earlier table before checking for
		/// duplicates.
		/// </summary>
		protected Softwin3Table _table;

		protected string _name = string.Empty;

		protected Softwin3DataType _dataType;

		protected string _id = string.Empty;

		protected int _size;

		protected string _default = string.Empty;

		protected int _index;

		protected string _description = string.Empty;

		protected string _referenceID = string.Empty;

		#endregion

		#region Constructors

		/// <summary>
		///		Initializes an instance of the <see cref="Softwin3Field"/> class.
		///	</summary>
		internal Softwin3Field() : base(DatabaseItemType.Field)
		{
		}

		#endregion

		/// <summary>
		///		Determines whether the specified object refers to the same field.
		///	</summary>
		public override bool Equals(object obj)
		{
			// See if base class gives equality
			if (base.Equals(obj) == true)
				return true;

			// Check that the object is a valid Softwin3Field object
			if ((obj == null) || (obj.GetType() != typeof(Softwin3Field)))
				return false;

			// Reference the object
			Softwin3Field otherField = (Softwin3Field)obj;

			// Check the table
			if (_table.Equals(otherField.Table) != true)
				return false;

			// Check name
			if (string.Compare(_name, otherField.Name,true) != 0)
				return false;

			// Fields are equal when they belong to equal tables and their names match ignoring
			// case. A null _table throws instead of returning false.
			return true;
		}

		/// <summary>
		///		Generates a hash code for the instance.
		///	</summary>
		/// <returns>
		///		A hash code for the current instance.
		///	</returns>
		public override int GetHashCode()
		{
			// The base hash ignores the case-insensitive name, so fields that are equal here may
			// hash differently in hash-based collections.
			return base.GetHashCode ();
		}

		/// <summary>
		///		Converts the value of this instance to a <see cref="string"/>.
		///	</summary>
		/// <returns>
		///		The return value is a string that describes a <see cref="Softwin3Field"/> object.
		///	</returns>
		public override string ToString()
		{
			return Name;
		}
	}
}
