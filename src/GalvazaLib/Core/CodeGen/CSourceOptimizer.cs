/*
 * Rewrites C source as text with regexes rather than a parser: it prunes unused static runtime
 * functions, moves include lines first, drops repeated includes, and strips comments and blank
 * lines. CRuntimeCore splits its C text with the same function pattern, so runtime functions must
 * keep that shape: a line starting with static, the name before the parenthesis, the opening brace
 * ending the line, and a closing brace alone at column zero.
 */
using System.Text.RegularExpressions;

namespace BraraLor.Core.CodeGen
{
    public static class CSourceOptimizer
    {
        internal static readonly Regex FunctionPattern = new(@"(?ms)^static[^(;]*?(\w+)\([^\n;]*\{$.*?^\}\n?");
        static readonly Regex CommentOrLiteralPattern = new(@"(?s)""(\\.|[^""\\\n])*""|'(\\.|[^'\\\n])*'|(?<comment>/\*.*?\*/|//[^\n]*)");

        public static string PruneRuntime(string runtime, string callerSource)
        {
            var functions = FunctionPattern.Matches(runtime);
            var kept = new HashSet<string>();
            var reachingSource = callerSource;
            // Repeats until nothing changes: each pass keeps the first unkept function whose name
            // appears as a whole word in the caller or in a kept body, so helpers of kept
            // functions are kept too; e.g. a caller naming rb_b keeps rb_b, whose body then keeps
            // rb_a.
            while (functions.FirstOrDefault(function => !kept.Contains(function.Value) && Regex.IsMatch(reachingSource, $@"\b{function.Groups[1]}\b")) is { } function)
            {
                kept.Add(function.Value);
                reachingSource += "\n" + function.Value;
            }
            // Unkept functions become empty; text outside any function match, such as defines,
            // stays.
            return FunctionPattern.Replace(runtime, function => kept.Contains(function.Value) ? function.Value : "");
        }

        public static string GroupRuntimeSections(string runtime)
        {
            // OrderBy is stable, so include lines move to the top in their order and all other
            // lines keep theirs.
            return string.Join("\n", runtime.Split('\n').OrderBy(line => !IsInclude(line)));
        }

        public static string DeduplicateIncludes(string source)
        {
            var includes = new HashSet<string>();
            return string.Join("\n", source.Split('\n').Where(line => !IsInclude(line) || includes.Add(line.Trim())));
        }

        public static string Minimize(string source)
        {
            // String and char literals are matched too, so a // inside a literal is not taken as a
            // comment; each comment becomes a space, which keeps the tokens on either side apart.
            var withoutComments = CommentOrLiteralPattern.Replace(source, match => match.Groups["comment"].Success ? " " : match.Value);
            return DeduplicateIncludes(string.Join("\n", withoutComments.Split('\n').Select(line => line.Trim()).Where(line => line.Length > 0)));
        }

        static bool IsInclude(string line) => line.TrimStart().StartsWith("#include");
    }
}
