// Stand-in for the Firebase Realtime Database for Unity (Firebase.Database): queries and references into the in-memory tree; not the real SDK.
using System;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public class Query
    {
        internal readonly FirebaseDatabase database;
        internal readonly string[] path;

        internal Query(FirebaseDatabase database, string[] path)
        {
            this.database = database;
            this.path = path;
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            return Task.FromResult(new DataSnapshot(DataTree.Copy(database.Get(path))));
        }

        // Children always come back in key order; the ordering child isn't used beyond that.
        public Query OrderByChild(string path)
        {
            return new Query(database, this.path);
        }
    }

    public class DatabaseReference : Query
    {
        internal DatabaseReference(FirebaseDatabase database, string[] path)
            : base(database, path)
        {
        }

        public DatabaseReference Child(string pathString)
        {
            string[] more = DataTree.SplitPath(pathString);
            var full = new string[path.Length + more.Length];
            path.CopyTo(full, 0);
            more.CopyTo(full, path.Length);
            return new DatabaseReference(database, full);
        }

        public Task SetRawJsonValueAsync(string jsonValue)
        {
            object node;
            try
            {
                if (jsonValue == null)
                {
                    node = null;
                }
                else
                {
                    using (JsonDocument document = JsonDocument.Parse(jsonValue))
                    {
                        node = DataTree.FromJson(document.RootElement);
                    }
                }
            }
            catch (JsonException e)
            {
                return Task.FromException(new DatabaseException("Invalid JSON: " + e.Message));
            }
            database.Set(path, node);
            return Task.CompletedTask;
        }

        // Runs the function once on a copy of the current value; the task is faulted if it throws
        // or aborts, as the SDK reports an abort as an error.
        public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
        {
            try
            {
                var data = new MutableData(DataTree.ToPublic(database.Get(path)));
                TransactionResult result = transaction(data);
                if (result == null)
                {
                    throw new DatabaseException("The transaction function returned null.");
                }
                if (!result.IsSuccess)
                {
                    throw new DatabaseException("The transaction was aborted by the user.");
                }
                if (result.Data == null)
                {
                    throw new DatabaseException("TransactionResult.Success needs the MutableData.");
                }
                database.Set(path, DataTree.FromObject(result.Data.Value));
            }
            catch (Exception e)
            {
                return Task.FromException<DataSnapshot>(e);
            }
            return GetValueAsync();
        }
    }
}
