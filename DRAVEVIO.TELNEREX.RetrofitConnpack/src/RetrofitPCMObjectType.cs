/*
 * Plugs a Retrofit IED object type into the PCM navigator and reacts to its creation by launching
 * a migration wizard. The type accepts parents by type only, and only for two data structure
 * types. When a Retrofit object is created, the post-phase hook empties the temp folder, builds
 * the wizard's logger, plugin registry, tool adapter and context, and queues the wizard's start on
 * the UI thread so the hook can return first. The other structure hooks only post a note or do
 * nothing.
 */
using System;
using System.Drawing;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.Utility.Exceptions;
using DRAVEVIO.PCM.Utility.Logging;
using DRAVEVIO.PCM.PCMInterfaces;
using System.ComponentModel;
using DRAVEVIO.TELNEREX.MigrationTool;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.CommitConfiguration;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.ConfirmMigration;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.LoadingPackages;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.MigrateConfiguration;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.SelectConfigurationFile;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.SelectMappingPackage;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.SetOrderCode;

namespace DRAVEVIO.TELNEREX.RetrofitConnpack
{
	public class RetrofitPCMObjectType : IPCMObjectType, IPCMStructureHooks, IDisposable
	{
		public string Caption
		{
			get{return Properties.Resources.text_retrofitPCMObjectTypeCaption;}
		}

		public string[] DataServers
		{
			get {return new string[0];}
		}

		public string Description
		{
			get {return Properties.Resources.text_retrofitPCMObjectTypeDescription;}
		}

		public string[] GetAcceptedParentsByName(DataStructureType dst)
		{
			return new string[0];
		}

		/// <summary>
		/// Parent control works by type here, so this list is what limits where the object may be
		/// placed; name-based control is disabled and that list stays empty.
		/// </summary>
		public DataStructureObjectType[] GetAcceptedParentsByType(
			DataStructureType dst)
		{
			if(dst.Equals(DataStructureType.StationSB))
			{
				return
					new DataStructureObjectType[]
						{
							DataStructureObjectType.StationSB_SubModuleParent
									};
			}
			else if(dst.Equals(DataStructureType.VoltageLevelSB))
			{
				return
					new DataStructureObjectType[]
						{
							DataStructureObjectType.Bay_100,
							DataStructureObjectType.SystemManaged
									};
			}

			// Any other structure type gets an empty array, so the object cannot be placed under
			// any parent there.
			return new DataStructureObjectType[0];
		}

		public string GetMemberObjectType(IPCMNavigatorStructureObject nso)
		{
			return "IED";
		}

		public PropertyDescriptorCollection GetProperties(
			IPCMNavigatorStructureObject nso)
		{
			return new PropertyDescriptorCollection(new PropertyDescriptor[0], false);
		}

		public PCMVerbCollection GetVerbs(IPCMNavigatorStructureObject nso)
		{
			return new PCMVerbCollection();
		}

		public string Group
		{
			get {return "Retrofit";}
		}

		public Image Icon
		{
			get {
				

				// The file is read again on every get and a new Image is returned each time; a
				// missing file makes Image.FromFile throw.
				return
					Image.FromFile(
						System.IO.Path.Combine(
							ApplicationPath.ExecutionDirectory,
							"Resources\\Retrofit.jpg"));
			}
		}

		public void Initialize(IPCMKernel kernel)
		{
		}

		public string Name
		{
			get {return "Retrofit";}
		}

		public string[] ObjectTools
		{
			get {return new string[0];}
		}

		public bool ParentControlByNameEnabled
		{
			get {return false;}
		}

		public bool ParentControlByTypeEnabled
		{
			get {return true;}
		}

		public DataStructureObjectType Type
		{
			get {return DataStructureObjectType.RetrofitIED;}
		}

		public bool Visible
		{
			get {return true;}
		}

		public void ObjectCaptionChange(
			IPCMNavigatorStructureObject selectedNso,
			string currentCaption,
			string newCaption)
		{
			// do nothing
		}

		public void ObjectCopy(
			IPCMNavigatorStructureObject sourceNso,
			IPCMNavigatorStructureObject newParentNso,
			IPCMNavigatorStructureObject newNso,
			HookPhase phase)
		{
		}

		public void ObjectCreate(
			IPCMNavigatorStructureObject parentNso,
			IPCMNavigatorStructureObject newNso,
			HookPhase phase)
		{
			new PCMToolMessage($"ObjectCreate for RetrofitIED: HookPhase: {phase}", Category.Note);
			
			// The work waits for the Post phase, when both the parent and the new object exist.
			if (phase == HookPhase.Post)
			{
				try
				{
					ApplicationPathProvider appPath = new ApplicationPathProvider(parentNso.Kernel);
					ResetTempFolder(appPath);

					WizardController controller = InitializeMigrationWizard(parentNso, newNso, appPath);

					// BeginInvoke queues StartMigration on the thread of the first open form and
					// returns at once, so the hook completes before the wizard runs. With no open
					// form, indexing OpenForms throws, and the catch below handles it.
					System.Windows.Forms.Application.OpenForms[0].BeginInvoke(
						new Action(controller.StartMigration));
				}
				catch (Exception ex)
				{
					new PCMToolException(
						MigrationTool.Properties.Resources.message_unexpectedError, ex);
				}
			}
		}

		/// <summary>
		/// Leaves an empty temp directory. A recursive delete can finish after the call returns, so
		/// creation waits until the directory is really gone.
		/// </summary>
		private void ResetTempFolder(IApplicationPathProvider applicationPath)
		{
			var directoryInfo = new System.IO.DirectoryInfo(applicationPath.TempDirectory);

			if (directoryInfo.Exists)
			{
				directoryInfo.Delete(true);
			}

			WaitForDirectoryDeletion(applicationPath.TempDirectory);

			directoryInfo.Create();
		}

		/// <summary>
		/// Polls every 10 ms. A passing check still sleeps once before the loop ends. The counter
		/// is tested before each check, so after 101 checks (about one second) the next pass throws
		/// an IOException, which ObjectCreate's catch handles.
		/// </summary>
		private void WaitForDirectoryDeletion(string path)
		{
			bool directoryDeleted;
			int i = 0;
			do
			{
				if (i>100)
				{
					throw new System.IO.IOException($"Could not delete the directory '{path}' in time.");
				}

				directoryDeleted = !System.IO.Directory.Exists(path);
				i++;
				System.Threading.Thread.Sleep(10);
			} while (!directoryDeleted);
		}

		private WizardController InitializeMigrationWizard(
			IPCMNavigatorStructureObject parentNso, IPCMNavigatorStructureObject newNso, IApplicationPathProvider applicationPath)
		{
			// One logger, named after the new object, is shared by the plugin registry, the
			// adapter and the context, so all their output is tied to that object.
			var pcmLogger =
				new PCMLogger{ StructureObjectName = newNso.Caption };

			var nsoManagerRegistry =
				new NsoManagerPluginRegistry(ApplicationPath.PluginDirectory, pcmLogger);

			// The same adapter serves as both the tool adapter and the order code validator in the
			// context.
			var adapter =
				new PcmToolAdapter(parentNso, newNso, nsoManagerRegistry, pcmLogger);

			var wizardContext =
				new WizardContext
				{
					ApplicationPath = applicationPath,
					ToolAdapter = adapter,
					OrderCodeValidator = adapter,
					Logger = pcmLogger
				};

			// The parts go to the controller in this order: loading packages, choosing a mapping
			// package and a configuration file, setting the order code, migrating, confirming and
			// committing.
			var wizardParts =
				new System.Collections.Generic.List<IWizardPart>
				{
					new LoadingPackagesPart(),
					new SelectMappingPackagePart(),
					new SelectConfigurationFilePart(),
					new SetOrderCodePart(),
					new MigrateConfigurationPart(),
					new ConfirmMigrationPart(),
					new CommitConfigurationPart()
				};

			return
				new WizardController(wizardContext, wizardParts);
		}

		public void ObjectDelete(
			IPCMNavigatorStructureObject parentNso,
			IPCMNavigatorStructureObject sentencedToDeathNso,
			HookPhase phase)
		{
			new PCMToolMessage($"ObjectDelete for RetrofitIED not implemented: HookPhase: {phase}", Category.Note);
		}

		public void ObjectInsert(
			IPCMNavigatorStructureObject sourceNso,
			IPCMNavigatorStructureObject targetParentNso,
			IPCMNavigatorStructureObject insertNso,
			HookPhase phase)
		{
			new PCMToolMessage($"ObjectInsert for RetrofitIED  not implemented: HookPhase: {phase}", Category.Note);
			
		}

		public void ObjectMove(
			IPCMNavigatorStructureObject toBeMovedNso,
			IPCMNavigatorStructureObject sourceParentNso,
			IPCMNavigatorStructureObject targetParentNso,
			HookPhase phase)
		{
			new PCMToolMessage($"ObjectMove for RetrofitIED not implemented: HookPhase: {phase}", Category.Note);
		}

		public void PropertyChange(
			string propertyTableName,
			string propertyName,
			object oldPropertyValue,
			object newPropertyValue,
			IPCMNavigatorStructureObject selectedNso)
		{
			new PCMToolMessage("PropertyChange for RetrofitIED not implemented", Category.Note);
		}

		#region IDisposable Members

		public void Dispose()
		{
			// do nothing
		}
		#endregion IDisposable Members
	}
}
