namespace Talrilia.EllaRix.Database 
{
	/// <summary>
	/// Class containing record insert definitions for Softwin DB database
	/// </summary>
	public class Softwin3DatabaseInsert : Softwin3DatabaseCommand
	{
		#region Construction

		/// <summary>
		/// Default constructor
		/// </summary>
		public Softwin3DatabaseInsert() : base()
		{
		}

		#endregion
	}
}
