/*
 * C runtime wrapping sqrt, which rb_statistic_stddev also calls.
 */
namespace RuntimeCore.Math
{
    class MathRuntimeCore() : CRuntimeCore(context => "#include <math.h>", """
static double rb_math_sqrt(double value) {
    return sqrt(value);
}
""");
}
