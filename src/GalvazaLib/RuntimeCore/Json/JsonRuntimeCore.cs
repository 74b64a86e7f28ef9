namespace RuntimeCore.Json
{
    class JsonRuntimeCore() : CRuntimeCore(context => "#include <stdio.h>", """
static void rb_json_print_string(const char *text) {
    putchar('"');
    for (; *text; text++) {
        if (*text == '"' || *text == '\\') printf("\\%c", *text);
        else if ((unsigned char)*text < 0x20) printf("\\u%04x", *text);
        else putchar(*text);
    }
    putchar('"');
}
""");
}
