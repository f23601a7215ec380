// Stand-in for the Firebase SDK for Unity editor helpers (Firebase.Unity.Editor): only remembers the database URL; not the real SDK.
using System;

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(FirebaseApp app, string url)
        {
            if (app == null)
            {
                throw new ArgumentNullException("app");
            }
            app.EditorDatabaseUrl = url;
        }

        public static void SetEditorDatabaseUrl(FirebaseApp app, Uri url)
        {
            SetEditorDatabaseUrl(app, url == null ? null : url.ToString());
        }
    }
}
