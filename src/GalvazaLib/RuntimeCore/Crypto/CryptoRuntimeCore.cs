/*
 * C runtime computing the 32-bit FNV-1a hash of a string; "a" hashes to e40c292c.
 */
namespace RuntimeCore.Crypto
{
    class CryptoRuntimeCore() : CRuntimeCore(context => "#include <stdint.h>", """
static uint32_t rb_crypto_hash(const char *text) {
    uint32_t hash = 2166136261u;
    for (; *text; text++) hash = (hash ^ (unsigned char)*text) * 16777619u;
    return hash;
}
""");
}
