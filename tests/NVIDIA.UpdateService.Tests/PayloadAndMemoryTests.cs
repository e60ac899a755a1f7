/*
 * Checks that SigningPayload turns its escaped key string into the asserted bytes, builds the
 * program id from two version strings and splits a hex nonce into two 8-byte halves. It also
 * checks that a hardware configuration converts its byte counts to gigabytes and megabytes.
 */
using System;
using NVIDIA.UpdateService.Backend;
using NVIDIA.UpdateService.Configuration;
using NVIDIA.UpdateService.Hardware;
using Xunit;

namespace NVIDIA.UpdateService.Tests
{
    public class PayloadAndMemoryTests
    {
        private class Hardware : IHardwareConfiguration
        {
            /// <summary>
            /// 8589934592 is 8 × 1024³ bytes, which gives 8.0 GB or 8192.0 MB; 3221225472 likewise
            /// gives 3.0 and 3072.0.
            /// </summary>
            public long TotalSystemMemory { get { return 8589934592; } }

            public long AvailableSystemMemory { get { return 3221225472; } }
        }

        [Fact]
        public void SigningPayloadDecodesTheKeyAndBuildsIdAndNonce()
        {
            var payload = new SigningPayload(SignGpuIdAlgorithm.EcidSignRsa2048, "AQID%2B%2F8%3D", "0102030405060708090A0B0C0D0E0F10AB", "3.1", "45.2");

            Assert.Equal(new byte[] { 1, 2, 3, 0xFB, 0xFF }, payload.PublicKey);
            // The expected id holds the digits of "3.1" and then "45.2" as hex nibbles: 3, 1, 4,
            // 5, 2.
            Assert.Equal(0x00031452u, payload.ProgramId);
            Assert.Equal(SignGpuIdAlgorithm.EcidSignRsa2048, payload.Algorithm);
            Assert.Equal(0u, payload.SessionId);
            // The second 16 hex digits fill the first 8 nonce bytes and the first 16 fill the next
            // 8, each as a BitConverter ulong.
            Assert.Equal(BitConverter.GetBytes(0x090A0B0C0D0E0F10UL), new ArraySegment<byte>(payload.Nonce, 0, 8));
            Assert.Equal(BitConverter.GetBytes(0x0102030405060708UL), new ArraySegment<byte>(payload.Nonce, 8, 8));
        }

        [Fact]
        public void SigningPayloadRefusesAnEmptyKey()
        {
            // A whitespace-only key counts as missing.
            Assert.Throws<ArgumentNullException>(() => new SigningPayload(SignGpuIdAlgorithm.EcidSignRsa1024, " ", "00", "1", "2"));
        }

        [Fact]
        public void MemoryConvertsToTheUnit()
        {
            Assert.Equal(Tuple.Create(8.0, 3.0), new Hardware().GetConvertedSystemMemory(MemoryUnits.Gigabyte));
            Assert.Equal(Tuple.Create(8192.0, 3072.0), new Hardware().GetConvertedSystemMemory(MemoryUnits.Megabyte));
        }
    }
}
