/*
 * C runtime opening a device read-write without making it the controlling terminal.
 */
namespace RuntimeCore.Serial
{
    class SerialRuntimeCore() : CRuntimeCore(context => "#include <fcntl.h>", """
static int rb_serial_open(const char *device) {
    return open(device, O_RDWR | O_NOCTTY);
}
""");
}
