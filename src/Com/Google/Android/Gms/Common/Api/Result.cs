namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// Interface defining a container that encapsulates the result of an asynchronous operation.
    /// </summary>
    public interface Result
    {
        /// <summary>
        /// Returns the status of the operation. Determines whether the operation succeeded.
        /// </summary>
        /// <returns>The status of the operation. Determines whether the operation succeeded.</returns>
        Status getStatus();
    }
}
