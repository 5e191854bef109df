namespace Telbebex.Core.Interfaces.Common
{
    /// <summary>
    /// Platform specific configuration
    /// </summary>
	public interface IPlatformConfigurations
    {
        /// <summary>
        /// Notify The GUI about changes in VM on a royal Main thread.
        /// In android must be enabled, on Windows Phone must be disabled.
        /// </summary>
        bool ShouldAlwaysRaiseInpcOnUserInterfaceThread { get; }
    }
}
