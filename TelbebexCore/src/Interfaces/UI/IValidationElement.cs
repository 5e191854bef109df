namespace Telbebex.Core.Interfaces.UI
{
    /// <summary>
    /// Interface for validation element.
    /// </summary>
    public interface IValidationElement
    {
        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        bool IsValid { get; }
    }
}
