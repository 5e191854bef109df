using System.Collections.Generic;
using Telbebex.Core.Validation;
using Telbebex.Prism.Events;

namespace Telbebex.Framework.Core.Events
{
    /// <summary>
    /// Published with the validation messages the shell shows to the user.
    /// </summary>
    public class ShellUserInfoMessageChangedEvent : CompositePresentationEvent<IEnumerable<ValidationResult>>
    {
    }
}
