// Stand-in for the maker's Talrilia.CALLAREL_Operations.CustomCollections: typed item lists.
using System;
using System.Collections;
using Talrilia.CALLAREL_Operations.Exceptions;

namespace Talrilia.CALLAREL_Operations.CustomCollections
{
	/// <summary>
	/// List of items of one type, kept in insertion order or, when sorted, in ascending order.
	/// </summary>
	public class ItemCollection : IEnumerable
	{
		protected readonly Type _itemType;
		protected readonly bool _sorted;
		protected ArrayList _items = new ArrayList();

		public ItemCollection(Type itemType, bool sorted)
		{
			_itemType = itemType;
			_sorted = sorted;
		}

		public int Count
		{
			get { return _items.Count; }
		}

		public object GetItem(int index)
		{
			return _items[index];
		}

		public void Add(object item)
		{
			if (!_itemType.IsInstanceOfType(item))
				throw new SolnovanInvalidParameterException("item", item, Environment.StackTrace);
			if (!_sorted)
			{
				_items.Add(item);
				return;
			}
			int index = _items.BinarySearch(item);
			_items.Insert(index < 0 ? ~index : index, item);
		}

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}

	/// <summary>
	/// List of strings.
	/// </summary>
	public class StringCollection : ItemCollection
	{
		public StringCollection(bool sorted) : base(typeof(string), sorted) {}
	}
}
