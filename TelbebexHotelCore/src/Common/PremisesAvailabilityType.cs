namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// Why premises cannot take a spa operation for a period.
    /// </summary>
    public enum PremisesAvailabilityType
    {
        /// <summary>
        /// The premises can take the spa operation.
        /// </summary>
        Free = 0,

        /// <summary>
        /// Another spa operation already takes the premises at that period.
        /// </summary>
        NotFreeHourAtThatPeriod = 1,

        /// <summary>
        /// The premises are blocked for the period.
        /// </summary>
        Blocked = 2
    }
}
