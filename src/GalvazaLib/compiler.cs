/*
 * Builds the C runtime libraries that generated programs link against, and copies the SQLite
 * sources some of them need. CreateCores builds a fresh catalog on each call. CreateBuildPlan asks
 * the composer for every core that has a binding for the source language. ComposeSource then
 * decides, for each planned core, whether the caller's C already defines it or which of its
 * features must be generated. It repeats generation until no generated section pulls in further
 * features, rejects calls into cores outside the plan, and puts the pruned runtime ahead of the
 * caller's code.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using CSourceOptimizer = BraraLor.Core.CodeGen.CSourceOptimizer;
using RuntimeCore;

namespace BraraLor
{
    public static class ProjectRuntimeCoreCatalog
    {
        /// <summary>
        /// Returns new instances on every call, so each caller gets its own objects. ComposeSource
        /// looks cores up by Definition.Id, so ids in this list must be unique.
        /// </summary>
        public static IReadOnlyList<IRuntimeCore> CreateCores()
        {
            return [new RuntimeCore.Math.MathRuntimeCore(), new RuntimeCore.Statistic.StatisticRuntimeCore(), new RuntimeCore.Console.ConsoleRuntimeCore(), new RuntimeCore.Graphics.GraphicsRuntimeCore(), new RuntimeCore.Audio.AudioRuntimeCore(), new RuntimeCore.Chart.ChartRuntimeCore(), new RuntimeCore.Event.EventRuntimeCore(), new RuntimeCore.Keyboard.KeyboardRuntimeCore(), new RuntimeCore.Mouse.MouseRuntimeCore(), new RuntimeCore.SysInfo.SysInfoRuntimeCore(), new RuntimeCore.Disk.DiskRuntimeCore(), new RuntimeCore.Network.NetworkRuntimeCore(), new RuntimeCore.Serial.SerialRuntimeCore(), new RuntimeCore.NetworkEvent.NetworkEventRuntimeCore(), new RuntimeCore.SerialEvent.SerialEventRuntimeCore(), new RuntimeCore.Threading.ThreadingRuntimeCore(), new RuntimeCore.SQLite.SqliteRuntimeCore(), new RuntimeCore.File.FileRuntimeCore(), new RuntimeCore.Arguments.ArgumentsRuntimeCore(), new RuntimeCore.Csv.CsvRuntimeCore(), new RuntimeCore.Json.JsonRuntimeCore(), new RuntimeCore.DateTime.DateTimeRuntimeCore(), new RuntimeCore.Crypto.CryptoRuntimeCore(), new RuntimeCore.Handle.HandleRuntimeCore(), new RuntimeCore.Collections.CollectionsRuntimeCore(), new RuntimeCore.Image.ImageRuntimeCore(), new RuntimeCore.Compression.CompressionRuntimeCore(), new RuntimeCore.Xml.XmlRuntimeCore(), new RuntimeCore.Integers.IntegersRuntimeCore(), new RuntimeCore.FloatingPoint.FloatingPointRuntimeCore(), new RuntimeCore.Identity.IdentityRuntimeCore(), new RuntimeCore.Booleans.BooleansRuntimeCore(), new RuntimeCore.Strings.StringsRuntimeCore(), new RuntimeCore.Regex.RegexRuntimeCore(), new RuntimeCore.Random.RandomRuntimeCore()];
        }

        public static RuntimeCoreComposer CreateComposer()
        {
            return new RuntimeCoreComposer(CreateCores());
        }

        /// <summary>
        /// With no extension the language is "c". Every core with a binding for that language is
        /// requested; which ones end up included is left to the composer.
        /// </summary>
        public static RuntimeCoreBuildPlan CreateBuildPlan(BraraLorProjectConfiguration configuration, string? sourceExtension = null)
        {
            ArgumentNullException.ThrowIfNull(configuration);
            var languageId = sourceExtension is null ? "c" : CompilerCore.GetLanguage(sourceExtension).Id;
            var requestedCoreIds = CreateCores()
                .Where(core => core.LanguageBindings.ContainsKey(languageId))
                .Select(core => core.Definition.Id)
                .ToArray();
            // The graphics flag follows whether the graphics core was requested for this language,
            // compared case-insensitively, not whether the plan later includes it.
            var graphicsEnabled = requestedCoreIds.Contains("graphics", StringComparer.OrdinalIgnoreCase);
            return CreateComposer().CreateBuildPlan(requestedCoreIds, CreateContext(configuration, graphicsEnabled) with { LanguageId = languageId });
        }

        public static string ComposeSource(string languageGeneratedC, RuntimeCoreBuildPlan plan, BraraLorProjectConfiguration configuration, bool optimizeGeneratedC = true)
        {
            ArgumentNullException.ThrowIfNull(languageGeneratedC);
            ArgumentNullException.ThrowIfNull(plan);
            ArgumentNullException.ThrowIfNull(configuration);
            var argumentsIncluded = plan.IncludedCoreIds.Contains("arguments", StringComparer.OrdinalIgnoreCase);
            // main is rewritten only when the arguments core is planned and the source calls one
            // of its helpers, e.g. "rb_args_get (" matches. Otherwise the caller text is used
            // unchanged.
            var callerSource = argumentsIncluded && Regex.IsMatch(languageGeneratedC, @"\b(?:rb_args_(?:count|get|has_flag|option|init)|rb_env_get)\s*\(", RegexOptions.CultureInvariant)
                ? InitializeArguments(languageGeneratedC)
                : languageGeneratedC;
            var context = CreateContext(configuration, plan.UsesGraphics) with { LanguageId = plan.LanguageId };
            var cores = CreateCores();
            var included = plan.IncludedCoreIds.ToHashSet(StringComparer.OrdinalIgnoreCase);
            var languageId = plan.LanguageId;

            // Single throws if the plan names an id missing from the catalog or matched by more
            // than one core.
            var selectedCores = plan.IncludedCoreIds.Select(coreId => cores.Single(item => item.Definition.Id.Equals(coreId, StringComparison.OrdinalIgnoreCase))).ToArray();
            var bindings = new Dictionary<string, RuntimeLanguageBinding>(StringComparer.OrdinalIgnoreCase);
            var features = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
            var generatedSections = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var definedCores = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var core in selectedCores)
            {
                // A core counts as already present only if every API function has a static
                // definition in the caller source; such a core gets no generated section. A core
                // with no API functions also passes All and is treated as present.
                var definedFlags = core.Definition.ApiFunctions.Select(function => IsFunctionDefined(callerSource, function)).ToArray();
                if (definedFlags.All(defined => defined))
                {
                    definedCores.Add(core.Definition.Id);
                    continue;
                }
                if (definedFlags.Any(defined => defined))
                    throw new InvalidOperationException($"The C source contains only part of the '{core.Definition.Name}' runtime core. Remove the partial runtime helpers or restore the complete generated source before compiling.");
                if (!core.LanguageBindings.TryGetValue(languageId, out var bindingFactory))
                    throw new InvalidOperationException($"Runtime core '{core.Definition.Name}' does not provide bindings for {languageId}.");
                var binding = bindingFactory();
                bindings.Add(core.Definition.Id, binding);
                // The starting feature set is whatever the caller source itself references through
                // this binding.
                features.Add(core.Definition.Id, GetReferencedFeatures(binding, callerSource));
            }

            string combinedReferences;
            bool featuresExpanded;
            // Generated sections can call members or use types of other bindings, so the loop
            // repeats until a pass adds nothing. For example, if core A's section calls a helper
            // of core B that the caller never used, B's set grows and both are generated again.
            // Feature sets only grow and are bounded by binding members, so the loop ends.
            do
            {
                // Each pass regenerates every section from scratch with the current feature sets;
                // clearing also keeps Add from hitting duplicate keys.
                generatedSections.Clear();
                foreach (var core in selectedCores)
                {
                    if (definedCores.Contains(core.Definition.Id)) continue;
                    var section = core.GenerateC(context, languageId, features[core.Definition.Id]);
                    // Sections that are empty or whitespace are dropped and add nothing to the
                    // combined text.
                    if (!string.IsNullOrWhiteSpace(section)) generatedSections.Add(core.Definition.Id, section);
                }
                var generatedText = string.Join(Environment.NewLine, generatedSections.Values);
                combinedReferences = callerSource + Environment.NewLine + generatedText;
                featuresExpanded = false;
                foreach (var (coreId, binding) in bindings)
                {
                    var referenced = GetReferencedFeatures(binding, combinedReferences);
                    referenced.ExceptWith(features[coreId]);
                    if (referenced.Count == 0) continue;
                    features[coreId].UnionWith(referenced);
                    featuresExpanded = true;
                }
            } while (featuresExpanded);

            // Only cores outside the plan are checked: any whose API function is called in the
            // combined text without a static definition there makes composition fail.
            var missing = cores
                .Where(core => !included.Contains(core.Definition.Id))
                .Where(core => core.Definition.ApiFunctions.Any(function => IsFunctionReferenced(combinedReferences, function) && !IsFunctionDefined(combinedReferences, function)))
                .Select(core => core.Definition.Name)
                .ToArray();
            if (missing.Length > 0)
                throw new InvalidOperationException($"Generated C requires runtime library {string.Join(", ", missing)}, but no binding is available for language '{languageId}'.");

            // Pruning is done against the caller source. The runtime goes before the caller code,
            // so its definitions appear ahead of their uses in the C file.
            var runtime = CSourceOptimizer.GroupRuntimeSections(CSourceOptimizer.PruneRuntime(string.Join(Environment.NewLine, generatedSections.Values), callerSource));
            var source = string.IsNullOrWhiteSpace(runtime) ? callerSource : runtime + Environment.NewLine + callerSource;
            // Without optimization, the only cleanup is removing repeated includes.
            return optimizeGeneratedC ? CSourceOptimizer.Minimize(source) : CSourceOptimizer.DeduplicateIncludes(source);
        }

        /// <summary>
        /// Finds the first "int main(" whose parameter list has no ")" and is followed by ") {".
        /// For example, "int main(void) {" becomes "int main(int argc, char **argv) {" plus a new
        /// line "    rb_args_init(argc, argv);", and the rest of the source follows unchanged.
        /// </summary>
        static string InitializeArguments(string source)
        {
            var signature = Regex.Match(
                source,
                @"(?m)(?<signature>\bint\s+main\s*\()(?<parameters>[^)]*)(?<close>\)\s*\{)",
                RegexOptions.CultureInvariant);
            if (!signature.Success)
                throw new InvalidOperationException("The arguments runtime requires a generated int main(void) or int main(argc, argv) entry point.");

            var parameters = signature.Groups["parameters"].Value.Trim();
            var signatureText = signature.Groups["signature"].Value;
            string replacement;
            if (parameters.Length == 0 || parameters.Equals("void", StringComparison.Ordinal))
            {
                replacement = signatureText + "int argc, char **argv" + signature.Groups["close"].Value;
            }
            else if (Regex.IsMatch(
                parameters,
                @"^\s*int\s+argc\s*,\s*char\s*\*+\s*argv\s*(?:\[\s*\])?\s*$",
                RegexOptions.CultureInvariant))
            {
                // Signatures such as "int argc, char **argv" or "int argc, char *argv[]" already
                // match and are kept verbatim; the parameter names must be exactly argc and argv.
                replacement = signature.Value;
            }
            else
            {
                throw new InvalidOperationException(
                    "The arguments runtime requires main parameters named int argc and char **argv.");
            }

            // The replacement always ends with the brace matched by the close group, so the head
            // is the whole signature up to and including "{".
            var openBrace = replacement.LastIndexOf('{');
            var replacementHead = replacement[..(openBrace + 1)];
            return source[..signature.Index]
                + replacementHead + Environment.NewLine
                + "    rb_args_init(argc, argv);"
                + source[(signature.Index + signature.Length)..];
        }

        /// <summary>
        /// The graphics flag comes from the caller, not from the configuration; the final context
        /// argument is passed as null.
        /// </summary>
        static RuntimeCoreContext CreateContext(BraraLorProjectConfiguration configuration, bool graphicsEnabled)
        {
            return new RuntimeCoreContext(configuration.TargetPlatform, configuration.ScreenWidth, configuration.ScreenHeight, graphicsEnabled, configuration.SqliteAmalgamationPath, null);
        }

        /// <summary>
        /// Matches a line starting with "static" whose declaration runs on that line up to the name
        /// and a parameter list, with "{" after ")". "static int f(void) {" matches. A prototype
        /// ending in ";" does not match, and neither does a definition without static.
        /// </summary>
        private static bool IsFunctionDefined(string source, string functionName)
        {
            return Regex.IsMatch(source, @"(?m)^[ \t]*static\b[^\r\n;{}]*\b" + Regex.Escape(functionName) + @"\s*\([^;\r\n{}]*\)\s*\{", RegexOptions.CultureInvariant);
        }

        private static bool IsFunctionReferenced(string source, string functionName)
        {
            // Any occurrence of the name followed by "(" counts, including definitions and
            // prototypes. The leading word boundary stops "my_rb_args_get(" from matching
            // "rb_args_get".
            return Regex.IsMatch(source, @"\b" + Regex.Escape(functionName) + @"\s*\(", RegexOptions.CultureInvariant);
        }

        private static bool IsTypeReferenced(string source, string generatedCType)
        {
            // Type names are matched as whole identifiers, with no "(" needed, so declarations and
            // casts both count.
            return Regex.IsMatch(source, @"(?<![A-Za-z0-9_])" + Regex.Escape(generatedCType) + @"(?![A-Za-z0-9_])", RegexOptions.CultureInvariant);
        }

        /// <summary>
        /// The set mixes two kinds of keys: generated C names of members that are called, and the
        /// binding-side Name of data types whose C type appears. Only data types that emit C or
        /// carry a C declaration are considered.
        /// </summary>
        private static HashSet<string> GetReferencedFeatures(RuntimeLanguageBinding binding, string source)
        {
            var features = binding.Members.Where(member => member.GeneratedCName is not null && IsFunctionReferenced(source, member.GeneratedCName)).Select(member => member.GeneratedCName!).ToHashSet(StringComparer.Ordinal);
            foreach (var dataType in binding.DataTypes.Values.Where(type => type.EmitC is not null || !string.IsNullOrWhiteSpace(type.GeneratedCDeclaration)))
                if (IsTypeReferenced(source, dataType.GeneratedCType))
                    features.Add(dataType.Name);
            return features;
        }

        /// <summary>
        /// Each binding factory is called once more to read its Methods keys. Case-insensitive
        /// Distinct keeps the first spelling met in catalog order.
        /// </summary>
        public static IReadOnlyList<string> CompletionWords(string languageId)
        {
            ArgumentException.ThrowIfNullOrWhiteSpace(languageId);
            return CreateCores()
                .Where(core => core.LanguageBindings.TryGetValue(languageId, out _))
                .SelectMany(core => core.LanguageBindings[languageId]().Methods.Keys)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToArray();
        }

        /// <summary>
        /// Requires a configured amalgamation path and a sqlite3.h beside it. Both files are copied
        /// into sourceDirectory as sqlite3.c and sqlite3.h, whatever the source file was named.
        /// </summary>
        public static async Task PrepareDependenciesAsync(
            BraraLorProjectConfiguration configuration,
            string sourceDirectory,
            CancellationToken cancellationToken)
        {
            var amalgamation = Path.GetFullPath(
                configuration.SqliteAmalgamationPath
                ?? throw new InvalidOperationException("The SQLite runtime requires a configured sqlite3.c amalgamation file."));
            if (!File.Exists(amalgamation))
                throw new FileNotFoundException("The configured SQLite amalgamation was not found.", amalgamation);
            var sqliteHeader = Path.Combine(Path.GetDirectoryName(amalgamation)!, "sqlite3.h");
            if (!File.Exists(sqliteHeader))
                throw new FileNotFoundException("The configured SQLite amalgamation directory must also contain sqlite3.h.", sqliteHeader);
            Directory.CreateDirectory(sourceDirectory);
            await CopyDependencyAsync(
                amalgamation,
                Path.Combine(sourceDirectory, "sqlite3.c"),
                cancellationToken).ConfigureAwait(false);
            await CopyDependencyAsync(
                sqliteHeader,
                Path.Combine(sourceDirectory, "sqlite3.h"),
                cancellationToken).ConfigureAwait(false);
        }

        private static async Task CopyDependencyAsync(string sourcePath, string targetPath, CancellationToken cancellationToken)
        {
            // Skips when source and target strings are equal ignoring case, so a file is not
            // opened for reading and truncated by FileMode.Create at once. Paths that differ only
            // in form are not treated as equal.
            if (string.Equals(sourcePath, targetPath, StringComparison.OrdinalIgnoreCase))
                return;
            await using var source = new FileStream(
                sourcePath,
                FileMode.Open,
                FileAccess.Read,
                FileShare.Read,
                81920,
                FileOptions.Asynchronous | FileOptions.SequentialScan);
            await using var destination = new FileStream(
                targetPath,
                FileMode.Create,
                FileAccess.Write,
                FileShare.None,
                81920,
                FileOptions.Asynchronous | FileOptions.SequentialScan);
            await source.CopyToAsync(destination, cancellationToken).ConfigureAwait(false);
        }
    }
}
