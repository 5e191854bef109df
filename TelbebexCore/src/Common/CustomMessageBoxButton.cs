/*
 * Lists extra message box buttons, each tied to a display resource key.
 */
namespace Telbebex.Core.Common
{
    public enum CustomMessageBoxButton
    {
        [DisplayString(ResourceKey = "strCopyAndClose")]
        Copy
    }
}
