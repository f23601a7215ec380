using System.Collections.Generic;

namespace GoogleMobileAds.Api.Mediation
{
    /// <summary>
    /// Mediation extras.
    /// </summary>
    public abstract class MediationExtras
    {
        /// <summary>
        /// Each subclass names the native builder class for its platform.
        /// </summary>
        public abstract string AndroidMediationExtraBuilderClassName { get; }

        public abstract string IOSMediationExtraBuilderClassName { get; }

        protected MediationExtras()
        {}

        /// <summary>
        /// Gets the extras Dictionary.
        /// </summary>
        /// <value>The extras.</value>
        public Dictionary<string, string> Extras { get; protected set; }
    }
}
