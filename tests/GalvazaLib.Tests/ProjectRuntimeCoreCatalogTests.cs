/*
 * Tests the project runtime catalog: the build plan for C, completion words, copying the SQLite
 * amalgamation, source composition and optimization, and an end-to-end run that compiles a program
 * using every core with gcc and checks what it prints. One configuration and plan are shared by
 * the tests.
 */
using System.Diagnostics;
using BraraLor;
using BraraLor.Core.CodeGen;
using RuntimeCore;
using Xunit;
using static BraraLor.ProjectRuntimeCoreCatalog;

namespace GalvazaLib.Tests
{
    public class ProjectRuntimeCoreCatalogTests
    {
        /// <summary>
        /// A ScreenWidth of 800 differs from the 640 default, so seeing 800 in the end-to-end
        /// output shows the context reaches the Graphics prelude.
        /// </summary>
        static readonly BraraLorProjectConfiguration Configuration = new() { ScreenWidth = 800 };
        /// <summary>
        /// Built once for the .c extension and shared by every test.
        /// </summary>
        static readonly RuntimeCoreBuildPlan Plan = CreateBuildPlan(Configuration, ".c");

        static string Compose(string source) => ComposeSource(source, Plan, Configuration);

        [Fact]
        public void BuildPlanForCHoldsEveryCoreInCatalogOrder()
        {
            Assert.Equal(CreateCores().Select(core => core.Definition.Id), Plan.IncludedCoreIds);
            Assert.Equal(("c", true), (Plan.LanguageId, Plan.UsesGraphics));
            Assert.Throws<NotSupportedException>(() => CreateBuildPlan(Configuration, ".cs"));
            // One unknown id makes the whole request fail, even though math is known.
            Assert.Throws<InvalidOperationException>(() => CreateComposer().CreateBuildPlan(["math", "nothing"], new("", 0, 0, false, null, "c")));
        }

        [Fact]
        public void CompletionWordsHoldTheArgumentsCore()
        {
            // Except yields the names missing from the completion words, so an empty result means
            // each Arguments function is offered.
            Assert.Empty(new[] { "rb_args_init", "rb_args_count", "rb_args_get", "rb_args_has_flag", "rb_args_option", "rb_env_get" }.Except(CompletionWords("c")));
            Assert.Throws<ArgumentException>(() => CompletionWords(""));
        }

        [Fact]
        public async Task PrepareDependenciesCopiesTheAmalgamation()
        {
            // The trailing slash lets the paths below be built by plain concatenation.
            var folder = Directory.CreateTempSubdirectory().FullName + "/";
            var configuration = new BraraLorProjectConfiguration { SqliteAmalgamationPath = folder + "sqlite3.c" };
            File.WriteAllText(folder + "sqlite3.c", "c");
            // With only sqlite3.c in place and no sqlite3.h, preparation throws
            // FileNotFoundException.
            await Assert.ThrowsAsync<FileNotFoundException>(() => PrepareDependenciesAsync(configuration, folder + "source", default));
            File.WriteAllText(folder + "sqlite3.h", "h");
            await PrepareDependenciesAsync(configuration, folder + "source", default);
            // Both files are copied unchanged into the source folder: their contents c and h join
            // to ch.
            Assert.Equal("ch", File.ReadAllText(folder + "source/sqlite3.c") + File.ReadAllText(folder + "source/sqlite3.h"));
            // A default configuration has no amalgamation path, and preparing with it throws
            // InvalidOperationException.
            await Assert.ThrowsAsync<InvalidOperationException>(() => PrepareDependenciesAsync(new(), folder, default));
        }

        [Fact]
        public void ComposeChecksItsSourceAndOptimizes()
        {
            // Source that defines a function with a runtime function's name is rejected.
            Assert.Throws<InvalidOperationException>(() => Compose("static int rb_statistic_mean() {\n}"));
            // A plan holding only console cannot satisfy a call to rb_math_sqrt, and the error
            // names the Math library.
            var missing = Assert.Throws<InvalidOperationException>(() => ComposeSource("int f() { rb_math_sqrt(4); }", Plan with { IncludedCoreIds = ["console"] }, Configuration));
            Assert.Contains("requires runtime library Math", missing.Message);
            // The // inside the string literal must survive comment stripping, while the block
            // comment and the line comment are removed.
            var source = "#include <stdio.h>\n/* note */\nvoid f() {\n    rb_console_print(\"//\"); // call\n}";
            // Optimized output trims indentation and drops the line that held only a comment.
            Assert.EndsWith("void f() {\nrb_console_print(\"//\");\n}", Compose(source));
            // Passing false skips optimization, so the source after its 19-character include line
            // appears unchanged.
            var unoptimized = ComposeSource(source, Plan, Configuration, false);
            Assert.EndsWith(source[19..], unoptimized);
            // Two pieces means <stdio.h> occurs once, although both the source and the Console
            // prelude include it.
            Assert.Equal(2, unoptimized.Split("<stdio.h>").Length);
            var runtime = "#define N 1\nstatic int rb_a() {\n}\nstatic int rb_b() {\n    rb_a();\n}\n";
            // rb_b is kept because the caller names it, rb_a because kept rb_b calls it, and rb_c
            // is dropped; the define outside any function stays.
            Assert.Equal(runtime, CSourceOptimizer.PruneRuntime(runtime + "static int rb_c() {\n}\n", "rb_b();"));
        }

        [Fact]
        public void ComposedProgramRunsEveryCore()
        {
            // Taking every completion word's address in the function array references each runtime
            // function, so the composed program keeps them all and compiles under -Wall -Werror.
            var words = CompletionWords("c");
            var folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(folder + "/program.c", Compose($$"""
            /* {{string.Join(" ", words.Except(["rb_math_sqrt"]).Select(word => word + "()"))}} */
            int main(void) {
                void *functions[] = { {{string.Join(", ", words.Select(word => "(void *)" + word))}} };
                double values[] = { 1, 3 };
                rb_list list = { 0 };
                char field[8], runs[8], date[32];
                printf("%g %d %d %s %s ", rb_statistic_stddev(values, 2), rb_list_add(&list, 4), rb_graphics_width(), rb_args_option("-n"), rb_args_option("-m"));
                int handle = rb_handle_new(functions);
                printf("%d %d %d %d %x ", rb_csv_field("a,bc", 1, field, 8), rb_csv_field("a", 1, field, 8), rb_compression_rle("aaab", runs, 8), rb_datetime_format(0, date, 32), rb_crypto_hash("a"));
                rb_json_print_string("\"<\n");
                rb_xml_print_escaped("\"<");
                printf(" %s %s %s %d %d %d %d %d %lld %d ", field, runs, date, rb_regex_match("^a+b$", "aab"), rb_regex_match("b$", "ba"), rb_regex_match("(", ""), rb_booleans_parse("YES"), rb_booleans_parse("no"), rb_integers_gcd(12, -18), rb_handle_get(handle) == functions);
                rb_handle_free(handle);
                printf("%d %d %d", handle, rb_handle_get(handle) == 0, rb_sqlite_exec("test.db", "create table t(v); insert into t values(42)"));
                printf(" %lld %lld", rb_sqlite_scalar("test.db", "select v from t"), rb_sqlite_scalar("test.db", "select 1 where 0"));
            }
            """));
            // Links the math, SQLite and pthread libraries and runs with -n galvaza -m=fast to
            // exercise both option forms.
            var command = "gcc -std=gnu11 -Wall -Werror program.c -lm -lsqlite3 -pthread && ./a.out -n galvaza -m=fast";
            // Runs in the temporary folder, so test.db is created there.
            using var shell = Process.Start(new ProcessStartInfo("sh", ["-c", command]) { WorkingDirectory = folder, RedirectStandardOutput = true })!;
            // Expected values in order: stddev 1, list index 0, width 800, options galvaza and
            // fast, CSV lengths 2 and -1, RLE length 4, date length 20, hash e40c292c, the escaped
            // JSON and XML, field bc, runs 3a1b, the epoch date, regex results 1 0 -1, booleans 1
            // 0, gcd 6, handle lookup 1, handle 1, lookup after free 1, exec 0, scalar 42, and -1
            // when no row comes back.
            Assert.Equal("1 0 800 galvaza fast 2 -1 4 20 e40c292c \"\\\"<\\u000a\"&quot;&lt; bc 3a1b 1970-01-01T00:00:00Z 1 0 -1 1 0 6 1 1 1 0 42 -1", shell.StandardOutput.ReadToEnd());
        }
    }
}
