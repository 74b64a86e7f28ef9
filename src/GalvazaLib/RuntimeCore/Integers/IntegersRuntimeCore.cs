/*
 * C runtime computing the greatest common divisor with Euclid's remainder loop and making the
 * result non-negative at the end; gcd(12, -18) is 6.
 */
namespace RuntimeCore.Integers
{
    class IntegersRuntimeCore() : CRuntimeCore(context => "", """
static long long rb_integers_gcd(long long a, long long b) {
    while (b != 0) {
        long long remainder = a % b;
        a = b;
        b = remainder;
    }
    return a < 0 ? -a : a;
}
""");
}
