/*
 * C runtime that prints text followed by a newline using puts.
 */
namespace RuntimeCore.Console
{
    class ConsoleRuntimeCore() : CRuntimeCore(context => "#include <stdio.h>", """
static void rb_console_print(const char *text) {
    puts(text);
}
""");
}
