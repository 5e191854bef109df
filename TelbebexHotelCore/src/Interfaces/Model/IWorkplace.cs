namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A workplace of the program, with the key coder it uses.
    /// </summary>
    public interface IWorkplace
    {
        string Code { get; set; }

        string KeyCoderIdentifier { get; set; }
    }
}
