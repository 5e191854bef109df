/*
 * Encrypts and decrypts strings with DES in CBC mode via BouncyCastle, using the class key and a
 * fixed IV and exchanging ciphertext as Base64. Each public call builds a fresh helper, sets PKCS7
 * padding and passes the key. The helper turns text into UTF-8 bytes, runs a padded buffered
 * cipher over them in one pass, then Base64-encodes the result, or decodes the Base64 first when
 * decrypting. Pack converts between a uint and four big-endian bytes.
 */
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace Telbebex.Core.Cryptography
{
	public sealed class Cryptography
	{
		private const string Key = "CHANGEME";

		private Cryptography()
		{
		}

		public static string Encrypt(string text)
		{
			// A new helper per call means the cipher field it reassigns is never shared between
			// calls.
			var cryptographyHelper = new CryptographyHelper(new CbcBlockCipher(new DesEngine()), Encoding.UTF8);
			cryptographyHelper.SetPadding(new Pkcs7Padding());
			return cryptographyHelper.Encrypt(text, Key);
		}

		public static string Decrypt(string text)
		{
			var cryptographyHelper = new CryptographyHelper(new CbcBlockCipher(new DesEngine()), Encoding.UTF8);
			cryptographyHelper.SetPadding(new Pkcs7Padding());
			return cryptographyHelper.Decrypt(text, Key);
		}

		private class CryptographyHelper
		{
			private readonly Encoding encoding;
			private readonly IBlockCipher blockCipher;
			/// <summary>
			/// Eight bytes, one DES block; both directions use this same IV, so decryption reverses
			/// encryption.
			/// </summary>
			private byte[] iv = new byte[] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xab, 0xcd, 0xef };
			private PaddedBufferedBlockCipher cipher;
			private Org.BouncyCastle.Crypto.Paddings.IBlockCipherPadding padding;

			public CryptographyHelper(IBlockCipher blockCipher, Encoding encoding)
			{
				this.blockCipher = blockCipher;
				this.encoding = encoding;
			}

			public void SetPadding(Org.BouncyCastle.Crypto.Paddings.IBlockCipherPadding p)
			{
				// A null argument leaves the earlier padding in place; with none set, Crypto uses
				// the single-argument constructor.
				if (p != null)
				{
					padding = p;
				}
			}

			public string Encrypt(string plain, string key)
			{
				byte[] b = Crypto(true, encoding.GetBytes(plain), key);
				return System.Convert.ToBase64String(b);
			}

			public string Decrypt(string s, string key)
			{
				// Malformed Base64 throws FormatException here, before Crypto's handler.
				byte[] bytes = Crypto(false, System.Convert.FromBase64String(s), key);
				return encoding.GetString(bytes, 0, bytes.Length);
			}

			private byte[] Crypto(bool forEncrypt, byte[] input, string key)
			{
				try
				{
					cipher = padding == null ? new PaddedBufferedBlockCipher(blockCipher) : new PaddedBufferedBlockCipher(blockCipher, padding);
					byte[] keyBytes = encoding.GetBytes(key);
					cipher.Init(forEncrypt, new ParametersWithIV(new KeyParameter(keyBytes), iv));
					// DoFinal adds or strips padding in one call; a wrong key or corrupt data
					// during decryption surfaces as InvalidCipherTextException, a CryptoException.
					return cipher.DoFinal(input);
				}
				catch (CryptoException error)
				{
					// Rethrows with the same message, keeping the original as the inner exception.
					throw new CryptoException(error.Message, error);
				}
			}
		}
	}

	internal sealed class Pack
	{
		private Pack()
		{
		}

		/// <summary>
		/// Writes n into bs[off..off+3], most significant byte first; 0x01020304 gives 01 02 03 04.
		/// </summary>
		internal static void UInt32_To_BE(uint n, byte[] bs, int off)
		{
			bs[off] = (byte)(n >> 24);
			bs[++off] = (byte)(n >> 16);
			bs[++off] = (byte)(n >> 8);
			bs[++off] = (byte)(n);
		}

		/// <summary>
		/// Reverses UInt32_To_BE, reading four bytes from off.
		/// </summary>
		internal static uint BE_To_UInt32(byte[] bs, int off)
		{
			uint n = (uint)bs[off] << 24;
			n |= (uint)bs[++off] << 16;
			n |= (uint)bs[++off] << 8;
			n |= (uint)bs[++off];
			return n;
		}
	}
}
