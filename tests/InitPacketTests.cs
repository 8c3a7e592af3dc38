/*
 * Checks DfuInitPacket's two byte forms: which fields must be set before UnsignedByteArray and
 * SignedByteArray return anything, and the exact layout of each.
 */
using System.Linq;
using HexTools.DFU;
using Xunit;

/// <summary>The init packet (.dat): its fields, and the signed bytes the bootloader checks.</summary>
public class InitPacketTests
{
    [Fact]
    public void UnsignedBytes_NeedTheHashCrcTypeSizeAndHardware()
    {
        DfuInitPacket packet = new DfuInitPacket(false);
        packet.UpdateCrc32(1);
        packet.UpdateDfuType(DFUType.Application);
        packet.UpdateAppSize(2);
        packet.UpdateHwVersion(52);
        // These four fields alone are not enough: without a hash, the unsigned form is still null.
        Assert.Null(packet.UnsignedByteArray());

        packet.UpdateHash(new byte[32], DfuInitHashType.DFU_HASH_TYPE_SHA256);
        Assert.NotNull(packet.UnsignedByteArray());
        // The signed form also stays null until a signature has been set.
        Assert.Null(packet.SignedByteArray());
    }

    [Fact]
    public void SignedBytes_AreTheSignatureFieldThenTheUnsignedBytes()
    {
        DfuInitPacket packet = new DfuInitPacket(false);
        packet.UpdateAppVersion(0x01020304);
        packet.UpdateHwVersion(52);
        packet.UpdateSdReq(0xA9);
        packet.UpdateBlSize(0);
        packet.UpdateSdSize(0);
        packet.UpdateAppSize(0x2110);
        packet.UpdateCrc32(0x11223344);
        packet.UpdateEncryptCrc32(0x55667788);
        packet.UpdateHash(Enumerable.Repeat((byte)0xAB, 32).ToArray(), DfuInitHashType.DFU_HASH_TYPE_SHA256);
        packet.UpdateDfuType(DFUType.Application);
        byte[] unsigned = packet.UnsignedByteArray();
        packet.UpdateSignature(Enumerable.Repeat((byte)0xCD, 64).ToArray(), DfuInitSignType.DFU_SIGNATURE_TYPE_ECDSA_P256_SHA256);

        byte[] signed = packet.SignedByteArray();

        // The signed form opens with a 4-byte signature field header and the 64 signature bytes;
        // JobTests.Package.SignedBy skips these same 68 bytes before it hashes.
        Assert.Equal(new byte[] { 67, 1, 0, 64 }.Concat(Enumerable.Repeat((byte)0xCD, 64)), signed.Take(68));
        Assert.Equal(unsigned, signed.Skip(68));
        // Values appear little-endian: the CRC 0x11223344 as 44 33 22 11, and the app size 0x2110
        // as 10 21 00 00.
        Assert.Equal(new byte[] { 35, 2, 1, 32 }.Concat(Enumerable.Repeat((byte)0xAB, 32)).Concat(new byte[]
        {
            5, 3, 0x44, 0x33, 0x22, 0x11,
            5, 11, 0x88, 0x77, 0x66, 0x55,
            5, 4, 0, 0, 0, 0,
            5, 5, 0x10, 0x21, 0, 0,
            5, 6, 0, 0, 0, 0,
            5, 7, 0, 0, 0, 0,
            5, 9, 52, 0, 0, 0,
            5, 8, 0x04, 0x03, 0x02, 0x01,
            5, 10, 0xA9, 0, 0, 0,
        }), unsigned);
    }
}
