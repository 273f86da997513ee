using Talrilia.CALLAREL_Operations.Exceptions;				//SolnovanInvalidParameterException
using Talrilia.EllaRix.Marshaling;
using System.ComponentModel;

namespace Talrilia.EllaRix.SoftwinAPI{
	//---------------------------------------------------------------
	/// <summary>
	/// Contains all the static properties associated with an 
	/// Solnovan Win3 client object.
	/// </summary>
	//---------------------------------------------------------------
	public class SolnovanClientProperties : SoftwinAPIProperties{
		/// <summary>
		/// RPC server name.
		/// </summary>
		protected string _rpcServerName = "";
		/// <summary>
		/// RPC default port.
		/// </summary>
		protected int _rpcDefaultPort = 2555;
		/// <summary>
		/// RPC communications mode.
		/// </summary>
		protected RPCCommsMode _rpcCommsMode;
		/// <summary>
		/// Softwin3 user name.
		/// </summary>
		protected string _softwin3UserName = "";
		/// <summary>
		/// Softwin3 user password.
		/// </summary>
		protected string _softwin3UserPassword = "";

		//---------------------------------------------------------------
		/// <summary>
		/// Gets or sets the RPC server name.
		/// </summary>
		//---------------------------------------------------------------
		[Category("RPC Connection Properties"),Description("RPC server name"),ReadOnly(false)]
		public string RPCServerName{
			// Any string is accepted, including empty; the default is an empty string.
			get{return _rpcServerName;}
			set{_rpcServerName = value;}
		}

		//---------------------------------------------------------------
		/// <summary>
		/// Gets or sets the RPC communications mode.
		/// </summary>
		//---------------------------------------------------------------
		[Category("RPC Connection Properties"),Description("RPC communications mode"),ReadOnly(false)]
		public RPCCommsMode RPCCommsMode{
			get{return _rpcCommsMode;}
			set{_rpcCommsMode = value;}
		}

		//---------------------------------------------------------------
		/// <summary>
		/// Gets or sets the RPC default port.
		/// </summary>
		//---------------------------------------------------------------
		[Category("RPC Connection Properties"),Description("RPC default port"),ReadOnly(true)]
		public int RPCDefaultPort{
			// Starts at 2555 and is shown read-only in a property grid, but the setter still
			// accepts any integer, including zero or negative values.
			get{return _rpcDefaultPort;}
			set{_rpcDefaultPort = value;}
		}

		//---------------------------------------------------------------
		/// <summary>
		/// Gets or sets the Softwin3 user name.
		/// </summary>
		//---------------------------------------------------------------
		[Category("Softwin3 Authentication Properties"),Description("Softwin3 user name"),ReadOnly(false)]
		public string Softwin3UserName{
			get{return _softwin3UserName;}
			set{_softwin3UserName = value;}
		}

		//---------------------------------------------------------------
		/// <summary>
		/// Gets or sets the Softwin3 user password.
		/// </summary>
		//---------------------------------------------------------------
		[Category("Softwin3 Authentication Properties"),Description("Softwin3 user password"),ReadOnly(false)]
		public string Softwin3UserPassword{
			// Held as plain text in memory; the getter returns it unchanged.
			get{return _softwin3UserPassword;}
			set{_softwin3UserPassword = value;}
		}		

		//---------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		//---------------------------------------------------------------
		public SolnovanClientProperties(){}
	}
}
