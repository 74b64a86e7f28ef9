/*
 * C runtime computing the mean, 0 when there are no values, and the population standard deviation,
 * which divides by count and takes the root with the Math core's rb_math_sqrt; for 1 and 3 the
 * mean is 2 and the deviation 1.
 */
namespace RuntimeCore.Statistic
{
    class StatisticRuntimeCore() : CRuntimeCore(context => "", """
static double rb_statistic_mean(const double *values, int count) {
    double sum = 0;
    for (int index = 0; index < count; index++) sum += values[index];
    return count > 0 ? sum / count : 0;
}
static double rb_statistic_stddev(const double *values, int count) {
    double mean = rb_statistic_mean(values, count), sum = 0;
    for (int index = 0; index < count; index++) sum += (values[index] - mean) * (values[index] - mean);
    return rb_math_sqrt(sum / count);
}
""");
}
