namespace Talrilia.EllaRix.Database 
{
	/// <summary>
	/// Class containing update definitions for Softwin DB database
	/// </summary>
	public class Softwin3DatabaseUpdate : Softwin3DatabaseCommand
	{
		#region Construction

		/// <summary>
		/// Default constructor
		/// </summary>
		public Softwin3DatabaseUpdate() : base()
		{
		}

		#endregion
	}
}
