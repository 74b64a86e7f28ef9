/*
 * C runtime for a growable list of doubles, with its typedef emitted only when the List feature is
 * requested.
 */
namespace RuntimeCore.Collections
{
    /// <summary>
    /// When full, rb_list_add grows capacity to twice plus 8 (0 to 8, then 24); it returns the new
    /// item's index, or -1 if realloc fails, leaving the list unchanged.
    /// </summary>
    class CollectionsRuntimeCore() : CRuntimeCore(context => "#include <stdlib.h>", """
static int rb_list_add(rb_list *list, double value) {
    if (list->count == list->capacity) {
        double *items = realloc(list->items, (list->capacity * 2 + 8) * sizeof *items);
        if (!items) return -1;
        list->items = items;
        list->capacity = list->capacity * 2 + 8;
    }
    list->items[list->count] = value;
    return list->count++;
}
""", new RuntimeDataType("List", "rb_list", "typedef struct { double *items; int count; int capacity; } rb_list;"));
}
