/*
 * C runtime returning increasing ids from a function-local counter, starting at 1.
 */
namespace RuntimeCore.Identity
{
    class IdentityRuntimeCore() : CRuntimeCore(context => "", """
static long long rb_identity_next(void) {
    static long long last;
    return ++last;
}
""");
}
