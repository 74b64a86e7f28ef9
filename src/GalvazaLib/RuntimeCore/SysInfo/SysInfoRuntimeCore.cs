/*
 * C runtime returning the context's target platform, placed in the prelude as a string macro.
 */
namespace RuntimeCore.SysInfo
{
    class SysInfoRuntimeCore() : CRuntimeCore(context => $"#define RB_TARGET_PLATFORM \"{context.TargetPlatform}\"", """
static const char *rb_sysinfo_platform(void) {
    return RB_TARGET_PLATFORM;
}
""");
}
