/*
 * An ObservableCollection that sorts in place by a key, either ascending or descending or with a
 * custom comparer. It reorders with Move calls instead of replacing the contents, so each step
 * raises a move notification and bound views keep the same collection instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SolreVia
{
    public class SortableObservableCollection<T> : ObservableCollection<T>
    {
        public SortableObservableCollection(List<T> list)
            : base(list) { }

        public SortableObservableCollection(IEnumerable<T> collection)
            : base(collection) { }

        public SortableObservableCollection() : base() { }

        /// <summary>
        /// Any direction value other than Ascending or Descending matches no case, and the order is
        /// left unchanged.
        /// </summary>
        public void Sort<TKey>(Func<T, TKey> keySelector, System.ComponentModel.ListSortDirection direction)
        {
            switch (direction)
            {
                // 根据正序取得新集合
                case System.ComponentModel.ListSortDirection.Ascending:
                    {
                        ApplySort(Items.OrderBy(keySelector));
                        break;
                    }
                // 根据倒序取得新集合
                case System.ComponentModel.ListSortDirection.Descending:
                    {
                        ApplySort(Items.OrderByDescending(keySelector));
                        break;
                    }
            }
        }
        // 重载
        public void Sort<TKey>(Func<T, TKey> keySelector, IComparer<TKey> comparer)
        {
            // This is always ascending. The comparer decides key order, so passing a reversed
            // comparer gives descending.
            ApplySort(Items.OrderBy(keySelector, comparer));
        }
        /// <summary>
        /// Each item in sorted order is moved from its current index to its target index. For [C,
        /// A, B]: A moves 1→0 giving [A, C, B], B moves 2→1 giving [A, B, C], and C moves 2→2.
        /// Items before the current one are already in place, so later moves never disturb them.
        /// </summary>
        private void ApplySort(IEnumerable<T> sortedItems)
        {
            // The sorted sequence is materialized first because OrderBy is lazy over Items, and
            // Move changes Items during the loop.
            var sortedItemsList = sortedItems.ToList();

            foreach (var item in sortedItemsList)
            {
                // Both IndexOf calls use the item type's equality and scan the list, so the whole
                // sort costs quadratic time in the item count.
                Move(IndexOf(item), sortedItemsList.IndexOf(item));
            }
        }
    }

}
