/*
 * C runtime hit test: the point is inside when left <= x < left + width, and the same holds
 * vertically.
 */
namespace RuntimeCore.Mouse
{
    class MouseRuntimeCore() : CRuntimeCore(context => "", """
static int rb_mouse_inside(int x, int y, int left, int top, int width, int height) {
    return x >= left && x < left + width && y >= top && y < top + height;
}
""");
}
