// Stand-in for NorroRix.Cipher's BlowFish: decrypts a password blob (Blowfish, ECB, PKCS7)
// through BouncyCastle.
using System;
using System.Text;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace NorroRix.Cipher
{
	///<summary>Blowfish decryption of the account store's password blobs.</summary>
	public class BlowFish
	{
		private static byte[] _Key = Encoding.ASCII.GetBytes("NorroRixBlowFish");

		///<summary>Decrypts a blob into its UTF-8 text.</summary>
		public string Decrypt(byte[] Blob)
		{
			PaddedBufferedBlockCipher oCipher = new PaddedBufferedBlockCipher(new EcbBlockCipher(new BlowfishEngine()), new Pkcs7Padding());
			oCipher.Init(false, new KeyParameter(_Key));
			return Encoding.UTF8.GetString(oCipher.DoFinal(Blob));
		}
	}
}
