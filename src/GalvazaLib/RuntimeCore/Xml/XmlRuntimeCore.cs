/*
 * C runtime printing text to standard output with &, <, > and double quotes replaced by XML
 * entities, so "< prints &quot;&lt;.
 */
namespace RuntimeCore.Xml
{
    class XmlRuntimeCore() : CRuntimeCore(context => "#include <stdio.h>", """
static void rb_xml_print_escaped(const char *text) {
    for (; *text; text++) {
        if (*text == '&') fputs("&amp;", stdout);
        else if (*text == '<') fputs("&lt;", stdout);
        else if (*text == '>') fputs("&gt;", stdout);
        else if (*text == '"') fputs("&quot;", stdout);
        else putchar(*text);
    }
}
""");
}
