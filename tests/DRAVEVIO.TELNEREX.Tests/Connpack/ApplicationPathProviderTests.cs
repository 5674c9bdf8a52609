using System;
using System.Globalization;
using System.IO;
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
            var localized = Path.Combine(templates, "MigrationReportTemplate.fr-CA.htm");
            var culture = CultureInfo.CurrentUICulture;
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo("fr-CA");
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
    }
}
