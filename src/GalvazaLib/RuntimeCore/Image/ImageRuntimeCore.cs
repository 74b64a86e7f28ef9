/*
 * C runtime saving width by height RGB bytes as a binary P6 image with maximum value 255; it
 * returns 0 only when every byte is written and the file closes, otherwise -1.
 */
namespace RuntimeCore.Image
{
    class ImageRuntimeCore() : CRuntimeCore(context => "#include <stdio.h>", """
static int rb_image_save_ppm(const char *path, int width, int height, const unsigned char *rgb) {
    FILE *file = fopen(path, "wb");
    if (!file) return -1;
    fprintf(file, "P6\n%d %d\n255\n", width, height);
    size_t size = (size_t)width * height * 3, written = fwrite(rgb, 1, size, file);
    return fclose(file) == 0 && written == size ? 0 : -1;
}
""");
}
