/*
 * C runtime seeding rand and returning low + rand() % (high - low + 1), an integer from low to
 * high inclusive.
 */
namespace RuntimeCore.Random
{
    class RandomRuntimeCore() : CRuntimeCore(context => "#include <stdlib.h>", """
static void rb_random_seed(unsigned seed) {
    srand(seed);
}
static int rb_random_range(int low, int high) {
    return low + rand() % (high - low + 1);
}
""");
}
