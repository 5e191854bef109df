using Org.BouncyCastle.Crypto;

namespace Telbebex.Core.Cryptography
{
    /// <summary>
    /// Block cipher padding.
    /// </summary>
    public interface IBlockCipherPadding
	{
        /// <summary>
        /// Padding name.
        /// </summary>
        string PaddingName { get; }

        /// <summary>
        /// Receives cipher parameters before any padding is added or counted.
        /// </summary>
        void Init(ICipherParameters parameters);

        /// <summary>
        /// Padding.
        /// </summary>
        /// <param name="input">Data.</param>
        /// <param name="inOff">An integer.</param>
        /// <returns>An integer.</returns>
		int AddPadding(byte[] input, int inOff);

        /// <summary>
        /// Padding count.
        /// </summary>
        /// <param name="input">Data.</param>
        /// <returns>An integer.</returns>
		int PadCount(byte[] input);
	}
}
