namespace solroRio.PDFWriter
{
	using System.Security.Cryptography;

	/// <summary>
	/// Incremental MD5 over the framework's MD5: b and a(byte) add data, a() returns the digest
	/// of everything added since the last digest and starts over.
	/// </summary>
	internal sealed class Md5Hasher
	{
		private static readonly byte[] Empty = new byte[0];
		private MD5 md5 = MD5.Create();

		internal Md5Hasher()
		{
		}

		/// <summary>
		/// Adds data to the hash.
		/// </summary>
		internal void b(byte[] data)
		{
			this.md5.TransformBlock(data, 0, data.Length, null, 0);
		}

		/// <summary>
		/// Adds one byte to the hash.
		/// </summary>
		internal void a(byte value)
		{
			this.md5.TransformBlock(new byte[] { value }, 0, 1, null, 0);
		}

		/// <summary>
		/// The 16-byte digest of the data added so far; the hasher then starts over.
		/// </summary>
		internal byte[] a()
		{
			this.md5.TransformFinalBlock(Empty, 0, 0);
			byte[] digest = this.md5.Hash;
			this.md5.Initialize();
			return digest;
		}

		/// <summary>
		/// Adds data and returns the digest (of data alone when nothing was added before).
		/// </summary>
		internal byte[] a(byte[] data)
		{
			this.b(data);
			return this.a();
		}
	}
}
