/*
 * C run-length encoder writing each run as count then character, so "aaab" becomes "3a1b" and 4 is
 * returned; if the output and its terminator do not fit in size it returns -1.
 */
namespace RuntimeCore.Compression
{
    class CompressionRuntimeCore() : CRuntimeCore(context => "#include <stdio.h>", """
static int rb_compression_rle(const char *text, char *out, int size) {
    int length = 0, run;
    if (size > 0) *out = '\0';
    for (; *text; text += run) {
        for (run = 1; text[run] == *text; run++);
        length += snprintf(out + length, length < size ? size - length : 0, "%d%c", run, *text);
    }
    return length < size ? length : -1;
}
""");
}
