using Talrilia.CALLAREL_Operations.CustomCollections;

namespace Talrilia.EllaRix.Database
{
	/// <summary>
	///		Provides a collection of Softwin3 field conditions.
	///	</summary>
	public class Softwin3FieldConditionList : ItemCollection
	{
		/// <summary>
		///		Initializes an instance of the <see cref="Softwin3FieldConditionList"/> class.
		///	</summary>
		public Softwin3FieldConditionList() : base (typeof (Softwin3FieldCondition), false)
		{
		}

		/// <summary>
		///		Gets the WHERE clause of the conditions, each after the first joined by its link operator.
		///	</summary>
		/// <returns>
		///		An empty string when there are no conditions, otherwise " WHERE " and the conditions.
		///	</returns>
		public string GetFormattedQueryString()
		{
			if (Count == 0)
				return string.Empty;

			string retData = " WHERE ";
			for (int index = 0; index < Count; index++)
			{
				Softwin3FieldCondition condition = (Softwin3FieldCondition)GetItem(index);
				if (index > 0)
					retData = retData + " " + condition.LinkOperator.ToString().ToUpper() + " ";
				retData = retData + condition.GetFormattedQueryString();
			}

			return retData;
		}
	}
}
