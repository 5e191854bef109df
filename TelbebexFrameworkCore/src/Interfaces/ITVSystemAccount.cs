namespace Telbebex.Framework.Core.Interfaces
{
    /// <summary>
    /// A configured account of a hotel TV system.
    /// </summary>
    public interface ITVSystemAccount
    {
        string UserName { get; }

        string Password { get; }
    }
}
