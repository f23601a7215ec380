// Stand-in for the Firebase SDK for Unity (Firebase.FirebaseApp): dependency check and app options, plain; not the real SDK.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public class AppOptions
    {
        public Uri DatabaseUrl { get; set; }
    }

    public class FirebaseApp
    {
        private static readonly FirebaseApp defaultInstance = new FirebaseApp();

        private readonly AppOptions options = new AppOptions();

        private FirebaseApp()
        {
        }

        public static FirebaseApp DefaultInstance
        {
            get { return defaultInstance; }
        }

        public AppOptions Options
        {
            get { return options; }
        }

        public static DependencyStatus CheckDependencies()
        {
            // Always Available, with no check, where the real SDK can report missing Google Play
            // services.
            return DependencyStatus.Available;
        }

        public static Task FixDependenciesAsync()
        {
            return Task.CompletedTask;
        }
    }
}
