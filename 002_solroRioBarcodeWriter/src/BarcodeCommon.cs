using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Collections;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace solroRio.BarcodeWriter
{
	/// <summary>
	/// Helper class to perform encryption/description
	/// </summary>
	internal class TextCrypto
       	{	
		// encryption key 
		private static string EncryptKey;
		
		// static constructor	
		static TextCrypto()
		{
			// initialize encryption key
			EncryptKey="<PADKEY>";	
		}
		
		// method to decrypt the encrypted string
		internal static string DecryptString(string Key,string EncryptedText,int Length)
		{
			// create crypto objects required to perform decrytpion
			DESCryptoServiceProvider DESCrypto=new DESCryptoServiceProvider();
			// The crypto stream writes plaintext into this stream. With the default padding, a
			// wrong key or damaged input usually throws when the final block is flushed.
			MemoryStream MemStream=new MemoryStream();
			
			// pad key with spaces
			Key=AddPadding(Key);
			// set key and Inintialization Vector for decryption
			DESCrypto.Key=KeyBytes(Key,DESCrypto.KeySize/8);
			// The IV comes from the same padded key and the same hash, so its bytes are identical
			// to the key bytes. DES has a 64-bit block, so KeySize/8 (64/8 = 8 bytes) also fits
			// the IV.
			DESCrypto.IV=KeyBytes(Key,DESCrypto.KeySize/8);
			
			// create array using EncryptedText
			byte[] ByteArry=Convert.FromBase64String(EncryptedText);
			// create crypto stream to perform decryption operation
			CryptoStream CryptoStm=new CryptoStream(MemStream,DESCrypto.CreateDecryptor(),CryptoStreamMode.Write);
			// write bytes (decrypted data) to memory stream
			CryptoStm.Write(ByteArry,0,ByteArry.Length);
			// finish writing data to memory stream
			CryptoStm.FlushFinalBlock();

			// read decrypted data fom memory sttream	
			Encoding UTF=Encoding.UTF8;
			// ToArray returns the whole buffer regardless of the stream position.
			byte[] Data=MemStream.ToArray();
			MemStream.Close();
			// Length trims characters after UTF-8 decoding, not bytes.
			string DecryptedText=UTF.GetString(Data);

			// adjust length of decrypted string
			// this may be necessary if original length of string is greated than key size
			DecryptedText=(DecryptedText.Length>Length?DecryptedText.Substring(0,Length):DecryptedText);
			
			// return decrypted text
			return DecryptedText;
		}

		// method to adjust length of encryption key
		// if length of key is > 8 chars reduce it to 8
		// itf length of key is < 8 chars pad it with characters
		private static string AddPadding(string Key)
		{
			// reduce to 8 chars if length is > 8
			Key=(Key.Length>8?Key.Substring(0,8):Key);
			// pad key with characters if length of key is < 8
			if(Key.Length<8)
			{
				// Pads short keys from EncryptKey at the matching positions. For "abc", characters
				// 3 to 7 of EncryptKey are appended, giving 8 characters. EncryptKey must hold at
				// least 8 characters or indexing throws. An empty key takes all 8 from EncryptKey.
				for(int i=Key.Length;i<8;i++)
					Key+=EncryptKey[i];
			}
			return Key;
		}

		// method to convert string into byte array of Specifeid length
		private static byte[] KeyBytes(string Key,int Size)
	        {
			// create SHA1 crypto object
			SHA1CryptoServiceProvider SHA1Crypto=new SHA1CryptoServiceProvider();
			// convert to string to array
			byte[] ByteKey=System.Text.Encoding.UTF8.GetBytes(Key);
			// calculate hash value of array
			byte[] HashKey=SHA1Crypto.ComputeHash(ByteKey);
			
			// create new buffer for byte
			byte[] Buffer=new byte[Size];
			// copy HashKey array to Buffer array
			Array.Copy(HashKey,0,Buffer,0,Size);
			
			// return Buffer
			return Buffer;
		}

		// static method to perform XOR operation
		internal static string XorTransform(string s) 
		{
			// get lenght of string	
			int length = s.Length;

			// create string builder object
			StringBuilder sb=new StringBuilder(s.Length);
			// read each character in string
			for (int i = 0; i < length; i++) 
			{
				// append character obtained XORing each character in string with 129 (81) 
				sb.Append((char) (s[i] ^ 129));
			}
			// convert string builder to string	and return it
			return sb.ToString();
		}
		
		// static method to generate SHA1 hash
		internal static string HashToBase64(string s)
		{
			// Null or empty input returns an empty string instead of the hash of empty input.
			if(IsEmpty(s))
				return string.Empty;
			
			// Create SHA1 object to compute hash
			SHA1CryptoServiceProvider SHA1Crypto=new SHA1CryptoServiceProvider();
			
			// compute hash value and convert it to base 64 string.
			return	Convert.ToBase64String(SHA1Crypto.ComputeHash(Encoding.UTF8.GetBytes(s)));
		}

		// static method to check whether string is null or empty
		internal static bool IsEmpty(string s)
		{
			// The null test must come first so that Length is never read on null.
			if(s==null || s.Length==0)
				return true;
			return false;
		}
	}

	// Attribute used to specify proeprty's description
	// This atribute overrides default Attribute DescriptionValue 
	// to provide property's description from resource
	[AttributeUsage(AttributeTargets.All)] 
	internal class BarcodeDescriptionAttribute:DescriptionAttribute
	{
		// indicates whether resource is read from assembly
		private bool DescriptionRead;
		// hashtable to hold resources from assembly 
		private static Hashtable Resource;
		
		// override this method to provide Description value from resource instead of directly from attribute
		public override string Description
	        {
			get
			{
				// read description from resource
				if(!DescriptionRead)
				{
					// The flag is set before the lookup, so each attribute instance resolves its
					// text only once.
					DescriptionRead=true;
					// base.Description still returns the constructor text here, because
					// DescriptionValue has not been replaced yet. That text is used as the lookup
					// key.
					DescriptionValue=ReadResource(base.Description);			
				}
				// return description
				return base.Description;
			}
		}

		// Method to Read Resource for Spefified property
		// If resource cannot be obtained, return original description
		private static string ReadResource(string Prop)
		{		
			// initialize Resource hashtable
			if(Resource==null)
			{
				// The table is built on the first lookup and shared by every attribute instance.
				Resource=new Hashtable();

				// provide properties description from hashtable.
				Resource["AutoSize"]="Indicates whether to adjust control size to fit the barcode.";
				// Keys are the names passed to the attribute constructor. Any name not listed
				// falls back to itself.
				Resource["BarCodeType"]="Gets or Sets value indicating type of Barcode.";
				Resource["BarHeight"]="Height of the bars";
				Resource["BorderColor"]="Gets or Sets the line color of border.";
				Resource["BorderStyle"]="Gets or Sets the line style of border.";
				Resource["BottomMargin"]="BottomMargin";
				Resource["CaptionAlignment"]="Indicates the alignment of caption text.";
				Resource["CaptionFont"]="Font used to draw the caption.";
				Resource["CaptionSpace"]="Indicates the space between caption text and bar.";
				Resource["CaptionText"]="Indicates the caption text.";
				Resource["CaptionType"]="Indicates the type of caption.";
				Resource["CheckSum"]="Indicates type of checksum for the barcode.";
				Resource["CodaBarStartStopPair"]="CodaBarStartStopPair";
				Resource["CodeText"]="Get or Sets Data to be encoded in barcode.";
				Resource["CodeTextAlignment"]="Indicates the alignment of code text.";
				Resource["CodeTextAsSymbol"]="Indicates whether checksum character should be shown in the barcode text.";
				Resource["CodeTextFont"]="Font used to draw the code text.";
				Resource["CodeTextSpace"]="Amount of space between code text and barcode.";
				Resource["CodeTextVisible"]="Indicates whether the value of the code text should be displayed along with the barcode image.";
				Resource["EnableCheckSum"]="Indicates whether to add checksum for the barcode.";
				Resource["FNC1Substitute"]="Gets or sets the symbol (or set of symbols) in the EAN 128 barcode's text which will be replaced with the FNC1 functional character when the barcode's bars are drawn.";
				Resource["ImageFormat"]="Specifies the format of barcode image.";
				Resource["ImageQuality"]="Get or Sets the image quality of the created barcode.";
				Resource["LeftMargin"]="LeftMargin";
				Resource["Module"]="Width of the narrowest bar or space.";
				Resource["MSICheckSum"]="Gets or sets the checksum type for the MSI barcode.";
				Resource["Orientation"]="Orientation of the barcode.";
				Resource["RightMargin"]="RightMargin";
				Resource["SupplementLeftPad"]="Gets or sets the padding between the Main barcode and UPCSupplement barcode.";
				Resource["TopMargin"]="TopMargin";
				Resource["Unit"]="Units in which size parameters are specified.";
				Resource["UPCSupplement"]="Gets or sets the type UPCSupplement.";
				Resource["UPCSupplementText"]="Gets or sets the UPCSupplement text.";
				Resource["WideNarrowRatio"]="Gets or sets the value which specifies the density of barcode's bars.";
			}
			
			// ge the property resourec from hashtable
			// return it if it is not null
			// return original property, if property resource is null

			object Value;
			// A missing key gives null from the Hashtable indexer rather than throwing.
			Value=Resource[Prop];
			if(Value!=null)
				return (string)Value;
			
			// Unknown names are shown as the raw constructor text.
			return Prop;
		}
        
		/// <summary>
		/// The argument acts as a lookup key, not the final description.
		/// </summary>
		internal BarcodeDescriptionAttribute(string Description):base(Description)
		{DescriptionRead=false;}
	}
}
