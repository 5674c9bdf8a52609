/*
 * Checks paths from an ApplicationPathProvider built on a Host kernel. When no template exists for
 * the current UI culture, the neutral report template is chosen; once a culture-specific file
 * exists, that file is chosen instead. The wizard window's documentation menu must list the
 * shipped user guide under its language folder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard;
using DRAVEVIO.TELNEREX.RetrofitConnpack;
using Xunit;

namespace DRAVEVIO.TELNEREX.Tests.Connpack
{
    public class ApplicationPathProviderTests
    {
        [Fact]
        public void TheReportTemplateOfTheUserInterfaceLanguageIsChosenWhenItExists()
        {
            var paths = new ApplicationPathProvider(new Host().Kernel);
            var templates = Path.Combine(paths.ResourceDirectory, "ReportTemplates");
            // Culture-specific templates put the culture name before .htm; for fr-CA this gives
            // MigrationReportTemplate.fr-CA.htm.
            var localized = Path.Combine(templates, "MigrationReportTemplate.fr-CA.htm");
            var culture = CultureInfo.CurrentUICulture;
            // The finally block deletes the created template and restores the previous UI culture,
            // so later tests run under the culture they started with.
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo("fr-CA");
                // No fr-CA file exists yet, so the neutral template path is returned.
                Assert.Equal(Path.Combine(templates, "MigrationReportTemplate.htm"), paths.ReportTemplatePath);

                Directory.CreateDirectory(templates);
                File.WriteAllText(localized, "<html/>");
                Assert.Equal(localized, paths.ReportTemplatePath);
            }
            finally
            {
                File.Delete(localized);
                CultureInfo.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void TheDocumentationMenuListsTheUserGuideShippedBesideTheConnpack()
        {
            var paths = new ApplicationPathProvider(new Host().Kernel);
            var shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Documentation");
            // Files are copied only when the provider's documentation folder does not exist, so an
            // existing folder is left as it is.
            if (!Directory.Exists(paths.DocumentationDir))
            {
                // The tests load a shadow copy of the connpack: the build output is its deployment.
                foreach (var file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
                {
                    // Cutting the shipped root keeps each file's relative part, so
                    // Documentation\en\UserGuide.pdf goes to DocumentationDir\en\UserGuide.pdf.
                    var target = paths.DocumentationDir + file.Substring(shipped.Length);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
            }
            // Host.Window builds the view model without running its constructor and sets the
            // controller field by reflection.
            var window = Host.Window(new WizardController(new WizardContext { ApplicationPath = paths }, new List<IWizardPart>()));

            var language = window.DocumentationMenuList.Single();

            // Exactly one language entry, "en", is expected, holding exactly one document, the
            // guide.
            Assert.Equal("en", language.Header);
            var guide = language.Children.Single();
            Assert.Equal("UserGuide.pdf", guide.Header);
            // The open command must accept the guide's path.
            Assert.True(window.OpenDocumentationCommand.CanExecute(guide.Path));
        }
    }
}
