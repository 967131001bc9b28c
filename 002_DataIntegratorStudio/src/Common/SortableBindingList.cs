/*
 * Makes a BindingList sortable by any bound property. The Core overrides report sort support and
 * the current sort to a bound grid. ApplySortCore reorders the wrapped List<T> in place and raises
 * a Reset so the view redraws. RemoveSortCore clears only the sort flags and leaves the items in
 * their current order.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DataIntegratorStudio.Common
{
    /// <summary>
    /// 列ヘッダーのクリックで並べ替えできる BindingList。
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>
    {
        private bool isSorted;
        private ListSortDirection sortDirection = ListSortDirection.Ascending;
        private PropertyDescriptor sortProperty;

        public SortableBindingList() : base(new List<T>())
        {
        }

        /// <summary>
        /// Copies the given items into a new List&lt;T&gt;, so the cast of Items to List&lt;T&gt;
        /// in ApplySortCore holds and sorting never reorders the caller's list.
        /// </summary>
        public SortableBindingList(IList<T> list) : base(new List<T>(list))
        {
        }

        protected override bool SupportsSortingCore => true;
        protected override bool IsSortedCore => isSorted;
        protected override ListSortDirection SortDirectionCore => sortDirection;
        protected override PropertyDescriptor SortPropertyCore => sortProperty;

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            var items = (List<T>)Items;
            var sorted = direction == ListSortDirection.Ascending
                ? items.OrderBy(x => prop.GetValue(x), Comparer<object>.Create(Compare)).ToList()
                : items.OrderByDescending(x => prop.GetValue(x), Comparer<object>.Create(Compare)).ToList();
            // ToList builds the sorted copy before Clear, so clearing cannot empty it. OrderBy is
            // stable, so items with equal keys keep their relative order.
            items.Clear();
            items.AddRange(sorted);
            sortProperty = prop;
            sortDirection = direction;
            isSorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            isSorted = false;
            sortProperty = null;
        }

        /// <summary>
        /// Nulls sort first. Two values of the same IComparable type use their own order. Anything
        /// else falls back to a current-culture string comparison: the int 10 against the string
        /// "9" compares "10" with "9", so 10 comes first.
        /// </summary>
        private static int Compare(object x, object y)
        {
            if (x == null) return y == null ? 0 : -1;
            if (y == null) return 1;
            if (x is System.IComparable c && x.GetType() == y.GetType()) return c.CompareTo(y);
            return string.Compare(x.ToString(), y.ToString(), System.StringComparison.CurrentCulture);
        }
    }
}
