/*
 * Checks the retrofit object type's accepted parents for each structure. It also checks that a
 * create hook run in the Pre phase only writes a note to the host message log and leaves no
 * Retrofit folder under the PCM data location.
 */
using System.IO;
using System.Linq;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.Utility.Logging;
using DRAVEVIO.TELNEREX.RetrofitConnpack;
using Xunit;

namespace DRAVEVIO.TELNEREX.Tests.Connpack
{
    public class RetrofitPCMObjectTypeTests
    {
        [Fact]
        public void RetrofitObjectsGoUnderStationSubModuleParentsOrBaysAndSystemManagedObjectsOnly()
        {
            var type = new RetrofitPCMObjectType();

            Assert.Equal(new[] { DataStructureObjectType.StationSB_SubModuleParent }, type.GetAcceptedParentsByType(DataStructureType.StationSB));
            Assert.Equal(new[] { DataStructureObjectType.Bay_100, DataStructureObjectType.SystemManaged }, type.GetAcceptedParentsByType(DataStructureType.VoltageLevelSB));
            // The logic structure accepts no parent at all for a retrofit object.
            Assert.Empty(type.GetAcceptedParentsByType(DataStructureType.LogicStructure));
        }

        [Fact]
        public void CreateHooksOtherThanPostOnlyLog()
        {
            var host = new Host();
            var type = new RetrofitPCMObjectType();
            host.Kernel.AddObjectType(type, null);
            var retrofit = host.Logic.CreateObject(host.Bay, type.Name, type.Caption);

            // Only the Pre phase is run, so anything beyond the log note is expected to belong to
            // another phase.
            type.ObjectCreate(host.Bay, retrofit, HookPhase.Pre);

            Assert.Contains(PCMToolMessage.Log, m => m.Category == Category.Note && m.Message == "ObjectCreate for RetrofitIED: HookPhase: Pre");
            Assert.False(Directory.Exists(Path.Combine(host.Kernel.PCMDataLocation, "Retrofit")));
        }
    }
}
