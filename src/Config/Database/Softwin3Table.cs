using System;
using System.Collections;

using Talrilia.CALLAREL_Operations.Exceptions;

namespace Talrilia.EllaRix.Config.Database
{
	/// <summary>
	///		Provides reference information about a table in a Softwin3 database.
	///	</summary>
	public class Softwin3Table : Softwin3DatabaseItem
	{
		/// <summary>
		///		Provides the Softwin3 fields that belong to a table.
		///	</summary>
		public ArrayList FieldArray
		{ get { return _fieldArray; } }

		/// <summary>
		///		Provides the Softwin3 database that contains the table.
		///	</summary>
		public Softwin3Database Database
		{
			get { return _database; }
			internal set { _database = value; }
		}

		/// <summary>
		///		Provides the table name.
		///	</summary>
		public string Name
		{
			get { return _name; }
			internal set { _name = value; }
		}

		/// <summary>
		///		Provides the table unique identifier.
		///	</summary>
		public string ID
		{
			get { return _id; }
			internal set { _id = value; }
		}

		/// <summary>
		///		Provides the type of table.
		///	</summary>
		/// <remarks>
		///		See <see cref="DatabaseTableType"/> for a list of the valid types.
		///	</remarks>
		public DatabaseTableType TableType
		{
			get { return _tableType; }
			internal set { _tableType = value; }
		}

		/// <summary>
		///		Provides the table reference unique identifier.
		///	</summary>
		public string ReferenceID
		{
			get { return _referenceID; }
			internal set { _referenceID = value; }
		}

		#region Protected Members

		/// <summary>
		/// Null until the internal setter runs. Equals dereferences it, so a table must have a
		/// database before it is compared.
		/// </summary>
		protected Softwin3Database _database;

		protected string _name = string.Empty;

		protected string _id = string.Empty;

		protected string _referenceID = string.Empty;

		/// <summary>
		/// Holds Softwin3Field objects only. The initial capacity of 5 is just a starting size, and
		/// the list grows as fields are added.
		/// </summary>
		protected ArrayList _fieldArray = new ArrayList(5);

		protected DatabaseTableType _tableType;

		#endregion

		#region Internal Constructors

		/// <summary>
		///		Intializes an instance of the <see cref="Softwin3Table"/> class.
		///	</summary>
		internal Softwin3Table() : base(DatabaseItemType.Table)
		{
		}

		#endregion

		/// <summary>
		///		Determines whether the specified object refers to the same table.
		///	</summary>
		public override bool Equals(object obj)
		{
			// See if base class gives equality
			if (base.Equals(obj) == true)
				return true;

			// Check that the object is a valid Softwin3Table object
			if ((obj == null) || (obj.GetType() != typeof(Softwin3Table)))
				return false;

			// Reference the object
			Softwin3Table otherTable = (Softwin3Table)obj;

			// Check the database
			if (_database.Equals(otherTable.Database) != true)
				return false;

			// Check name
			if (string.Compare(_name, otherTable.Name,true) != 0)
				return false;

			// Two tables are equal when they share a database and their names match ignoring case,
			// so "Orders" and "ORDERS" in the same database compare equal. A null _database throws
			// here instead of returning false.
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
			// Equal tables can give different hash codes because the base hash does not use the
			// case-insensitive name. Do not use tables as hash keys on the strength of Equals
			// alone.
			return base.GetHashCode ();
		}

		/// <summary>
		///		Converts the value of this instance to a <see cref="string"/>.
		///	</summary>
		/// <returns>
		///		The return value is a string that describes a <see cref="Softwin3Table"/> object.
		///	</returns>
		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		///		Adds the specified field to internal array.
		///	</summary>
		/// <param name="field">
		///		Softwin3 field to add.
		///	</param>
		/// <exception cref="SolnovanInvalidParameterException">
		///		Thrown if the <paramref name="field"/> argument is a null reference.
		///	</exception>
		public void AddField(Softwin3Field field)
		{
			// Validation
			if (field == null)
				throw new SolnovanInvalidParameterException("field", null, Environment.StackTrace);

			// Make sure the field looks to the correct table
			field.Table = this;

			// See if the object already exists
			if (this.HasField(field) == true)
				throw new SolnovanException("Field already exists in array", field.Name, Environment.StackTrace);

			// Add to the array
			_fieldArray.Add(field);
		}

		/// <summary>
		///		Performs a search of the array for the specified field.
		///	</summary>
		/// <param name="field">
		///		Field to search for.
		///	</param>
		/// <returns>
		///		<b>True</b> if the specified field exists in array. Otherwise <b>false</b>.
		///	</returns>
		/// <exception cref="SolnovanInvalidParameterException">
		///		Thrown if the <paramref name="field"/> argument is a null reference.
		///	</exception>
		public bool HasField(Softwin3Field field)
		{
			// Validation
			if (field == null)
				throw new SolnovanInvalidParameterException("field", null, Environment.StackTrace);

			// Search each field for a match
			foreach (Softwin3Field arrayField in _fieldArray)
			{
				// See if we have a match
				if (arrayField.Equals(field) == true)
				{
					// Matching uses Softwin3Field.Equals, so a field with the same table and a
					// name that differs only by case counts as already present.
					return true;
				}
			}

			return false;
		}

		/// <summary>
		///		Performs a search of the field array for the specified Softwin3 field.
		///	</summary>
		/// <param name="fieldName">
		///		Name of Softwin3 field to search for.
		///	</param>
		/// <returns>
		///		A reference to the specified Softwin3 field if found. Otherwise a null reference
		///		is returned.
		///	</returns>
		/// <exception cref="SolnovanInvalidParameterException">
		///		Thrown if the <paramref name="fieldName"/> argument is a null reference or
		///		<see cref="string.Empty"/>.
		///	</exception>
		public Softwin3Field FindField(string fieldName)
		{
			// Validation
			if ((fieldName == null) || (fieldName == string.Empty))
				throw new SolnovanInvalidParameterException("fieldName", fieldName, Environment.StackTrace);

			// Search each field for a match
			foreach (Softwin3Field arrayField in _fieldArray)
			{
				// See if we have a match
				if (string.Compare(arrayField.Name,fieldName, true) == 0)
				{
					// Names compare ignoring case, and the first match in insertion order wins.
					return arrayField;
				}
			}

			return null;
		}

		/// <summary>
		///		Performs a search of the field array for the specified Softwin3 field.
		///	</summary>
		/// <param name="id">
		///		Identifier of Softwin3 field to search for.
		///	</param>
		/// <returns>
		///		A reference to the specified Softwin3 field if found. Otherwise a null reference
		///		is returned.
		///	</returns>
		/// <exception cref="SolnovanInvalidParameterException">
		///		Thrown if the <paramref name="id"/> argument is a null reference or <see cref="string.Empty"/>.
		///	</exception>
		public Softwin3Field FindFieldByID(string id)
		{
			// Validation
			if ((id == null) || (id == string.Empty))
				throw new SolnovanInvalidParameterException("id", id, Environment.StackTrace);

			// Search each field for a match
			foreach (Softwin3Field arrayField in _fieldArray)
			{
				// See if we have a match
				if (string.Compare(arrayField.ID, id, true) == 0)
				{
					// IDs also compare ignoring case, so "ab1" finds a field stored as "AB1".
					return arrayField;
				}
			}

			return null;
		}
	}
}
