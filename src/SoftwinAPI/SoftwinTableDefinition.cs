using System.Data;

namespace Talrilia.EllaRix.SoftwinAPI{
	//---------------------------------------------------------------
	/// <summary>
	/// Definition of a table to open through a Softwin API.
	/// </summary>
	//---------------------------------------------------------------
	public class SoftwinTableDefinition{
		/// <summary>
		/// Table identification.
		/// </summary>
		protected string _tableID = "";

		/// <summary>
		/// Gets or sets the table identification.
		/// </summary>
		public string TableID{
			get{return _tableID;}
			set{_tableID = value;}
		}
	}

	/// <summary>
	/// Called when the records of a BeginFindRecords call have been found.
	/// </summary>
	public delegate void FindRecordsFinishEventHandler(DataTable foundRecords);
}
