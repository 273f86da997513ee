namespace Talrilia.EllaRix.Database 
{
	/// <summary>
	/// Class containing record count definitions for Softwin DB database
	/// </summary>
	public class Softwin3DatabaseCount : Softwin3DatabaseCommand
	{
		#region Construction

		/// <summary>
		/// Default constructor
		/// </summary>
		public Softwin3DatabaseCount() : base()
		{
		}

		#endregion
	}
}
