/*
 * C runtime returning the bytes available to unprivileged users on the path's filesystem, f_bavail
 * times f_frsize, or -1 if statvfs fails.
 */
namespace RuntimeCore.Disk
{
    class DiskRuntimeCore() : CRuntimeCore(context => "#include <sys/statvfs.h>", """
static long long rb_disk_free(const char *path) {
    struct statvfs status;
    return statvfs(path, &status) == 0 ? (long long)status.f_bavail * status.f_frsize : -1;
}
""");
}
