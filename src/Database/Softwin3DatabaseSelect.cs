using System;

using Talrilia.CALLAREL_Operations.Exceptions;

namespace Talrilia.EllaRix.Database
{
	/// <summary>
	///		Provides a representation of a SQL SELECT statement.
	///	</summary>
	public class Softwin3DatabaseSelect : Softwin3DatabaseCommand
	{
		#region Constructors

		/// <summary>
		///		Initializes an instance of the <see cref="Softwin3DatabaseSelect"/> class.
		///	</summary>
		public Softwin3DatabaseSelect()
		{
		}

		#endregion

		/// <summary>
		///		Generates the query string for transmission to SQL server.
		///	</summary>
		/// <returns>
		///		A string containing the SQL command.
		///	</returns>
		public override string GetQueryString()
		{
			// Start with an initial statement
			string retData = "SELECT ";

			// Append each field
			try
			{
				// An empty FieldDataList yields "SELECT  FROM x" with no columns. Each name after
				// the first gets a leading comma, so two fields give "SELECT A,B".
				for (int index = 0; index < FieldDataList.Count; index++)
				{
					// Reference the field
					Softwin3FieldData fieldData = (Softwin3FieldData)FieldDataList.GetItem(index);

					// Append the field
					retData = retData + fieldData.Field.Name;

					// Append a comma for each additional data field
					if (index < (FieldDataList.Count - 1))
						retData = retData + ",";
				}
			}
			catch
			{
				// Any failure, including a null Field, is replaced by this exception and the
				// original cause is dropped.
				throw new SolnovanException("Error inserting fields to SQL command", Environment.StackTrace);
			}

			// Append the table to query the data from
			retData = retData + string.Format(" FROM {0}", Table.Name);

			// Append conditions to the SQL statement
			try
			{
				// Whatever this returns is appended directly after the table name, so any spacing
				// before a WHERE clause has to come from the condition list.
				retData = retData + ConditionList.GetFormattedQueryString();
			}
			catch
			{
				throw new SolnovanException("Error inserting conditions to SQL command", Environment.StackTrace);
			}

			return retData;
		}
	}
}
