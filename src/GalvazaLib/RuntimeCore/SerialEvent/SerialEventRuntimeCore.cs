/*
 * C runtime polling a serial descriptor through the Event core's rb_event_wait.
 */
namespace RuntimeCore.SerialEvent
{
    class SerialEventRuntimeCore() : CRuntimeCore(context => "", """
static int rb_serialevent_poll(int fd, int event, int timeout_ms) {
    return rb_event_wait(fd, event, timeout_ms);
}
""");
}
