namespace Telbebex.Core.Interfaces.UI
{
    /// <summary>
    /// ViewModelHelper interface.
    /// </summary>
    public interface IViewModelHelper
    {
        /// <summary>
        /// Gets a value indicating whether this instance is editing.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is editing; otherwise, <c>false</c>.
        /// </value>
        bool IsEditing { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is new.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is new; otherwise, <c>false</c>.
        /// </value>
        bool IsNew { get; }

        /// <summary>
        /// Sets the value indicating wether the current view model is changed.
        /// </summary>
        void SetIsChanged();
    }
}
