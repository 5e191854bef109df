/*
 * Lists the request kinds (new, update and cancel), numbered 1 to 3.
 */
namespace Telbebex.Core.Common
{
    public enum ESTIRequestType
    {
        New = 1,
        Update = 2,
        Cancel = 3
    }
}
