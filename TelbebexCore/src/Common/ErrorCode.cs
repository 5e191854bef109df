/*
 * Defines error codes; NoError, at 0, is its only member.
 */
namespace Telbebex.Core.Common
{
    public enum ErrorCode
    {
        NoError = 0,
    }
}
