/*
 * C runtime starting at most 64 threads, one per argument, stopping at the first failed create; it
 * then joins each started thread and returns how many were started.
 */
namespace RuntimeCore.Threading
{
    class ThreadingRuntimeCore() : CRuntimeCore(context => "#include <pthread.h>", """
static int rb_threading_run(void *(*work)(void *), void **arguments, int count) {
    pthread_t threads[64];
    int started = 0;
    while (started < count && started < 64 && pthread_create(&threads[started], 0, work, arguments[started]) == 0) started++;
    for (int index = 0; index < started; index++) pthread_join(threads[index], 0);
    return started;
}
""");
}
