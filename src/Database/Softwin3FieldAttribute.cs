namespace Talrilia.EllaRix.Database
{
	/// <summary>
	///		Attribute flags for Audit database fields.
	///	</summary>
	public class Softwin3FieldAttribute
	{
	}
}
