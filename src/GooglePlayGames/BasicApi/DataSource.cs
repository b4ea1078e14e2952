namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Specifies the data source from where to read from.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Attempt to read from disk cache first, and fallback to network if the data is not in
        /// the disk cache, or in case of internal error.
        /// </summary>
        ReadCacheOrNetwork,
        /// <summary>
        /// Read from network only; ignore disk cache even if it contains the data requested.
        /// </summary>
        ReadNetworkOnly,
    }
}
