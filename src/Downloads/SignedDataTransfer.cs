using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace DriveSupport.Downloads
{
    /// <summary>
    /// A signed file as the download service hands it out and as it is kept on disk: the
    /// compressed payload and its RSA/SHA-1 signature, made with the service's private key and
    /// checked with the public key given to SetKey.
    /// </summary>
    public class SignedDataTransfer
    {
        private string key;

        public byte[] ShallowCopySignedData { get; set; }

        public byte[] ShallowCopySignature { get; set; }

        /// <summary>
        /// Writes the signed data and signature to the file; throws when that fails.
        /// </summary>
        public void Serialize(string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                new XmlSerializer(typeof(SignedDataTransfer)).Serialize(fs, this);
            }
        }

        /// <summary>
        /// Reads a file written by Serialize; null when the file is not one.
        /// </summary>
        public static SignedDataTransfer Deserialize(string path)
        {
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    SignedDataTransfer sdt = (SignedDataTransfer)new XmlSerializer(typeof(SignedDataTransfer)).Deserialize(fs);
                    if (sdt.ShallowCopySignedData == null || sdt.ShallowCopySignature == null) return null;
                    return sdt;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The public key (an RSA key as .NET XML) that the signature is checked against.
        /// </summary>
        public void SetKey(string key)
        {
            this.key = key;
        }

        public bool ValidSignature()
        {
            if (key == null || ShallowCopySignedData == null || ShallowCopySignature == null) return false;
            try
            {
                return EncryptionUtils.VerifyDataSignature(key, ShallowCopySignedData, ShallowCopySignature);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The payload text; null when there is none, and an exception when it cannot be unpacked.
        /// </summary>
        [XmlIgnore]
        public string Data
        {
            get
            {
                if (ShallowCopySignedData == null || ShallowCopySignedData.Length == 0) return null;
                byte[] plain = CompressionUtils.Decompress(ShallowCopySignedData);
                if (plain == null) throw new InvalidDataException("The signed data cannot be unpacked");
                return Encoding.UTF8.GetString(plain);
            }
        }
    }
}
