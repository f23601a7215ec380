// Stand-in for the Firebase SDK for Unity editor helpers (Firebase.Unity.Editor): setting the database URL does nothing, as the
// in-memory database contacts no server; not the real SDK.
using System;

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(FirebaseApp app, string url)
        {
        }

        public static void SetEditorDatabaseUrl(FirebaseApp app, Uri url)
        {
        }
    }
}
