namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// Defines a callback to be invoked when a <code>PendingResult</code> becomes ready.
    /// </summary>
    /// <typeparam name="R">The <code>Result</code> that will be given to this callback.</typeparam>
    public interface ResultCallback<R>
        where R : Result
    {
        /// <summary>
        /// Called when the result is ready.
        /// </summary>
        /// <param name="result">The asynchronous computation's result.</param>
        void onResult(R result);
    }
}
