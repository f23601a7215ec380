// Stand-in for the Firebase Realtime Database for Unity (Firebase.Database): one in-memory JSON tree per process, no network; not the real SDK.
using System.Collections.Generic;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        private static readonly FirebaseDatabase defaultInstance = new FirebaseDatabase();

        // The whole tree; see DataTree for what a stored node can be.
        private object root;

        private FirebaseDatabase()
        {
        }

        public static FirebaseDatabase DefaultInstance
        {
            get { return defaultInstance; }
        }

        public DatabaseReference RootReference
        {
            get { return new DatabaseReference(this, new string[0]); }
        }

        internal object Get(string[] path)
        {
            object node = root;
            foreach (string key in path)
            {
                var children = node as SortedDictionary<string, object>;
                if (children == null || !children.TryGetValue(key, out node))
                {
                    return null;
                }
            }
            return node;
        }

        // Stores a node (already converted) at the path; null deletes it and prunes emptied parents.
        internal void Set(string[] path, object node)
        {
            if (path.Length == 0)
            {
                root = node;
                return;
            }
            if (node == null)
            {
                Delete(path);
                return;
            }
            var parent = root as SortedDictionary<string, object>;
            if (parent == null)
            {
                parent = DataTree.NewNode();
                root = parent;
            }
            for (int i = 0; i < path.Length - 1; i++)
            {
                object next;
                parent.TryGetValue(path[i], out next);
                var children = next as SortedDictionary<string, object>;
                if (children == null)
                {
                    children = DataTree.NewNode();
                    parent[path[i]] = children;
                }
                parent = children;
            }
            parent[path[path.Length - 1]] = node;
        }

        private void Delete(string[] path)
        {
            var chain = new SortedDictionary<string, object>[path.Length];
            object node = root;
            for (int i = 0; i < path.Length; i++)
            {
                var children = node as SortedDictionary<string, object>;
                if (children == null)
                {
                    return;
                }
                chain[i] = children;
                if (i < path.Length - 1 && !children.TryGetValue(path[i], out node))
                {
                    return;
                }
            }
            chain[path.Length - 1].Remove(path[path.Length - 1]);
            for (int i = path.Length - 1; i > 0; i--)
            {
                if (chain[i].Count == 0)
                {
                    chain[i - 1].Remove(path[i - 1]);
                }
            }
            if (chain[0].Count == 0)
            {
                root = null;
            }
        }
    }
}
