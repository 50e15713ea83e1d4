/*
 * Saves and loads PLC program files through XmlUtils, either as a plain PlcProgram object or as an
 * encoded byte block that carries licence fields. For the secure form, EncryptionPlcProgram builds
 * the block and WriteSecurityPlcProgram writes it as compressed XML; ReadSecurityPlcProgram reads
 * that byte array back and DecriptionPlcProgram unpacks it. The block has fixed offsets: program
 * 0-2047, serial 2048-2058, a 64-byte random key block 2059-2122, firmware 2123-2124, lock flag
 * 2125, then optionally expiry date 2126-2135, invalid flag 2136 and drive type from 2137. Each
 * field byte is stored as its value plus two key bytes plus its own absolute index, wrapped to a
 * byte, so both methods must keep these offsets in step.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Schema;
using System.Security.Cryptography;

namespace DriveSupport
{
    public class PlcProgramFileManager
    {
        private XmlUtils xmlManager;
        protected readonly string PCLPROGRAM_NAMESPACE = "http://www.drivevendor.example/PlcProgram.xsd";
        protected readonly string SCHEMA = "DriveSupport.PlcProgram.xsd";

        public PlcProgramFileManager()
        {
            this.xmlManager = new XmlUtils();
        }

        public void WriteOutPlcProgram(object plcProgram, string writeToFile)
        {
            // The runtime type of the object is used, so any serializable object is written, but
            // ReadInPlcProgram casts the result to PlcProgram.
            xmlManager.WriteCompressedXmlToFile(plcProgram, plcProgram.GetType(), writeToFile);
        }

        public PlcProgram ReadInPlcProgram(string readinFile)
        {
            PlcProgram plcProgram = (PlcProgram)xmlManager.LoadXml(readinFile, PCLPROGRAM_NAMESPACE,
                SCHEMA,typeof(PlcProgram));

            return plcProgram;
        }


        public void WriteSecurityPlcProgram(byte[] plcProgram, string writeToFile, string serialNumber,
            string driveType, int firmware,  int lockFlag,string expireDate, int invalidFlag)
        {
              byte[] plcEncryptionResult;

              // Encoding happens first, so the file holds only the encoded byte array.
              EncryptionPlcProgram(plcProgram, serialNumber, driveType, firmware, lockFlag, expireDate, invalidFlag,
                                 out plcEncryptionResult);

            xmlManager.WriteCompressedXmlToFile(plcEncryptionResult, plcEncryptionResult.GetType(), writeToFile);

        }

        public byte[] ReadSecurityPlcProgram(string readinFile,
            out string serialNumber, out string driveType, out int firmwareVersion, out int lockFlag,
            out string expireDate, out int invalidLicense)
        {
            // The file must come from WriteSecurityPlcProgram, because its content is read back as
            // a byte[] and passed straight to the decoder.
            byte[] plcProgramAfterEncryption = (byte[])xmlManager.ReadCompressedXmlFromFile(readinFile, typeof(byte[]));

            //Declaration of parameter array
            byte[] plcProgram = new byte[2048];
            
            DecriptionPlcProgram(plcProgramAfterEncryption,
                out serialNumber,
                out driveType,
                out plcProgram,
                out firmwareVersion,
                out lockFlag,
                out expireDate,
                out invalidLicense);

            return plcProgram;
        }

        /// <summary>
        /// Reverses EncryptionPlcProgram by subtracting both key bytes and each byte's absolute
        /// index. The input must be at least 2126 bytes long, and its length alone decides which
        /// optional fields are present.
        /// </summary>
        public void DecriptionPlcProgram(byte[] plcProgram,
            out string serialNumber,out string driveType,
            out byte[] plcDecryptionResult,
            out int firmwareVersion, out int lockFlag,out string expireDate,
            out int invalidLicense)
        {
            
            //declaration of all output

            serialNumber = "";
            firmwareVersion = 0;
            driveType = null;

            lockFlag = 0;
            expireDate = "";
            invalidLicense = 0;


            //Declaration of parameter array
            plcDecryptionResult = new byte[2048];

            //Declaration of temporary variables for this function

            byte protocolSecurityCode;
            byte userSecurityCode;
            byte[] tempArray = new byte[64];

            for (int i = 0; i < 64; i++)
            {
                tempArray[i] = plcProgram[2059 + i];
            }

            protocolSecurityCode = tempArray[9];
            userSecurityCode = tempArray[50];

            for (int i = 0; i < 2048; i++)
            {
                // Example: with codes 10 and 20, a stored 74 at index 300 gives 74-10-20-300 =
                // -256, which the byte cast wraps to 0, matching an encoded 0 (0+30+300 = 330,
                // wrapped to 74).
                plcDecryptionResult[i] = (byte)(plcProgram[i] - protocolSecurityCode - userSecurityCode - i);
            }

            for (int i = 0; i < 11; i++)
            {
                // Exactly 11 characters are decoded, whatever serial length was encoded.
                serialNumber = serialNumber + (Convert.ToChar((byte)(plcProgram[2048 + i] - (protocolSecurityCode + userSecurityCode + 2048 + i)))).ToString();
            }

            // High byte times 256 plus low byte; firmware 515 was stored as 2 and 3, giving
            // 2*256+3 = 515.
            firmwareVersion = (byte)(plcProgram[2123] - protocolSecurityCode - userSecurityCode - 2123) * 256 +
                (byte)(plcProgram[2124] - protocolSecurityCode - userSecurityCode - 2124);

            lockFlag = (byte)(plcProgram[2125] - protocolSecurityCode - userSecurityCode - 2125);

            // EncryptionPlcProgram produces 2126 bytes when the drive type is null, so no date,
            // flag or drive type follow.
            if (plcProgram.Length == 2126)
            {
                driveType = null;
                expireDate = null;
                invalidLicense = 0;
                return;
            }

            // Lengths 2127 to 2136 are read as drive type only, starting at 2126, with no expiry
            // date or invalid flag.
            if (plcProgram.Length < 2137)
            {

                for (int i = 0; i < plcProgram.Length - 2126; i++)
                {
                    driveType = driveType + (Convert.ToChar((byte)(plcProgram[2126 + i] - protocolSecurityCode
                        - userSecurityCode - i - 2126))).ToString();
                }
                return;
            }



            // From 2137 bytes on, the expiry date is a fixed 10 characters and the drive type
            // takes everything after the flag byte.
            for (int i = 0; i < 10; i++)
            {
                expireDate = expireDate + (Convert.ToChar((byte)(plcProgram[2126 + i] - protocolSecurityCode - userSecurityCode
                    - i - 2126))).ToString();
            }

            invalidLicense = (byte)(plcProgram[2136] - protocolSecurityCode - userSecurityCode - 2136);

            for (int i = 0; i < plcProgram.Length-2137; i++)
            {
                driveType = driveType + (Convert.ToChar((byte)(plcProgram[2137 + i] - (protocolSecurityCode + userSecurityCode + i + 2137)))).ToString();
            }
            
        }

        public void EncryptionPlcProgram(byte[] plcProgram, string serialNumber, string driveType,
            int firmware, int lockFlag,string expireDate,  int invalidLicenseFlag,
            out byte[] plcEncryptionResult)
        {
            // The output length records which optional fields exist: 2126 bytes without a drive
            // type, otherwise 2137 plus one byte per drive type character.
            if (driveType != null)
            {
                plcEncryptionResult = new byte[2137 + driveType.Length];
            }
            else
            {
                plcEncryptionResult = new byte[2126];
            }

            //Declaration of temporary variables for this function

            byte protocolSecurityByte = 6;
            byte protocolSecurityCode;
            byte userSecurityCode;

            byte[] tempArray = new byte[64];
            RandomNumberGenerator randomByteGenerator = RandomNumberGenerator.Create();

            // A fresh random key block per call makes the same program encode differently each
            // time.
            randomByteGenerator.GetBytes(tempArray);

            byte muxOffset = (byte) (tempArray[7] & 0x0F);
            byte protocolOffset = (byte)(tempArray[16 + muxOffset] & 0x0F);

            // Byte 63 acts as a bit mask: where a mask bit is 1 the bit comes from byte 6,
            // elsewhere the target keeps its own bit; the next step uses the inverse mask.
            tempArray[32 + protocolOffset] = (byte)((tempArray[32 + protocolOffset] & ~tempArray[63]) | (tempArray[(int)
                protocolSecurityByte] & tempArray[63]));

            tempArray[32 + 2 * protocolOffset] = (byte)((tempArray[32 + 2 * protocolOffset] & tempArray[63]) |
                (tempArray[(int)protocolSecurityByte] & ~tempArray[63]));

            // Read after the bit merges, because 32 + 2 * protocolOffset reaches index 50 when
            // protocolOffset is 9; the stored block is the merged one, so encoder and decoder see
            // the same codes.
            protocolSecurityCode = tempArray[9];
            userSecurityCode = tempArray[50];

            for (int i = 0; i < 2048; i++)
            {
                // plcProgram must hold at least 2048 bytes; only the first 2048 are encoded.
                plcEncryptionResult[i] = (byte)(plcProgram[i] + protocolSecurityCode + userSecurityCode + i);
            }

            for (int i = 0; i < serialNumber.Length; i++)
            {
                plcEncryptionResult[i + 2048] = (byte)(serialNumber[i] + protocolSecurityCode + userSecurityCode + i + 2048);
            }

            for (int i = 0; i < 64; i++)
            {
                // Stored unchanged so the decoder can read bytes 9 and 50 back as the codes.
                plcEncryptionResult[i + 2059] = tempArray[i];
            }

            // Only the low 16 bits of firmware survive this split into two bytes.
            plcEncryptionResult[2123] = (byte)((firmware >> 8) + protocolSecurityCode
                + userSecurityCode + 2123);
            plcEncryptionResult[2124] = (byte)((firmware &0xff) + protocolSecurityCode
                + userSecurityCode + 2124);

            plcEncryptionResult[2125] = (byte)(lockFlag + protocolSecurityCode
                + userSecurityCode + 2125);

            // The expiry date is written only when a drive type made the block long enough, and it
            // then needs at least 10 characters.
            if (expireDate != null && plcEncryptionResult.Length > 2136)
            {
                for (int i = 0; i < 10; i++)
                {
                    plcEncryptionResult[i + 2126] = (byte)(expireDate[i] + protocolSecurityCode + userSecurityCode + i + 2126);
                }
            }

            // Without a drive type the invalid-licence flag is dropped, and the decoder then
            // reports 0.
            if (plcEncryptionResult.Length > 2136)
            {
                plcEncryptionResult[2136] = (byte)(invalidLicenseFlag + protocolSecurityCode
                    + userSecurityCode + 2136);
            }

            if (driveType != null)
            {
                for (int i = 0; i < driveType.Length; i++)
                {
                    plcEncryptionResult[i + 2137] = (byte)(driveType[i] + protocolSecurityCode + userSecurityCode + i + 2137);
                }
            }

        }
    }
}
