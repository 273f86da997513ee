// Stand-in for the maker's Talrilia.CALLAREL_Operations.Serialize: property sets of configurable objects.
namespace Talrilia.CALLAREL_Operations.Serialize
{
	/// <summary>
	/// Base of the property sets that objects hand out and take back.
	/// </summary>
	public abstract class ObjectProperties
	{
	}

	/// <summary>
	/// An object configured through a property set.
	/// </summary>
	public interface IObjectProperties
	{
		ObjectProperties GetProperties();

		void SetProperties(ObjectProperties properties);
	}
}
