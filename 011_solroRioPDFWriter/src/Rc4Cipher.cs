namespace solroRio.PDFWriter
{
	/// <summary>
	/// RC4 stream cipher of the standard security handler (revisions 2 and 3). Encrypting and
	/// decrypting are the same operation; each call starts a fresh key schedule and returns a new
	/// array.
	/// </summary>
	internal sealed class Rc4Cipher
	{
		internal Rc4Cipher()
		{
		}

		/// <summary>
		/// Encrypts all of data with all of key.
		/// </summary>
		internal byte[] a(byte[] data, byte[] key)
		{
			return this.a(data, data.Length, key, key.Length);
		}

		/// <summary>
		/// Encrypts the first count bytes of data with the first keyLength bytes of key.
		/// </summary>
		internal byte[] a(byte[] data, int count, byte[] key, int keyLength)
		{
			byte[] state = new byte[256];
			for (int i = 0; i < 256; i++)
			{
				state[i] = (byte)i;
			}
			int j = 0;
			byte swap;
			for (int i = 0; i < 256; i++)
			{
				j = (j + state[i] + key[i % keyLength]) & 0xFF;
				swap = state[i];
				state[i] = state[j];
				state[j] = swap;
			}
			byte[] result = new byte[count];
			int x = 0;
			int y = 0;
			for (int k = 0; k < count; k++)
			{
				x = (x + 1) & 0xFF;
				y = (y + state[x]) & 0xFF;
				swap = state[x];
				state[x] = state[y];
				state[y] = swap;
				result[k] = (byte)(data[k] ^ state[(state[x] + state[y]) & 0xFF]);
			}
			return result;
		}
	}
}
