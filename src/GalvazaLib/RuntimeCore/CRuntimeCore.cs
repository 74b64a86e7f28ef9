/*
 * Base for runtime cores written as C text. The constructor splits the function text into static
 * functions with the optimizer's function pattern, derives the core's id, name and API list from
 * their names, and binds each function and data type for language c. GenerateC then emits the
 * prelude followed by the data type declarations and functions whose names are in the requested
 * feature set. Data types are matched by Name, such as List, not by their C type name.
 */
namespace RuntimeCore
{
    public abstract class CRuntimeCore : IRuntimeCore
    {
        readonly Func<RuntimeCoreContext, string> prelude;
        readonly System.Text.RegularExpressions.MatchCollection functions;
        readonly RuntimeDataType[] dataTypes;

        protected CRuntimeCore(Func<RuntimeCoreContext, string> prelude, string functions, params RuntimeDataType[] dataTypes)
        {
            this.prelude = prelude;
            this.functions = BraraLor.Core.CodeGen.CSourceOptimizer.FunctionPattern.Matches(functions);
            this.dataTypes = dataTypes;
            // The class name minus RuntimeCore is the name, and its lowercase is the id:
            // SqliteRuntimeCore gives Sqlite and sqlite.
            var name = GetType().Name.Replace("RuntimeCore", "");
            Definition = new(name.ToLowerInvariant(), name, this.functions.Select(function => function.Groups[1].Value).ToArray());
            // Each call to the factory builds a new binding; data types with the same Name would
            // make ToDictionary throw.
            LanguageBindings = new Dictionary<string, Func<RuntimeLanguageBinding>>
            {
                ["c"] = () => new(Definition.ApiFunctions.ToDictionary(function => function, function => new RuntimeLanguageMember(function)), dataTypes.ToDictionary(dataType => dataType.Name)),
            };
        }

        public RuntimeCoreDefinition Definition { get; }

        public IReadOnlyDictionary<string, Func<RuntimeLanguageBinding>> LanguageBindings { get; }

        public string GenerateC(RuntimeCoreContext context, string languageId, IReadOnlySet<string> features)
        {
            var sections = dataTypes.Where(dataType => features.Contains(dataType.Name)).Select(dataType => dataType.GeneratedCDeclaration)
                .Concat(functions.Where(function => features.Contains(function.Groups[1].Value)).Select(function => function.Value.TrimEnd('\n')))
                .ToArray();
            // When no section is selected nothing is emitted, not even the prelude, so a core's
            // includes and statics appear only if it is in use.
            return sections.Length > 0 ? string.Join(Environment.NewLine, [prelude(context), .. sections]) : "";
        }
    }
}
