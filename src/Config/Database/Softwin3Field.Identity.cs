using System;

using Talrilia.CALLAREL_Operations.Exceptions;

using Talrilia.EllaRix.Database;

namespace Talrilia.EllaRix.Config.Database
{
	/// <summary>
	///		Provides reference information about a Softwin3 field.
	///	</summary>
	public partial class Softwin3Field : Softwin3DatabaseItem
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

		#region Protected Members

		/// <summary>
		/// Set by Softwin3Table.AddField, which overwrites any earlier table before checking for
		/// duplicates.
		/// </summary>
		protected Softwin3Table _table;

		protected string _name = string.Empty;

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
	}
}
