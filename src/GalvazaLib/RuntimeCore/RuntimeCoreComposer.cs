/*
 * Builds a plan from requested core ids compared ignoring case. If any id is not in the catalog,
 * it throws InvalidOperationException naming that id. The plan lists matching ids in catalog order
 * rather than request order, and the language defaults to c when the context gives none.
 */
namespace RuntimeCore
{
    public class RuntimeCoreComposer(IReadOnlyList<IRuntimeCore> cores)
    {
        public RuntimeCoreBuildPlan CreateBuildPlan(IEnumerable<string> requestedCoreIds, RuntimeCoreContext context)
        {
            var catalogIds = cores.Select(core => core.Definition.Id);
            var unknown = requestedCoreIds.Except(catalogIds, StringComparer.OrdinalIgnoreCase);
            if (unknown.Any())
                throw new InvalidOperationException($"No runtime core has the id {string.Join(", ", unknown)}.");
            return new(catalogIds.Where(id => requestedCoreIds.Contains(id, StringComparer.OrdinalIgnoreCase)).ToArray(), context.GraphicsEnabled, context.LanguageId ?? "c");
        }
    }
}
