// Stand-in for the Firebase Realtime Database for Unity (Firebase.Database): snapshots, transaction data and results; not the real SDK.
using System;

namespace Firebase.Database
{
    public class DataSnapshot
    {
        private readonly object node;

        internal DataSnapshot(object node)
        {
            this.node = node;
        }

        // A fresh copy on every read: List<object> for "0".."n-1" nodes, else Dictionary<string, object>,
        // long, string, or null when missing.
        public object Value
        {
            get { return DataTree.ToPublic(node); }
        }
    }

    public class MutableData
    {
        internal MutableData(object value)
        {
            Value = value;
        }

        public object Value { get; set; }

        public long ChildrenCount
        {
            get { return DataTree.CountChildren(DataTree.FromObject(Value)); }
        }
    }

    public class TransactionResult
    {
        internal readonly bool IsSuccess;
        internal readonly MutableData Data;

        private TransactionResult(bool isSuccess, MutableData data)
        {
            IsSuccess = isSuccess;
            Data = data;
        }

        public static TransactionResult Success(MutableData resultData)
        {
            return new TransactionResult(true, resultData);
        }

        public static TransactionResult Abort()
        {
            return new TransactionResult(false, null);
        }
    }

    public class DatabaseException : Exception
    {
        public DatabaseException(string message)
            : base(message)
        {
        }
    }
}
