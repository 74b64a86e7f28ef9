/*
 * C runtime mapping pointers to 1-based integer handles in a 256-slot table; a new handle takes
 * the first empty slot, and -1 is returned when the table is full. Handles out of range, 0
 * included, give NULL from rb_handle_get and are ignored by rb_handle_free.
 */
namespace RuntimeCore.Handle
{
    class HandleRuntimeCore() : CRuntimeCore(context => "static void *rb_handle_table[256];", """
static int rb_handle_new(void *pointer) {
    int index = 0;
    while (index < 256 && rb_handle_table[index]) index++;
    if (index == 256) return -1;
    rb_handle_table[index] = pointer;
    return index + 1;
}
static void *rb_handle_get(int handle) {
    return (unsigned)(handle - 1) < 256 ? rb_handle_table[handle - 1] : 0;
}
static void rb_handle_free(int handle) {
    if ((unsigned)(handle - 1) < 256) rb_handle_table[handle - 1] = 0;
}
""");
}
