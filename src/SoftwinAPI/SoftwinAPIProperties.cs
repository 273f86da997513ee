using System;
using Talrilia.CALLAREL_Operations;					//Constants, SolnovanMessageArgs, SolnovanException
using Talrilia.CALLAREL_Operations.Exceptions;		//SolnovanException
using Talrilia.CALLAREL_Operations.Serialize;			//ObjectProperties

namespace Talrilia.EllaRix.SoftwinAPI{
	//---------------------------------------------------------------
	/// <summary>
	/// Abstract base class for Softwin API properties classes.
	/// </summary>
	//---------------------------------------------------------------
	public abstract class SoftwinAPIProperties : ObjectProperties{
		/// <summary>
		/// Solnovan Win3 API to use for system interface.
		/// </summary>
		protected SoftwinAPIType _apiType;

		/// <summary>
		/// Gets or sets the Softwin API to use for system interface.
		/// </summary>
		[System.ComponentModel.Category("Settings")]
		[System.ComponentModel.DisplayName("API Type")]
		[System.ComponentModel.Description("Type of Softwin API used for systems interface.")]
		[System.ComponentModel.ReadOnly(true)]
		public SoftwinAPIType APIType{
			// The value is only stored; nothing here checks it against the types that
			// Softwin3Support can create.
			get{return _apiType;}
			set{_apiType = value;}
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		protected SoftwinAPIProperties(){}
	}
}
