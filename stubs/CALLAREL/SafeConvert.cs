// Stand-in for the maker's Talrilia.CALLAREL_Operations.CustomConvert: conversions that fall back to a default.
using System;

namespace Talrilia.CALLAREL_Operations.CustomConvert
{
	/// <summary>
	/// Converts values, giving the default for null, DBNull or a value that does not convert.
	/// </summary>
	public static class SafeConvert
	{
		public static string ToString(object value, string defaultValue)
		{
			if (value == null || value is DBNull)
				return defaultValue;
			try { return Convert.ToString(value); }
			catch { return defaultValue; }
		}

		public static int ToInt32(object value, int defaultValue)
		{
			if (value == null || value is DBNull)
				return defaultValue;
			try { return Convert.ToInt32(value); }
			catch { return defaultValue; }
		}
	}
}
