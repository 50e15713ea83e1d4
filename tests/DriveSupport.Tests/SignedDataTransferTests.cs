using System.IO;
using System.Security.Cryptography;
using System.Text;
using DriveSupport.Downloads;
using Xunit;

namespace DriveSupport.Tests
{
    public class SignedDataTransferTests
    {
        /// <summary>
        /// Signs a payload as the download service does: gzip data, RSA/SHA-1 signature.
        /// </summary>
        public static SignedDataTransfer Sign(string text, RSACryptoServiceProvider privateKey)
        {
            SignedDataTransfer sdt = new SignedDataTransfer();
            sdt.ShallowCopySignedData = CompressionUtils.Compress(Encoding.UTF8.GetBytes(text));
            sdt.ShallowCopySignature = privateKey.SignData(sdt.ShallowCopySignedData, new SHA1CryptoServiceProvider());
            return sdt;
        }

        [Fact]
        public void SignedFileIsAcceptedOnlyWithItsOwnKeyAndUnchanged()
        {
            RSACryptoServiceProvider service = new RSACryptoServiceProvider(1024);
            RSACryptoServiceProvider other = new RSACryptoServiceProvider(1024);
            string path = Path.GetTempFileName();
            Sign("<payload>drive data</payload>", service).Serialize(path);

            SignedDataTransfer read = SignedDataTransfer.Deserialize(path);
            read.SetKey(service.ToXmlString(false));
            Assert.True(read.ValidSignature());
            Assert.Equal("<payload>drive data</payload>", read.Data);

            read.SetKey(other.ToXmlString(false));
            Assert.False(read.ValidSignature());

            read.ShallowCopySignedData[read.ShallowCopySignedData.Length / 2] ^= 1;
            read.SetKey(service.ToXmlString(false));
            Assert.False(read.ValidSignature());

            File.WriteAllText(path, "<DriveDefinition/>");
            Assert.Null(SignedDataTransfer.Deserialize(path));
            File.Delete(path);
        }
    }
}
