using System.Windows.Input;

namespace Telbebex.Framework.Core.Interfaces.Services
{
    /// <summary>
    /// Manages the shell's tool bar.
    /// </summary>
    public interface IToolBarManagerService
    {
        /// <summary>
        /// Gets or sets a value indicating whether the tool bar is enabled.
        /// </summary>
        bool ToolBarEnabled { get; set; }

        /// <summary>
        /// Shows the tool bar item of the given name and binds it to the command.
        /// </summary>
        void ActivateItem(string itemName, ICommand command);
    }
}
