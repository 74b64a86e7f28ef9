/*
 * C runtime upper-casing a string in place with toupper and returning the same pointer.
 */
namespace RuntimeCore.Strings
{
    class StringsRuntimeCore() : CRuntimeCore(context => "#include <ctype.h>", """
static char *rb_strings_upper(char *text) {
    for (char *character = text; *character; character++) *character = (char)toupper((unsigned char)*character);
    return text;
}
""");
}
