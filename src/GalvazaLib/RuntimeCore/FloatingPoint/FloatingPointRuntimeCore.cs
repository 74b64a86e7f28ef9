/*
 * C runtime treating two doubles as equal when their absolute difference is at most epsilon.
 */
namespace RuntimeCore.FloatingPoint
{
    class FloatingPointRuntimeCore() : CRuntimeCore(context => "#include <math.h>", """
static int rb_floatingpoint_nearly_equal(double a, double b, double epsilon) {
    return fabs(a - b) <= epsilon;
}
""");
}
