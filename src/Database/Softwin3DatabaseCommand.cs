using System;

using Talrilia.CALLAREL_Operations.Exceptions;

using Talrilia.EllaRix.Config.Database;

namespace Talrilia.EllaRix.Database
{
	/// <summary>
	///		Base of the Softwin3 database commands: the table, its field data and the conditions.
	///	</summary>
	public abstract class Softwin3DatabaseCommand
	{
		/// <summary>
		///		Provides the table that the command works on.
		///	</summary>
		public Softwin3Table Table
		{
			get { return _table; }
			set { _table = value; }
		}

		/// <summary>
		///		Provides the field data of the command.
		///	</summary>
		public Softwin3FieldDataList FieldDataList
		{ get { return _fieldDataList; } }

		/// <summary>
		///		Provides the conditions of the command.
		///	</summary>
		public Softwin3FieldConditionList ConditionList
		{ get { return _conditionList; } }

		#region Protected Members

		protected Softwin3Table _table;

		protected Softwin3FieldDataList _fieldDataList = new Softwin3FieldDataList();

		protected Softwin3FieldConditionList _conditionList = new Softwin3FieldConditionList();

		#endregion

		/// <summary>
		///		Initializes an instance of the <see cref="Softwin3DatabaseCommand"/> class.
		///	</summary>
		protected Softwin3DatabaseCommand()
		{
		}

		/// <summary>
		///		Generates the query string for transmission to SQL server.
		///	</summary>
		/// <exception cref="SolnovanException">
		///		Thrown by a command that has no query string of its own.
		///	</exception>
		public virtual string GetQueryString()
		{
			throw new SolnovanException("Query string not supported by this command", GetType().Name, Environment.StackTrace);
		}
	}
}
