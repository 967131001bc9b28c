// Shared base of the stand-in parameter collections (OracleParameterCollection,
// DB2ParameterCollection, CdbcParameterCollection), compiled into each stand-in library: the
// parameters of a command, in order. Names match case-insensitively. Public only because a public
// class derives from it; its constructor is internal, and no project code names it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace StandIn
{
    public abstract class StandInParameterCollection<TParameter> : DbParameterCollection
        where TParameter : DbParameter
    {
        private readonly List<TParameter> items = new List<TParameter>();

        internal StandInParameterCollection()
        {
        }

        public TParameter Add(TParameter parameter)
        {
            items.Add(parameter);
            return parameter;
        }

        public override int Count => items.Count;

        public override object SyncRoot => ((ICollection)items).SyncRoot;

        public override int Add(object value)
        {
            items.Add((TParameter)value);
            return items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (object value in values)
            {
                Add(value);
            }
        }

        public override void Clear() => items.Clear();

        public override bool Contains(object value) => value is TParameter p && items.Contains(p);

        public override bool Contains(string value) => IndexOf(value) >= 0;

        public override void CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);

        public override IEnumerator GetEnumerator() => items.GetEnumerator();

        public override int IndexOf(object value) => value is TParameter p ? items.IndexOf(p) : -1;

        public override int IndexOf(string parameterName) =>
            items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));

        public override void Insert(int index, object value) => items.Insert(index, (TParameter)value);

        public override void Remove(object value) => items.Remove((TParameter)value);

        public override void RemoveAt(int index) => items.RemoveAt(index);

        public override void RemoveAt(string parameterName) => items.RemoveAt(IndexOfExisting(parameterName));

        protected override DbParameter GetParameter(int index) => items[index];

        protected override DbParameter GetParameter(string parameterName) => items[IndexOfExisting(parameterName)];

        protected override void SetParameter(int index, DbParameter value) => items[index] = (TParameter)value;

        protected override void SetParameter(string parameterName, DbParameter value) =>
            items[IndexOfExisting(parameterName)] = (TParameter)value;

        private int IndexOfExisting(string parameterName)
        {
            int index = IndexOf(parameterName);
            if (index < 0)
            {
                throw new IndexOutOfRangeException("Parameter '" + parameterName + "' not found");
            }
            return index;
        }
    }
}
