/*
 * C runtime that rings the terminal bell by writing a BEL character and flushing it.
 */
namespace RuntimeCore.Audio
{
    class AudioRuntimeCore() : CRuntimeCore(context => "#include <stdio.h>", """
static void rb_audio_beep(void) {
    fputs("\a", stdout);
    fflush(stdout);
}
""");
}
