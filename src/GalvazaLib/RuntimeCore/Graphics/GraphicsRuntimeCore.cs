/*
 * C runtime reporting the context's screen size through macros in the prelude, so a ScreenWidth of
 * 800 makes rb_graphics_width return 800.
 */
namespace RuntimeCore.Graphics
{
    class GraphicsRuntimeCore() : CRuntimeCore(context => $"#define RB_SCREEN_WIDTH {context.ScreenWidth}\n#define RB_SCREEN_HEIGHT {context.ScreenHeight}", """
static int rb_graphics_width(void) {
    return RB_SCREEN_WIDTH;
}
static int rb_graphics_height(void) {
    return RB_SCREEN_HEIGHT;
}
""");
}
