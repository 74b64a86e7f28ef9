/*
 * C runtime that parses true, yes or 1, in any letter case, as 1 and anything else as 0.
 */
namespace RuntimeCore.Booleans
{
    class BooleansRuntimeCore() : CRuntimeCore(context => "#include <strings.h>", """
static int rb_booleans_parse(const char *text) {
    return !strcasecmp(text, "true") || !strcasecmp(text, "yes") || !strcasecmp(text, "1");
}
""");
}
