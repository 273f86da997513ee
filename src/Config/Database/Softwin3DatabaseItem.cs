namespace Talrilia.EllaRix.Config.Database
{
	/// <summary>
	///		Base of the Softwin3 database, table and field items.
	///	</summary>
	public abstract class Softwin3DatabaseItem
	{
		/// <summary>
		///		The kind of item.
		///	</summary>
		protected readonly DatabaseItemType _itemType;

		/// <summary>
		///		Initializes an instance of the <see cref="Softwin3DatabaseItem"/> class.
		///	</summary>
		protected Softwin3DatabaseItem(DatabaseItemType itemType)
		{
			_itemType = itemType;
		}
	}
}
