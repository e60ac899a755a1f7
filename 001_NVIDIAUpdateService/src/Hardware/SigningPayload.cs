/*
 * Turns server strings into the binary inputs for GPU ID signing. The constructor decodes a
 * URL-encoded Base64 public key, packs the two version strings into a hex program id, and packs up
 * to 32 hex characters of nonce into 16 bytes. It leaves the session id at zero. Every value is
 * fixed at construction and exposed read-only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using NVIDIA.UpdateService.Backend;

namespace NVIDIA.UpdateService.Hardware
{
    public sealed class SigningPayload : ISigningPayload
    {
        private static readonly int NonceByteLength = 16;
        /// <summary>
        /// Sixteen nonce bytes need 32 hex characters, two per byte. The constructor cuts longer
        /// nonce strings to this length.
        /// </summary>
        private static readonly int NonceInputStringLength = NonceByteLength * 2;

        private readonly SignGpuIdAlgorithm _algorithm;

        public SigningPayload(SignGpuIdAlgorithm algorithm, string publicKey, string nonce, string clientVersion,
            string driverVersion)
        {
            _algorithm = algorithm;

            // validate parameters
            if (string.IsNullOrWhiteSpace(publicKey))
            {
                // Only the public key is checked here. A null nonce, clientVersion or
                // driverVersion throws NullReferenceException in a later step instead.
                throw new ArgumentNullException("publicKey", "public key should not be empty");
            }

            // build PublicKey
            BuildPublicKey(publicKey);

            // build programId
            BuildProgramId(clientVersion, driverVersion);

            // build nonce bytes
            BuildNonceBytes(nonce.Length > NonceInputStringLength
                ? nonce.Substring(0, NonceInputStringLength)
                : nonce);

            // No session is assigned, so SessionId stays zero for every payload this constructor
            // builds.
            SessionId = 0;
        }

        /// <summary>
        /// Reads the first bufferSize characters as a hex number, with the last character as the
        /// lowest nibble. For "1A2B" it ORs B, A&lt;&lt;4, 2&lt;&lt;8 and 1&lt;&lt;12 to give
        /// 0x1A2B. A character that is not a hex digit adds zero but still takes up its position.
        /// </summary>
        private static ulong ConvertStringToHex(IList<char> stringBuffer, int bufferSize)
        {
            ulong result = 0;
            for (int i = 0; i < bufferSize; i++)
            {
                switch (stringBuffer[bufferSize - 1 - i])
                {
                    case ':':
                    case ';':
                    case '<':
                    case '=':
                    case '>':
                    case '?':
                    case '@':
                    case '0': result |= ((ulong)0x00 << i * 4); break;
                    case '1': result |= ((ulong)0x01 << i * 4); break;
                    case '2': result |= ((ulong)0x02 << i * 4); break;
                    case '3': result |= ((ulong)0x03 << i * 4); break;
                    case '4': result |= ((ulong)0x04 << i * 4); break;
                    case '5': result |= ((ulong)0x05 << i * 4); break;
                    case '6': result |= ((ulong)0x06 << i * 4); break;
                    case '7': result |= ((ulong)0x07 << i * 4); break;
                    case '8': result |= ((ulong)0x08 << i * 4); break;
                    case '9': result |= ((ulong)0x09 << i * 4); break;
                    case 'A':
                    case 'a': result |= ((ulong)0x0A << i * 4); break;
                    case 'B':
                    case 'b': result |= ((ulong)0x0B << i * 4); break;
                    case 'C':
                    case 'c': result |= ((ulong)0x0C << i * 4); break;
                    case 'D':
                    case 'd': result |= ((ulong)0x0D << i * 4); break;
                    case 'E':
                    case 'e': result |= ((ulong)0x0E << i * 4); break;
                    case 'F':
                    case 'f': result |= ((ulong)0x0F << i * 4); break;
                }
            }

            return result;
        }

        /// <summary>
        /// Splits the nonce into two 64-bit halves: the last 16 characters form the low half and
        /// any earlier characters form the high half. Because the input is already cut to 32
        /// characters, the high half reads at most 16. Example: "1A2B" gives low 0x1A2B and high 0.
        /// </summary>
        private void BuildNonceBytes(string nonce)
        {
            Nonce = new byte[NonceByteLength];
            ulong highByte = 0;
            ulong lowByte = 0;
            var nonceChars = nonce.ToCharArray();
            int length = nonceChars.Length;
            // NonceByteLength counts bytes in the result and also the 16 hex characters that fill
            // one 64-bit half.
            if (length > NonceByteLength)
            {
                highByte = ConvertStringToHex(nonceChars, length - NonceByteLength);
                lowByte = ConvertStringToHex(nonceChars.Skip(length - NonceByteLength).Take(NonceByteLength).ToArray(),
                    NonceByteLength);
            }
            else if (length <= NonceByteLength)
            {
                lowByte = ConvertStringToHex(nonceChars, length);
            }

            // lower 64-bit store in first 8 bytes
            Buffer.BlockCopy(BitConverter.GetBytes(lowByte), 0, Nonce, 0, 8);

            // high 64-bit store in next 8 bytes
            Buffer.BlockCopy(BitConverter.GetBytes(highByte), 0, Nonce, 8, 8);
        }

        /// <summary>
        /// Joins both versions with their dots removed and reads the result as hexadecimal. "1.2.3"
        /// and "45.67" give "1234567", padded to "01234567", so ProgramId is 0x01234567. Longer
        /// strings keep only their first 8 characters, and any non-hex character makes uint.Parse
        /// throw FormatException.
        /// </summary>
        private void BuildProgramId(string clientVersion, string driverVersion)
        {
            string version = clientVersion.Replace(".", string.Empty) + driverVersion.Replace(".", string.Empty);
            string programId = version.Length > 8 ? version.Substring(0, 8) : version.PadLeft(8, '0');
            ProgramId = uint.Parse(programId, NumberStyles.HexNumber);
        }

        private void BuildPublicKey(string publicKey)
        {
            // The key arrives URL-encoded, so it is decoded before the Base64 conversion. Invalid
            // Base64 throws FormatException.
            string publicKeyDecoded = HttpUtility.UrlDecode(publicKey);
            PublicKey = Convert.FromBase64String(publicKeyDecoded);
        }

        public SignGpuIdAlgorithm Algorithm => _algorithm;

        public byte[] Nonce { get; private set; }

        public uint ProgramId { get; private set; }

        public byte[] PublicKey { get; private set; }

        public uint SessionId { get; private set; }
    }
}
