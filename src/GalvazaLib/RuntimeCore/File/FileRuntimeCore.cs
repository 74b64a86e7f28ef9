/*
 * C runtime that writes a string to a file, returning 0 only if both the write and the close
 * succeed. It also reads a whole file into a malloc'd, NUL-terminated buffer the caller must free,
 * or returns NULL when the file cannot be opened or sized. The size comes from seeking to the end,
 * and the terminator goes after the bytes actually read.
 */
namespace RuntimeCore.File
{
    class FileRuntimeCore() : CRuntimeCore(context => "#include <stdio.h>\n#include <stdlib.h>", """
static int rb_file_write(const char *path, const char *text) {
    FILE *file = fopen(path, "wb");
    if (!file) return -1;
    int written = fputs(text, file);
    return fclose(file) == 0 && written >= 0 ? 0 : -1;
}
static char *rb_file_read(const char *path) {
    FILE *file = fopen(path, "rb");
    if (!file) return NULL;
    fseek(file, 0, SEEK_END);
    long size = ftell(file);
    rewind(file);
    char *text = size < 0 ? NULL : malloc(size + 1);
    if (text) text[fread(text, 1, size, file)] = '\0';
    fclose(file);
    return text;
}
""");
}
