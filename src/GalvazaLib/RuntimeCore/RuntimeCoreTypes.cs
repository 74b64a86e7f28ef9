/*
 * Contracts and records used by runtime cores and the composer: a core exposes its definition,
 * per-language binding factories, and C generation for a set of feature names.
 */
namespace RuntimeCore
{
    public interface IRuntimeCore
    {
        RuntimeCoreDefinition Definition { get; }

        IReadOnlyDictionary<string, Func<RuntimeLanguageBinding>> LanguageBindings { get; }

        string GenerateC(RuntimeCoreContext context, string languageId, IReadOnlySet<string> features);
    }

    /// <summary>
    /// ApiFunctions holds the C function names a core defines, which serve as its feature names.
    /// </summary>
    public record RuntimeCoreDefinition(string Id, string Name, IReadOnlyList<string> ApiFunctions);

    /// <summary>
    /// Cores' preludes read settings from this context, such as the screen size and target
    /// platform.
    /// </summary>
    public record RuntimeCoreContext(string TargetPlatform, int ScreenWidth, int ScreenHeight, bool GraphicsEnabled, string? SqliteAmalgamationPath, string? LanguageId);

    /// <summary>
    /// IncludedCoreIds are core ids in catalog order.
    /// </summary>
    public record RuntimeCoreBuildPlan(IReadOnlyList<string> IncludedCoreIds, bool UsesGraphics, string LanguageId);

    public record RuntimeLanguageMember(string? GeneratedCName);

    /// <summary>
    /// GeneratedCType is the C type name, such as rb_list for List, and GeneratedCDeclaration is
    /// the text CRuntimeCore emits when Name is a requested feature.
    /// </summary>
    public record RuntimeDataType(string Name, string GeneratedCType, string? GeneratedCDeclaration, Func<string>? EmitC = null);

    /// <summary>
    /// Methods is keyed by C function name, and Members returns its values.
    /// </summary>
    public record RuntimeLanguageBinding(IReadOnlyDictionary<string, RuntimeLanguageMember> Methods, IReadOnlyDictionary<string, RuntimeDataType> DataTypes)
    {
        public IEnumerable<RuntimeLanguageMember> Members => Methods.Values;
    }
}
