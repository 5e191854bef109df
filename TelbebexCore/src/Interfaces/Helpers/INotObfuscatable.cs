namespace Telbebex.Core.Interfaces.Helpers
{
    /// <summary>
    /// Marks a type whose members must keep their names.
    /// </summary>
    public interface INotObfuscatable
    {
    }
}
