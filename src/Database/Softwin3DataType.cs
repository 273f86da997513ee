using System;

namespace Talrilia.EllaRix.Database
{
	/// <summary>
	///		Data type of a Softwin3 field, made from its FIELDS.TYPE code: the name or number of a
	///		<see cref="Softwin3DataTypeEnum"/> value, any other code being unknown.
	///	</summary>
	public class Softwin3DataType
	{
		/// <summary>
		///		Code of the text data type.
		///	</summary>
		public const string TEXT = "Text";

		private readonly Softwin3DataTypeEnum _dataType = Softwin3DataTypeEnum.None;

		/// <summary>
		///		Initializes an instance of the <see cref="Softwin3DataType"/> class.
		///	</summary>
		/// <param name="typeCode">FIELDS.TYPE code of the data type.</param>
		public Softwin3DataType(string typeCode)
		{
			try { _dataType = (Softwin3DataTypeEnum)Enum.Parse(typeof(Softwin3DataTypeEnum), typeCode, true); }
			catch { }
		}

		/// <summary>
		///		Gets the SQL literal of a value: numbers as they are (NULL when empty), anything else
		///		quoted with inner quotes doubled.
		///	</summary>
		public string GetFormattedQueryDataString(string value)
		{
			if (_dataType == Softwin3DataTypeEnum.Number)
				return value.Length == 0 ? "NULL" : value;
			return "'" + value.Replace("'", "''") + "'";
		}

		/// <summary>
		///		Gets the .NET type that holds values of this data type.
		///	</summary>
		public Type GetSystemType()
		{
			switch (_dataType)
			{
				case Softwin3DataTypeEnum.Number:
					return typeof(double);
				case Softwin3DataTypeEnum.Date:
				case Softwin3DataTypeEnum.DateTime:
					return typeof(DateTime);
				case Softwin3DataTypeEnum.Object:
					return typeof(object);
				default:
					return typeof(string);
			}
		}
	}
}
