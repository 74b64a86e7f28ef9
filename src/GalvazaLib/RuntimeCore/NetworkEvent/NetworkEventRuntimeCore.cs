/*
 * C runtime polling a socket through rb_event_wait, so it depends on the Event core.
 */
namespace RuntimeCore.NetworkEvent
{
    class NetworkEventRuntimeCore() : CRuntimeCore(context => "", """
static int rb_networkevent_poll(int socket, int event, int timeout_ms) {
    return rb_event_wait(socket, event, timeout_ms);
}
""");
}
