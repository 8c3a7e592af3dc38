/*
 * Declares P/Invoke entry points into the native CryptoDLL.dll for ECC key handling, signing and
 * verification, SHA-256, AES-128 and CRC. Byte arrays are passed as pointers to their first
 * element, and no output buffer comes with a length, so callers must allocate each output array at
 * the size the native side writes.
 */
using System;
using System.Runtime.InteropServices;

namespace HexTools.DLL
{
    public class CppDLL
    {
        /// <summary>
        /// CryptoDLL版本查询
        /// </summary>
        [DllImport("CryptoDLL.dll")]
        public extern static uint CryptoDLLVersion();

        /// <summary>
        /// Returns a raw native pointer that must be read through Marshal methods; the byte count
        /// is not part of this signature.
        /// </summary>
        [DllImport("CryptoDLL.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public extern static IntPtr uEccPrivateKeys();

        [DllImport("CryptoDLL.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool uEccInitPrivateKey(byte[] priv, int len);

        /// <summary>
        /// The native code fills publ, and the call gets no length for either array.
        /// </summary>
        [DllImport("CryptoDLL.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool uEccComputePublicKey(byte[] priv, [MarshalAs(UnmanagedType.LPArray)] byte[] publ);

        /// <summary>
        /// Signs len bytes of message with priv and writes the result into sig, which the caller
        /// allocates.
        /// </summary>
        [DllImport("CryptoDLL.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool uEccSign([MarshalAs(UnmanagedType.LPArray)] byte[] priv, [MarshalAs(UnmanagedType.LPArray)] byte[] message, int len, [MarshalAs(UnmanagedType.LPArray)] byte[] sig);

        [DllImport("CryptoDLL.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool uEccVerify(byte[] publ, byte[] message, int len, byte[] sig);

        /// <summary>
        /// The streaming hash takes no context argument, so its running state lives in the native
        /// library. The order is sha256_initialise, then sha256_update_calc for each chunk, then
        /// sha256_final_res, and two hashes cannot be interleaved.
        /// </summary>
        [DllImport("CryptoDLL.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public extern static void sha256_initialise();

        [DllImport("CryptoDLL.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public extern static void sha256_update_calc(byte[] message, int len);

        [DllImport("CryptoDLL.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public extern static void sha256_final_res([MarshalAs(UnmanagedType.LPArray)] byte[] sha256o);

        /// <summary>
        /// One-shot alternative to the three streaming calls above.
        /// </summary>
        [DllImport("CryptoDLL.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool sha256_compute(byte[] message, int len, [MarshalAs(UnmanagedType.LPArray)] byte[] sha256o);

        /// <summary>
        /// Like the hash, AES has no handle: the keys and iv set here apply to the encrypt and
        /// decrypt calls that follow.
        /// </summary>
        [DllImport("CryptoDLL.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public extern static void AES128ResetKeys(byte[] keys, byte[] iv);

        [DllImport("CryptoDLL.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public extern static void AES128Encrpyt([MarshalAs(UnmanagedType.LPArray)] byte[] output, [MarshalAs(UnmanagedType.LPArray)] byte[] input, uint len);

        [DllImport("CryptoDLL.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public extern static void AES128Decrypt([MarshalAs(UnmanagedType.LPArray)] byte[] output, [MarshalAs(UnmanagedType.LPArray)] byte[] input, uint len);

        /// <summary>
        /// The init argument supplies the starting register value for the CRC.
        /// </summary>
        [DllImport("CryptoDLL.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public extern static UInt16 Crc16Compute(byte[] data, uint size, UInt16 init);

        [DllImport("CryptoDLL.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public extern static UInt32 Crc32Compute(byte[] data, uint size, UInt32 init);

    }
}
