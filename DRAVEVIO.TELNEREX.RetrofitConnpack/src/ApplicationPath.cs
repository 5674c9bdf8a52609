using System;
using System.IO;
using System.Reflection;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.TELNEREX.RetrofitConnpack
{
	/// <summary>
	///     Represents important paths to application related resources.
	/// </summary>
	internal class ApplicationPath
	{
		private const string PLUGIN_FOLDER = "Plugins";
		private const string TEMP_FOLDER = "Temp";
		private const string REPORT_FOLDER = "Reports";
		private const string MIGRATION_PACKAGE_FOLDER = "Migration packages";
		private const string RESOURCE_FOLDER = "Resources";
		private const string REPORT_TEMPLATE_FOLDER = "ReportTemplates";
		private const string DEFAULT_REPORT_TEMPLATE_NAME = "MigrationReportTemplate.htm";
		private const string DOCUMENTATION_FOLDER = "Documentation";

		private readonly IPCMKernel _pcmKernel;

		/// <summary>
		/// Initializes a new instance of the <see cref="ApplicationPath"/> class.
		/// </summary>
		public ApplicationPath(IPCMKernel pcmKernel)
		{
			_pcmKernel = pcmKernel;
		}

		internal static string ResourceDirectory
		{
			get { return Path.Combine(ExecutionDirectory, RESOURCE_FOLDER); }
		}

		internal static string FormViewerTemplateDir
		{
			get { return Path.Combine(ResourceDirectory, "FormViewerTemplate"); }
		}

		internal static string ReportTemplatePath
		{
			get
			{
				// first try to localize

				return GetLocalizedReportTemplate();
			}
		}

		/// <summary>
		/// This method check if current user interface language has local report template and
		/// return its path, otherwise returns path for default template. 
		/// </summary>
		/// <returns></returns>
		private static string GetLocalizedReportTemplate()
		{
			// get users language
			// format language2.language    f.e de-DE
			string language = System.Globalization.CultureInfo.CurrentUICulture.Name;

			// localised file is formatted as MigrationReportTemplate.language2.htm
			// e.g. MigrationReportTemplate.de-DE.htm
			string localisedFile =
				string.Format("MigrationReportTemplate.{0}.htm", language);

			// Path is Resources\ReportTemplates\MigrationReportTemplate.<culture>.htm, for example
			// MigrationReportTemplate.de-DE.htm.
			string localisedTemplate =
				Path.Combine(
					ResourceDirectory,
					REPORT_TEMPLATE_FOLDER, localisedFile);

			// if localised template exists, return path to it
			// otherwise return path to default report template
			if (!File.Exists(localisedTemplate))
			{
				return
					Path.Combine(
						ResourceDirectory,
						REPORT_TEMPLATE_FOLDER,
						DEFAULT_REPORT_TEMPLATE_NAME);
			}

			return localisedTemplate;
		}

		internal static string ExecutionDirectory
		{
			// The directory of this plugin assembly, not of the host process. All static paths
			// here are built from it.
			get { return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); }
		}

		internal static string PluginDirectory
		{
			get { return Path.Combine(ExecutionDirectory, PLUGIN_FOLDER); }
		}

		/// <summary>
		/// The Root folder for the operation data.
		/// </summary>
		internal string TempDirectory
		{
			// Example: data location D:\Proj gives D:\Proj\Retrofit\Temp. ResetTempFolder deletes
			// this whole folder recursively.
			get { return Path.Combine(OperationDir, TEMP_FOLDER); }
		}

		/// <summary>
		/// Per-project working data lives under the kernel's data location in a Retrofit folder.
		/// Temp, reports and the package cache are all built from it.
		/// </summary>
		private string OperationDir
		{
			get
			{
				return
					Path.Combine(
						_pcmKernel.PCMDataLocation,
						"Retrofit");
			}
		}

		/// <summary>
		/// Machine-wide path shared by all users and projects, unlike OperationDir, which is per
		/// project.
		/// </summary>
		private string CommonApplicationData
		{
			get
			{
				return Path.Combine(
					Environment.GetFolderPath(
						Environment.SpecialFolder.CommonApplicationData),
					"DRAVEVIO",
					"Connectivity Packages",
					"Retrofit");
			}
		}

		internal string MigrationPackageRegistryPath
		{
			get { return Path.Combine(CommonApplicationData, MIGRATION_PACKAGE_FOLDER); }
		}

		internal string MigrationPackageCachePath
		{
			get { return Path.Combine(OperationDir, "PackageCache"); }
		}

		internal string ReportDirectory
		{
			get { return Path.Combine(OperationDir, REPORT_FOLDER); }
		}

		internal static string DocumentationDirectory
		{
			get { return Path.Combine(ExecutionDirectory, DOCUMENTATION_FOLDER); }
		}
	}
}
