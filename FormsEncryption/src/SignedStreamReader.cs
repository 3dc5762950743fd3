/*
 * Reads a stream that starts with a length-prefixed header masked by a 4-byte XOR key, then copies
 * the rest of the stream into a MemoryStream, decrypting with DES and/or unpacking through
 * StreamUnpacker as the header flags say. When the header does not carry the key, the DES key
 * bytes are taken from the executing assembly's 160-byte public key. That same blob is parsed into
 * an RSA public key, and the decoded output must match the header's signature or an exception is
 * thrown. The result is rewound to position 0.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

[Obfuscation(Feature = "dead code", Exclude = true, StripAfterObfuscation = false)]
internal class SignedStreamReader
{
	/// <summary>
	/// Four-byte marker that ReadRsaParameters expects at offset 20 of a 160-byte public key blob.
	/// </summary>
	private static byte[] publicBlobMagic;

	/// <summary>
	/// Four-byte marker expected at offset 8 of any blob that is not 160 bytes long.
	/// </summary>
	private static byte[] privateBlobMagic;

	/// <summary>
	/// The two markers share their first three bytes and differ only in the fourth.
	/// </summary>
	static SignedStreamReader()
	{
		publicBlobMagic = new byte[4];
		privateBlobMagic = new byte[4];
		publicBlobMagic[0] = 82;
		privateBlobMagic[0] = 82;
		publicBlobMagic[1] = 83;
		privateBlobMagic[1] = 83;
		publicBlobMagic[2] = 65;
		privateBlobMagic[2] = 65;
		publicBlobMagic[3] = 49;
		privateBlobMagic[3] = 50;
	}

	public static MemoryStream ReadSignedStream(Stream source)
	{
		BinaryReader binaryReader = new BinaryReader(source);
		DESCryptoServiceProvider des = new DESCryptoServiceProvider();
		// Outer layout: a ushort header length, the masked header bytes, 4 mask bytes, and then
		// the body up to the end of the stream.
		int headerLength = binaryReader.ReadUInt16();
		byte[] header = new byte[headerLength];
		binaryReader.Read(header, 0, headerLength);
		byte[] mask = new byte[4];
		binaryReader.Read(mask, 0, 4);
		// The mask repeats every 4 bytes; for example, header[5] is XORed with mask[1].
		for (int i = 0; i < headerLength; i++)
		{
			header[i] = (byte)(header[i] ^ mask[i % 4]);
		}
		BinaryReader headerReader = new BinaryReader(new MemoryStream(header, writable: false));
		// The leading string is read only to move past it.
		headerReader.ReadString();
		bool encrypted = headerReader.ReadBoolean();
		bool packed = headerReader.ReadBoolean();
		int signatureLength = headerReader.ReadInt32();
		byte[] signature = new byte[signatureLength];
		headerReader.Read(signature, 0, signatureLength);
		// Key bytes are read from the header only when the data is also encrypted. If the key is
		// in the header, no RSA key is built and the signature is never checked.
		bool keyInHeader = headerReader.ReadBoolean();
		int keyLength = headerReader.ReadByte();
		byte[] key = new byte[keyLength];
		RSACryptoServiceProvider rsaCryptoServiceProvider = null;
		if (!keyInHeader)
		{
			byte[] publicKey = Assembly.GetExecutingAssembly().GetName().GetPublicKey();
			if (publicKey == null || publicKey.Length != 160)
			{
				throw new InvalidOperationException();
			}
			// keyLength bytes are copied starting at offset 12 of the assembly public key.
			Buffer.BlockCopy(publicKey, 12, key, 0, keyLength);
			key[5] |= 128;
			rsaCryptoServiceProvider = new RSACryptoServiceProvider();
			rsaCryptoServiceProvider.ImportParameters(ReadRsaParameters(publicKey));
		}
		if (encrypted)
		{
			if (keyInHeader)
			{
				headerReader.Read(key, 0, keyLength);
			}
			int ivLength = headerReader.ReadByte();
			byte[] iv = new byte[ivLength];
			headerReader.Read(iv, 0, ivLength);
			des.IV = iv;
			des.Key = key;
		}
		MemoryStream memoryStream = new MemoryStream();
		if (encrypted)
		{
			// Decryption starts at the source's current position, which is just past the mask
			// bytes.
			CryptoStream cryptoStream = new CryptoStream(binaryReader.BaseStream, des.CreateDecryptor(), CryptoStreamMode.Read);
			try
			{
				if (packed)
				{
					StreamUnpacker.Unpack(cryptoStream, memoryStream);
				}
				else
				{
					CopyStream(cryptoStream, memoryStream);
				}
			}
			finally
			{
				if (cryptoStream != null)
				{
					cryptoStream.Dispose();
				}
			}
		}
		else if (packed)
		{
			StreamUnpacker.Unpack(binaryReader.BaseStream, memoryStream);
		}
		else
		{
			CopyStream(binaryReader.BaseStream, memoryStream);
		}
		if (rsaCryptoServiceProvider != null)
		{
			// The signature covers the fully decoded output (decrypted and unpacked), so the
			// stream is rewound before hashing.
			memoryStream.Position = 0L;
			if (!VerifySignature(rsaCryptoServiceProvider, memoryStream, signature))
			{
				throw new InvalidOperationException();
			}
		}
		memoryStream.Position = 0L;
		return memoryStream;
	}

	/// <summary>
	/// Returns null instead of throwing when the source is null or shorter than offset + count.
	/// </summary>
	private static byte[] Slice(byte[] source, int offset, int count)
	{
		if (source == null)
		{
			return null;
		}
		if (source.Length < offset + count)
		{
			return null;
		}
		byte[] result = new byte[count];
		Array.Copy(source, offset, result, 0, count);
		return result;
	}

	private static void CopyStream(Stream source, Stream target)
	{
		byte[] buffer = new byte[4096];
		int read;
		while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
		{
			target.Write(buffer, 0, read);
		}
	}

	private static RSAParameters ReadRsaParameters(byte[] blob)
	{
		bool isPublicKey = blob.Length == 160;
		if (isPublicKey && !HasMagic(blob, publicBlobMagic, 20))
		{
			return default(RSAParameters);
		}
		if (!isPublicKey && !HasMagic(blob, privateBlobMagic, 8))
		{
			return default(RSAParameters);
		}
		RSAParameters result = default(RSAParameters);
		int offset = isPublicKey ? 20 : 8;
		int length;
		// For a public blob: the 8 bytes from the marker are skipped, the exponent is at 28–31 and
		// the modulus at 32–159, ending exactly at 160.
		offset += 8;
		length = 4;
		result.Exponent = Slice(blob, offset, length);
		// Reversing turns the blob's little-endian bytes into the big-endian order that
		// RSAParameters uses.
		Array.Reverse(result.Exponent);
		offset += length;
		length = 128;
		result.Modulus = Slice(blob, offset, length);
		Array.Reverse(result.Modulus);
		if (isPublicKey)
		{
			return result;
		}
		// For a private blob, the parts follow the modulus at 148: P, Q, DP, DQ and InverseQ take
		// 64 bytes each, and D takes 196+…; D sits at 468–595.
		offset += length;
		length = 64;
		result.P = Slice(blob, offset, length);
		Array.Reverse(result.P);
		offset += length;
		length = 64;
		result.Q = Slice(blob, offset, length);
		Array.Reverse(result.Q);
		offset += length;
		length = 64;
		result.DP = Slice(blob, offset, length);
		Array.Reverse(result.DP);
		offset += length;
		length = 64;
		result.DQ = Slice(blob, offset, length);
		Array.Reverse(result.DQ);
		offset += length;
		length = 64;
		result.InverseQ = Slice(blob, offset, length);
		Array.Reverse(result.InverseQ);
		offset += length;
		length = 128;
		result.D = Slice(blob, offset, length);
		Array.Reverse(result.D);
		return result;
	}

	private static bool HasMagic(byte[] data, byte[] magic, int offset)
	{
		for (int i = 0; i < magic.Length; i++)
		{
			if (data[i + offset] != magic[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// ComputeHash reads from the stream's current position to its end, so the caller must rewind
	/// first.
	/// </summary>
	private static bool VerifySignature(RSACryptoServiceProvider rsa, Stream data, byte[] signature)
	{
		SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
		byte[] hash = sha1.ComputeHash(data);
		return rsa.VerifyHash(hash, null, signature);
	}
}
