/*
 * Composes the C file named by the first argument with the runtime plan for its extension and
 * prints the result.
 */
using BraraLor;
using static BraraLor.ProjectRuntimeCoreCatalog;

var configuration = new BraraLorProjectConfiguration();
var plan = CreateBuildPlan(configuration, Path.GetExtension(args[0]));
Console.WriteLine(ComposeSource(File.ReadAllText(args[0]), plan, configuration));
