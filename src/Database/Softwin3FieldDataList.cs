using System;
using System.Data;

using Talrilia.CALLAREL_Operations.CustomCollections;
using Talrilia.CALLAREL_Operations.Exceptions;

using Talrilia.EllaRix.Config.Database;

namespace Talrilia.EllaRix.Database
{
	/// <summary>
	///		Provides a collection of Softwin3 field data definitions.
	///	</summary>
	public class Softwin3FieldDataList : ItemCollection
	{
		#region Constructors

		/// <summary>
		///		Initializes an instance of the <see cref="Softwin3FieldDataList"/> class.
		///	</summary>
		public Softwin3FieldDataList() : base (typeof (Softwin3FieldData), false)
		{
		}

		#endregion

		/// <summary>
		///		Creates a <see cref="DataTable"/> that where each field is represented as a column.
		///	</summary>
		/// <returns>
		///		A <see cref="DataTable"/> where each field is defined as a column.
		///	</returns>
		public DataTable CreateDataTableContainer()
		{
			DataTable retData = new DataTable();

			// Loop through each field
			foreach (Softwin3FieldData fieldData in this)
			{
				// Create a column
				retData.Columns.Add(fieldData.Field.Name, fieldData.Field.DataType.GetSystemType());
			}

			return retData;
		}

		/// <summary>
		///		Performs a search of the list to see if it contains the specified Softwin3 field.
		///	</summary>
		/// <param name="softwin3Field">
		///		Softwin3 field to search for.
		///	</param>
		/// <returns>
		///		<b>True</b> if the Softwin3 field was found, otherwise <b>false</b>.
		///	</returns>
		/// <exception cref="SolnovanInvalidParameterException">
		///		Thrown if the <paramref name="softwin3Field"/> argument is a null reference.
		///	</exception>
		public bool HasSoftwin3Field (Softwin3Field softwin3Field)
		{
			// Validation
			if (softwin3Field == null)
				throw new SolnovanInvalidParameterException("softwin3Field", null, Environment.StackTrace);

			// Search each element for a match
			foreach (Softwin3FieldData fieldData in this)
			{
				// Check for a match
				if (fieldData.Field.Equals(softwin3Field) == true)
					return true;
			}

			return false;
		}
	}
}
