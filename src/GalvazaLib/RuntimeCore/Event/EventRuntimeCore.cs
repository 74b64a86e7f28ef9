/*
 * C runtime keeping 64 parameterless handlers indexed by event number. Out-of-range numbers,
 * negatives included through the unsigned cast, are ignored, and raising an empty slot returns 0.
 * rb_event_wait polls one descriptor for input, raises the event when it is ready and returns
 * poll's result.
 */
namespace RuntimeCore.Event
{
    class EventRuntimeCore() : CRuntimeCore(context => "#include <poll.h>\nstatic void (*rb_event_handlers[64])(void);", """
static void rb_event_on(int event, void (*handler)(void)) {
    if ((unsigned)event < 64) rb_event_handlers[event] = handler;
}
static int rb_event_raise(int event) {
    if ((unsigned)event >= 64 || !rb_event_handlers[event]) return 0;
    rb_event_handlers[event]();
    return 1;
}
static int rb_event_wait(int fd, int event, int timeout_ms) {
    struct pollfd descriptor = { fd, POLLIN, 0 };
    int ready = poll(&descriptor, 1, timeout_ms);
    if (ready > 0) rb_event_raise(event);
    return ready;
}
""");
}
