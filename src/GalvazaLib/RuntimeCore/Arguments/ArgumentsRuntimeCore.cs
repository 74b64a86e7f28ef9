/*
 * C runtime for command-line arguments and environment variables; rb_args_init stores argc and
 * argv in file-scope statics that the rb_args functions read, so it must be called before them.
 */
namespace RuntimeCore.Arguments
{
    /// <summary>
    /// Indexes skip the program name, so index 0 is the first user argument, and out-of-range gets
    /// return "". rb_args_option accepts both name=value and name value: with -n galvaza -m=fast,
    /// -n gives galvaza and -m gives fast, while a name in last place gives "".
    /// </summary>
    class ArgumentsRuntimeCore() : CRuntimeCore(context => "#include <stdlib.h>\n#include <string.h>\nstatic int rb_args_argc;\nstatic char **rb_args_argv;", """
static void rb_args_init(int argc, char **argv) {
    rb_args_argc = argc;
    rb_args_argv = argv;
}
static int rb_args_count(void) {
    return rb_args_argc > 0 ? rb_args_argc - 1 : 0;
}
static const char *rb_args_get(int index) {
    return index >= 0 && index < rb_args_count() ? rb_args_argv[index + 1] : "";
}
static int rb_args_has_flag(const char *name) {
    for (int index = 0; index < rb_args_count(); index++)
        if (!strcmp(rb_args_get(index), name)) return 1;
    return 0;
}
static const char *rb_args_option(const char *name) {
    size_t length = strlen(name);
    for (int index = 0; index < rb_args_count(); index++) {
        const char *argument = rb_args_get(index);
        if (!strncmp(argument, name, length) && argument[length] == '=') return argument + length + 1;
        if (!strcmp(argument, name)) return rb_args_get(index + 1);
    }
    return "";
}
static const char *rb_env_get(const char *name) {
    const char *value = getenv(name);
    return value ? value : "";
}
""");
}
