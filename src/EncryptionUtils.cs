/*
 * Provides static helpers for RSA encryption in fixed-size chunks, SHA1-based RSA signing and
 * verification, and GZip compression and decompression of byte arrays. Each RSA method builds a
 * new provider and loads its key from an XML key string, so no key state is shared between calls.
 * Encrypt and Decrypt are paired by their block sizes: plaintext is cut into 200-byte pieces, and
 * the ciphertext is read back in 256-byte pieces. The compression helpers return null on null
 * input or on any failure instead of throwing.
 */
using System;
using System.IO;
using System.IO.Compression;
namespace DriveSupport
{
    class EncryptionUtils
    {
        const int COMPRESSION_BLOCK_SIZE = 1024;
        public const int SIGNATURE_LENGTH = 1024;

        /// <summary>
        /// Plaintext chunk size fed to each RSA encryption call.
        /// </summary>
        static readonly int BLOCK_SIZE =
        200;
        /// <summary>
        /// Ciphertext chunk size read by Decrypt; it has to equal the byte length of each block
        /// that Encrypt writes, which is the key's modulus size.
        /// </summary>
        static readonly int BLOCK_SIZE_D = 256;

        /// <summary>
        /// Each chunk is encrypted with OAEP padding (the true argument), and the results are
        /// concatenated. An empty input gives zero blocks and an empty array.
        /// </summary>
        public static byte[] Encrypt(string publicKey, byte[] byteData)
        {
            System.Security.Cryptography.RSACryptoServiceProvider rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
            string _publicOnly = publicKey;

            rsa.FromXmlString(_publicOnly);
            byte[] encryptedByteArray = null;
            // Ceiling division: for 450 bytes, 450 / 200 = 2 with a remainder of 50, so there are
            // 3 blocks of 200, 200 and 50 bytes. With a 256-byte modulus the output is 3 × 256 =
            // 768 bytes.
            int blocks = byteData.Length / BLOCK_SIZE;
            if (byteData.Length % BLOCK_SIZE > 0)
            {
                blocks++;
            }

            MemoryStream ms = new MemoryStream();

            for (int block = 0; block < blocks; block++)
            {
                int startFrom = block * BLOCK_SIZE;
                int remn = byteData.Length - startFrom;
                int lenToCopy = remn > BLOCK_SIZE ? BLOCK_SIZE : remn;
                encryptedByteArray = new Byte[lenToCopy];
                Array.ConstrainedCopy(byteData, startFrom, encryptedByteArray, 0, lenToCopy);
                byte[] encryptBlock = rsa.Encrypt(encryptedByteArray, true);
                ms.Write(encryptBlock, 0, encryptBlock.Length);
            }

            return ms.ToArray();
        }

        public static byte[] Decrypt(string privateKey, byte[] data)
        {
            System.Security.Cryptography.RSACryptoServiceProvider rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
            string _privateKey = privateKey;

            rsa.FromXmlString(_privateKey);
            Byte[] buffer = new Byte[BLOCK_SIZE_D];
            Byte[] decryptedByteArray = null;
            MemoryStream ms = new MemoryStream();

            // Walks the ciphertext in 256-byte steps, decrypts each step with OAEP, and appends
            // the plaintext pieces in order, which rebuilds Encrypt's input.
            for (int i = 0; i * BLOCK_SIZE_D < data.Length; i++)
            {
                int remn = data.Length - i * BLOCK_SIZE_D;
                int lenToCopy = BLOCK_SIZE_D;
                if (remn < BLOCK_SIZE_D)
                {
                    lenToCopy = remn;
                }
                Array.ConstrainedCopy(data, i * BLOCK_SIZE_D, buffer, 0, lenToCopy);
                decryptedByteArray = rsa.Decrypt(buffer, true);
                ms.Write(decryptedByteArray, 0, decryptedByteArray.Length);
            }
            return ms.ToArray();
        }

        /// <summary>
        /// Hashes the data with SHA1 and signs the hash with the private key, which must be
        /// loadable from the XML string.
        /// </summary>
        public static byte[] CalculateDataSignature(string privateKey, byte[] data)
        {
            System.Security.Cryptography.RSACryptoServiceProvider rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
            string _privateKey = privateKey;
            rsa.FromXmlString(_privateKey);
            return rsa.SignData(data, new System.Security.Cryptography.SHA1CryptoServiceProvider());
        }

        /// <summary>
        /// Returns true only if the signature matches a SHA1 hash of the data under the given
        /// public key.
        /// </summary>
        public static bool VerifyDataSignature(string publicKey, byte[] data, byte[] signature)
        {
            System.Security.Cryptography.RSACryptoServiceProvider rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
            string _publicOnly = publicKey;

            rsa.FromXmlString(_publicOnly);
            return rsa.VerifyData(data, new System.Security.Cryptography.SHA1CryptoServiceProvider(), signature);
        }

        public static byte[] Compress(byte[] plain)
        {
            if (plain == null)
            {
                return null;
            }
            byte[] returnBytes;
            try
            {
                MemoryStream ms = new MemoryStream();
                // The stream is opened with leaveOpen set to true. This lets Close flush the GZip
                // trailer into ms while ms stays readable for the copy below.
                GZipStream compressionOutputStream = new GZipStream(ms, CompressionMode.Compress, true);
                compressionOutputStream.Write(plain, 0, plain.Length);
                compressionOutputStream.Close();
                returnBytes = new Byte[ms.Length];
                ms.Position = 0;
                ms.Read(returnBytes, 0, (int)ms.Length);
            }
            catch (Exception)
            {
                return null;
            }
            return returnBytes;
        }

        public static byte[] Decompress(byte[] comp)
        {
            /*
             * The total number of returned data be unknown, make sure
             * that we alloced big enough buffer to hold the decompressed
             * result and all the data recieved from the server
             *
             */
            if (comp == null)
            {
                return null;
            }
            // Decompressed chunks are collected here because the output size is not known until
            // the stream ends.
            System.Collections.ArrayList decompressedBytesList = new System.Collections.ArrayList();
            try
            {
                MemoryStream compressedByteStream = new MemoryStream(comp);
                GZipStream compressionInputStream = new GZipStream(compressedByteStream, CompressionMode.Decompress);
                byte[] buff;
                int numRead;
                do
                {
                    buff = new byte[COMPRESSION_BLOCK_SIZE];
                    numRead = 0;
                    int got;
                    // Read may return fewer bytes than asked for, so the loop keeps filling the
                    // same buffer until it holds 1024 bytes or the stream ends.
                    while (numRead < COMPRESSION_BLOCK_SIZE && (got = compressionInputStream.Read(buff, numRead, COMPRESSION_BLOCK_SIZE - numRead)) > 0)
                    {
                        numRead += got;
                    }
                    decompressedBytesList.Add(buff);
                } while (numRead == COMPRESSION_BLOCK_SIZE);
                // Only the last buffer is partial. For 2500 bytes the buffers hold 1024, 1024 and
                // 452 bytes, giving 2 × 1024 + 452 = 2500. For 2048 bytes, the third buffer holds
                // 0 bytes, giving 2 × 1024 + 0 = 2048.
                int decompressedByteSize = (decompressedBytesList.Count - 1) * COMPRESSION_BLOCK_SIZE + numRead;
                byte[] decompressedBytes = new byte[decompressedByteSize];

                int idx = 0;
                for (int i = 0; i < decompressedBytesList.Count; i++)
                {
                    byte[] subarray = (byte[])decompressedBytesList[i];
                    if (i + 1 < decompressedBytesList.Count)
                    {
                        Array.Copy(subarray, 0, decompressedBytes, idx, subarray.Length);
                    }
                    else
                    {
                        Array.Copy(subarray, 0, decompressedBytes, idx, numRead);
                    }
                    idx += subarray.Length;
                }
                return decompressedBytes;
            }
            catch
            {
                return null;
            }
        }
    }
}
