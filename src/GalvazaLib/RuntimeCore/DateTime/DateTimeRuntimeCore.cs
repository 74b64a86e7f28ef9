/*
 * C runtime formatting Unix seconds as a UTC timestamp: 0 gives 1970-01-01T00:00:00Z and returns
 * its length 20, or 0 if out is too small.
 */
namespace RuntimeCore.DateTime
{
    class DateTimeRuntimeCore() : CRuntimeCore(context => "#include <time.h>", """
static int rb_datetime_format(long long seconds, char *out, int size) {
    time_t moment = seconds;
    struct tm parts;
    return (int)strftime(out, size, "%Y-%m-%dT%H:%M:%SZ", gmtime_r(&moment, &parts));
}
""");
}
