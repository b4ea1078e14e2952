namespace GooglePlayGames
{
    using System;

    /// <summary>Delegate used when a platform API needs to report back to the
    /// application layer with current progress on an operation.</summary>
    /// <param name="id">The ID of the achievement to increment.</param>
    /// <param name="progress">The progress that has been made from the range
    /// 0-100.</param>
    /// <param name="callback">A callback used to tell the platform layer how
    /// to proceed, true if native UI should be used and false otherwise.</param>
    internal delegate void ReportProgress(
        string id, double progress, Action<bool> callback);
}
