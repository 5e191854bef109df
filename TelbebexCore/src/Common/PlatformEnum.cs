/*
 * Lists mobile platforms, with Android at 0 and iOS at 1 by declaration order.
 */
namespace Telbebex.Core.Common
{
    public enum PlatformEnum
    {
        Android,
        iOS
    }
}
