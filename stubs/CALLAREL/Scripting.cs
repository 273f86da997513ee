// Stand-in for the maker's Talrilia.CALLAREL_Database.Scripting: SQL comparison text.
namespace Talrilia.CALLAREL_Database.Scripting
{
	public enum SqlCompareOperator
	{
		Equal,
		NotEqual,
		LessThan,
		LessThanOrEqual,
		GreaterThan,
		GreaterThanOrEqual,
		Like
	}

	public enum SqlLogicalOperator
	{
		And,
		Or
	}

	/// <summary>
	/// Builds SQL text.
	/// </summary>
	public static class ScriptSupport
	{
		private static readonly string[] _compareSymbols = { "=", "<>", "<", "<=", ">", ">=", "LIKE" };

		public static string GetComparisonQueryString(string fieldName, string operand, SqlCompareOperator compareOperator)
		{
			return string.Format("{0} {1} {2}", fieldName, _compareSymbols[(int)compareOperator], operand);
		}
	}
}
