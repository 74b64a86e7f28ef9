/*
 * C runtime reading one character, or EOF, from standard input with getchar.
 */
namespace RuntimeCore.Keyboard
{
    class KeyboardRuntimeCore() : CRuntimeCore(context => "#include <stdio.h>", """
static int rb_keyboard_read(void) {
    return getchar();
}
""");
}
