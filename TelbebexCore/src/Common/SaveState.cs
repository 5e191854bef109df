namespace Telbebex.Core.Common
{
    /// <summary>
    /// Save state.
    /// </summary>
    public enum SaveState
    {
        /// <summary>
        /// Zero means everything was saved, so a default-initialised field reads as fully saved.
        /// </summary>
        FullySaved = 0,
        IncompleteSaved = 1,
        NotSaved = 2
    }
}
