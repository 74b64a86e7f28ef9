/*
 * C runtime copying the zero-based field of a comma-separated line into out, up to a comma or line
 * end; field 1 of "a,bc" is "bc" (returns 2), while "a" has no field 1 (returns -1).
 */
namespace RuntimeCore.Csv
{
    class CsvRuntimeCore() : CRuntimeCore(context => "#include <string.h>\n#include <stdio.h>", """
static int rb_csv_field(const char *line, int index, char *out, int size) {
    while (index-- > 0 && line)
        if ((line = strchr(line, ','))) line++;
    if (!line || index < -1) return -1;
    int length = strcspn(line, ",\r\n");
    snprintf(out, size, "%.*s", length, line);
    return length;
}
""");
}
