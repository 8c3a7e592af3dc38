/*
 * Stand-in for the maker's native CryptoDLL.dll (see README.md), built as libCryptoDLL.so
 * beside HexTools.exe. It holds only the functions that src/ calls through DLL/CppDLL.cs
 * and hands the work on to libcrypto (OpenSSL) and zlib.
 */
#define OPENSSL_API_COMPAT 0x10100000L
#include <stdint.h>
#include <string.h>
#include <openssl/bn.h>
#include <openssl/ec.h>
#include <openssl/ecdsa.h>
#include <openssl/evp.h>
#include <openssl/sha.h>
#include <zlib.h>

uint32_t CryptoDLLVersion(void)
{
    return 0x01000000; /* 1.0.0.0 */
}

/* P-256 key from a 32-byte big-endian private key; NULL when the key is zero or not below the order. */
static EC_KEY *PrivateKey(const uint8_t *priv)
{
    EC_KEY *key = EC_KEY_new_by_curve_name(NID_X9_62_prime256v1);
    BIGNUM *d = BN_bin2bn(priv, 32, NULL);
    EC_POINT *pub = EC_POINT_new(EC_KEY_get0_group(key));
    int ok = !BN_is_zero(d) && BN_cmp(d, EC_GROUP_get0_order(EC_KEY_get0_group(key))) < 0
        && EC_POINT_mul(EC_KEY_get0_group(key), pub, d, NULL, NULL, NULL)
        && EC_KEY_set_private_key(key, d) && EC_KEY_set_public_key(key, pub);
    EC_POINT_free(pub);
    BN_free(d);
    if (!ok)
    {
        EC_KEY_free(key);
        return NULL;
    }
    return key;
}

/* publ: X || Y, 32 bytes each. */
int uEccComputePublicKey(const uint8_t *priv, uint8_t *publ)
{
    EC_KEY *key = PrivateKey(priv);
    uint8_t point[65];
    int ok = key && EC_POINT_point2oct(EC_KEY_get0_group(key), EC_KEY_get0_public_key(key),
                                       POINT_CONVERSION_UNCOMPRESSED, point, sizeof point, NULL) == sizeof point;
    if (ok)
        memcpy(publ, point + 1, 64);
    EC_KEY_free(key);
    return ok;
}

/* Signs the message hash as given; sig: r || s, 32 bytes each. */
int uEccSign(const uint8_t *priv, const uint8_t *message, int len, uint8_t *sig)
{
    EC_KEY *key = PrivateKey(priv);
    ECDSA_SIG *s = key ? ECDSA_do_sign(message, len, key) : NULL;
    int ok = s && BN_bn2binpad(ECDSA_SIG_get0_r(s), sig, 32) == 32 && BN_bn2binpad(ECDSA_SIG_get0_s(s), sig + 32, 32) == 32;
    ECDSA_SIG_free(s);
    EC_KEY_free(key);
    return ok;
}

int uEccVerify(const uint8_t *publ, const uint8_t *message, int len, const uint8_t *sig)
{
    EC_KEY *key = EC_KEY_new_by_curve_name(NID_X9_62_prime256v1);
    BIGNUM *x = BN_bin2bn(publ, 32, NULL), *y = BN_bin2bn(publ + 32, 32, NULL);
    ECDSA_SIG *s = ECDSA_SIG_new();
    int ok = EC_KEY_set_public_key_affine_coordinates(key, x, y)
        && ECDSA_SIG_set0(s, BN_bin2bn(sig, 32, NULL), BN_bin2bn(sig + 32, 32, NULL))
        && ECDSA_do_verify(message, len, s, key) == 1;
    ECDSA_SIG_free(s);
    BN_free(x);
    BN_free(y);
    EC_KEY_free(key);
    return ok;
}

int sha256_compute(const uint8_t *message, int len, uint8_t *sha256o)
{
    return SHA256(message, len, sha256o) != NULL;
}

/* AES-128-CBC: the chain runs on from call to call until the keys are reset. */
static EVP_CIPHER_CTX *encryptor, *decryptor;

void AES128ResetKeys(const uint8_t *keys, const uint8_t *iv)
{
    if (!encryptor)
    {
        encryptor = EVP_CIPHER_CTX_new();
        decryptor = EVP_CIPHER_CTX_new();
    }
    EVP_EncryptInit_ex(encryptor, EVP_aes_128_cbc(), NULL, keys, iv);
    EVP_DecryptInit_ex(decryptor, EVP_aes_128_cbc(), NULL, keys, iv);
    EVP_CIPHER_CTX_set_padding(encryptor, 0);
    EVP_CIPHER_CTX_set_padding(decryptor, 0);
}

/* len is rounded up to whole 16-byte blocks: the caller's buffers hold them. */
void AES128Encrpyt(uint8_t *output, const uint8_t *input, uint32_t len)
{
    int out;
    EVP_EncryptUpdate(encryptor, output, &out, input, (len + 15) / 16 * 16);
}

void AES128Decrypt(uint8_t *output, const uint8_t *input, uint32_t len)
{
    int out;
    EVP_DecryptUpdate(decryptor, output, &out, input, (len + 15) / 16 * 16);
}

uint32_t Crc32Compute(const uint8_t *data, uint32_t size, uint32_t init)
{
    return crc32(init, data, size);
}
