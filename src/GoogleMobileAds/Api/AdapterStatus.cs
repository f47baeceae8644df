namespace GoogleMobileAds.Api
{
    /// <summary>
    /// An immutable status of the given adapter's initialization.
    /// </summary>
    public class AdapterStatus
    {
        internal AdapterStatus(AdapterState state, string description, int latency)
        {
            InitializationState = state;
            Description = description;
            Latency = latency;
        }

        /// <summary>
        /// Gets the status of the initialization state.
        /// </summary>
        public AdapterState InitializationState { get; private set; }

        /// <summary>
        /// Gets a string providing additional details regarding the status of the adapter's
        /// initialization.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the latency in milliseconds.
        /// </summary>
        public int Latency { get; private set; }
    }
}
