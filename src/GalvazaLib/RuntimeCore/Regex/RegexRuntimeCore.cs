/*
 * C runtime matching POSIX extended regular expressions: it returns 1 on a match, 0 on no match,
 * and -1 when the pattern, such as "(", fails to compile.
 */
namespace RuntimeCore.Regex
{
    class RegexRuntimeCore() : CRuntimeCore(context => "#include <regex.h>", """
static int rb_regex_match(const char *pattern, const char *text) {
    regex_t expression;
    if (regcomp(&expression, pattern, REG_EXTENDED | REG_NOSUB) != 0) return -1;
    int matched = regexec(&expression, text, 0, 0, 0) == 0;
    regfree(&expression);
    return matched;
}
""");
}
