namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// Gender of a customer.
    /// </summary>
    public enum GenderType
    {
        Male = 0,

        Female = 1
    }
}
