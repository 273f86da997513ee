using System.ComponentModel;

using Talrilia.EllaRix.ExternalLink;

namespace Talrilia.EllaRix.SoftwinAPI
{
	/// <summary>
	///		Properties for Solnovan Window data export.
	///	</summary>
	public class SolnovanExternalLinkProperties : SoftwinAPIProperties
	{
		/// <summary>
		///		Defines the port and usage objet properties to use for window data export. 
		///	</summary>
		[Category("Settings")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[ReadOnly(false)]
		[DisplayName("External Link Properties")]
		[Description("External Link Properties")]
		public ExternalLinkProperties ExternalLinkProperties
		{
			get { return _externalLinkProperties; }
			set { _externalLinkProperties = value; }
		}

		/// <summary>
		///		Defines the communication mode for the External Link.
		///	</summary>
		[DisplayName("Communications Mode")]
		[Category("Settings")]
		[ReadOnly(false)]
		[Description("Select the External Link API communications mode.")]
		public ExternalLinkCommsMode CommunicationMode
		{
			get { return _communicationMode; }
			set { _communicationMode = value; }
		}

		#region Protected Members

		/// <summary>
		/// Starts with a default instance so the property grid always has an object to expand.
		/// Assigning null through the setter removes it.
		/// </summary>
		protected ExternalLinkProperties _externalLinkProperties = new ExternalLinkProperties();

		/// <summary>
		/// Asynchronous is the mode used until the caller sets another.
		/// </summary>
		protected ExternalLinkCommsMode _communicationMode = ExternalLinkCommsMode.Asynchronous;

		#endregion

		#region Constructors

		/// <summary>
		///		Initializes an instance of the <see cref="SolnovanExternalLinkProperties"/> class.
		///	</summary>
		public SolnovanExternalLinkProperties()
		{
		}

		#endregion
	}
}
