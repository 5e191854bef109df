namespace Telbebex.Core.Interfaces.Helpers
{
    /// <summary>
    /// Marks a type whose members may be obfuscated.
    /// </summary>
    public interface IObfuscatable
    {
    }
}
