using System;
using System.Collections;
using System.Collections.Generic;

namespace Telbebex.Core.Helpers
{
	public static class ListExtension
	{
		/// <summary>
		/// Returns the next item in the list or null if list is empty.	
		/// </summary>
		/// <typeparam name="T">Type(class) of item in generic list</typeparam>
		/// <param name="list">List to search for the next item</param>
		/// <param name="currentItem">Current item reffering for searching the next item</param> 
		/// <exception cref="InvalidOperationException">Item passed as currentItem does not belong to the provided list</exception>
		/// <returns>Null or next item from the list</returns>
		public static T GetNext<T>(this IList<T> list, T currentItem) where T : class
		{
			var item = GetNextBase(list as IList, currentItem);
			return item as T;
		}
		public static object GetNext(this IList list, object currentItem)
		{
			return GetNextBase(list, currentItem);
		}

		private static object GetNextBase(this IList list, object currentItem)
		{
			if (list.Count == 0)
				return null;

			if (currentItem == null)
				return list[0];

			int index = list.IndexOf(currentItem);
			if (index < 0)
				throw new InvalidOperationException("ListExtension.GetNext(): The item passed as current item does not belong to this list!");

			// Wraps around: after the last item comes the first.
			if (index < list.Count - 1)
				return list[index + 1];
			else
				return list[0];
		}

		/// <summary>
		/// Returns the previous item in the list or null if list has less than two items.	
		/// </summary>
		/// <typeparam name="T">Type(class) of item in generic list</typeparam>
		/// <param name="list">List to search for the previous item</param>
		/// <param name="currentItem">Current item reffering for searching the previous item</param> 
		/// <returns>Null or previous item from the list</returns>
		public static T GetPrevious<T>(this IList<T> list, T currentItem) where T : class
		{
			var item = GetPreviousBase(list as IList, currentItem);
			return item as T;
		}
		public static object GetPrevious(this IList list, object currentItem)
		{
			return GetPreviousBase(list, currentItem);
		}

		private static object GetPreviousBase(IList list, object currentItem)
		{
			// Lists with fewer than two items have no previous item.
			if (list.Count == 0 || list.Count == 1)
				return null;

			if (currentItem == null)
				return list[0];

			int index = list.IndexOf(currentItem);
			if (list.Contains(currentItem))
			{
				if (index < 0)
					throw new InvalidOperationException("ListExtension.GetNext(): The item passed as current item does not belong to this list!");

				// Wraps around: before the first item comes the last.
				if (index != 0)
					return list[index - 1];
				else
					return list[list.Count - 1];
			}
			else
				return list[list.Count - 1];
		}

		/// <summary>
		/// Kill`em all!
		/// </summary>
		/// <param name="list"></param>
		public static void RemoveAll(this IList list)
		{
			// Removing from the end avoids shifting remaining items.
			while (list.Count > 0)
				list.RemoveAt(list.Count - 1);
		}

		/// <summary>
		/// Премахва елементите на зададените индекси.
		/// </summary>
		/// <param name="list"></param>
		/// <param name="indexes">Индекси за триене в обратен ред. т.е. в низходящ ред.</param>
		public static void RemoveAll(this IList list, int[] indexes)
		{
			// Indexes must be in descending order; ascending order shifts later items and removes
			// the wrong ones or runs out of range.
			foreach (int index in indexes)
				list.RemoveAt(index);
		}
	}
}
