/*
 * Supplies the file and folder locations the migration tool uses: report templates and output,
 * plugins, temporary files, the package registry and cache, form viewer templates and
 * documentation.
 */
namespace DRAVEVIO.TELNEREX.MigrationTool
{
    public interface IApplicationPathProvider
    {
        string ReportTemplatePath { get; }

        string PluginDirectory { get; }

        string TempDirectory { get; }

        string MigrationPackageRegistryPath { get; }

        string MigrationPackageCachePath { get; }

        string ReportOutputDirectory { get; }

        string FormViewerTemplateDir { get; }

        string DocumentationDir { get; }
    }
}
