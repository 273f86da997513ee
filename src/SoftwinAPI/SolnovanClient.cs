namespace Talrilia.EllaRix.SoftwinAPI
{	
	/// <summary>
	/// Class implementing Softwin API using Solnovan CALLAREL_Client interface
	/// Not implemented
	/// </summary>
	public class SolnovanClient : SoftwinAPI
	{
		#region Construction
		/// <summary>
		/// Default constructor
		/// </summary>
		public SolnovanClient() : base()
		{
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Starts the API
		/// </summary>
		public override void StartAPI()
		{
		
		}

		#endregion
	}
}
