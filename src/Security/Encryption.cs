using System;
using System.Security.Cryptography;
using System.Text;

namespace Talrilia.EllaRix.Security
{
	/// <summary>
	///		Decrypts the values that the system stores encrypted: AES, the first 16 bytes being the IV,
	///		the rest the UTF-8 text encrypted with the library's key (CBC, PKCS7 padding).
	///	</summary>
	public class Encryption
	{
		internal static readonly byte[] Key = Encoding.ASCII.GetBytes("Solnovan Win3 editor users key.!");

		/// <summary>
		///		Decrypts stored data.
		///	</summary>
		/// <param name="data">IV and encrypted text.</param>
		/// <returns>The text.</returns>
		public static string Decrypt(byte[] data)
		{
			using (Aes aes = Aes.Create())
			{
				byte[] iv = new byte[16];
				Array.Copy(data, iv, iv.Length);
				using (ICryptoTransform decryptor = aes.CreateDecryptor(Key, iv))
					return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length));
			}
		}
	}
}
