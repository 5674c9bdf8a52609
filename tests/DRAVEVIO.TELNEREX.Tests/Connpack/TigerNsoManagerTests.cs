/*
 * Checks the Tiger NSO manager against stubbed hosts. Creating an IED places it under the given
 * parent and attaches it to one communication path of computer node, OPC server and subnetwork,
 * which a second IED joins rather than duplicating. Incompatible connectivity packages or devices
 * are refused with a message naming the needed version or type, leaving no IED or communication
 * node behind. Order codes are validated and pre-configured with staged progress. Replacement ids
 * fall back to the given id when no mapping exists.
 */
using System;
using System.Linq;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.Stub;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard;
using DRAVEVIO.TELNEREX.RetrofitConnpack.TigerSupport;
using Xunit;

namespace DRAVEVIO.TELNEREX.Tests.Connpack
{
    public class TigerNsoManagerTests
    {
        /// <summary>
        /// Built without arguments, and each call receives the parent or IED it works on, so one
        /// instance serves every test.
        /// </summary>
        private readonly TigerNsoManager _manager = new TigerNsoManager();

        [Fact]
        public void NewIedsAreCreatedUnderTheParentAndJoinOneCommunicationPath()
        {
            var host = new Host();

            var first = _manager.CreateNso(host.Bay, Host.Device());
            // The second creation must reuse the nodes made for the first, which the Single checks
            // on each level below prove.
            var second = _manager.CreateNso(host.Bay, Host.Device());

            Assert.Equal(new[] { first, second }, host.Bay.GetAllNodesOnObject());
            Assert.Equal("REF615", first.Caption);
            var computer = Assert.Single(host.Kernel.Navigator.GetStructure(DataStructureType.CommunicationStructure).GetRoot().GetAllNodesOnObject());
            var server = Assert.Single(computer.GetAllNodesOnObject());
            var subnetwork = Assert.Single(server.GetAllNodesOnObject());
            Assert.Equal(new[] { "PCM Computer Node", "IEC61850 OPC Server", "IEC61850 Subnetwork" }, new[] { computer, server, subnetwork }.Select(n => n.Caption));
            Assert.Equal(new[] { first, second }, subnetwork.GetAllNodesOnObject());
            Assert.Equal("5.0", _manager.GetDependencyVersionInfo(first)["REF615 connectivity package version"]);
        }

        [Fact]
        public void IncompatibleConnectivityPackagesAndDevicesAreRefusedWithoutLeavingAnIed()
        {
            // A connectivity package of 4.1 is refused, and the message names 4.1.1.
            var old = new Host(connPackVersion: new Version(4, 1));
            // REF615 is registered as a plain PCMObjectType at version 4.0; this refusal also
            // names 4.1.1.
            var noDispatcher = new Host(new PCMObjectType("REF615", DataStructureObjectType.SystemManaged), new Version(4, 0));
            var current = new Host();

            var tooOld = Assert.Throws<ConfigurationToolException>(() => _manager.CreateNso(old.Bay, Host.Device()));
            var withoutDispatcher = Assert.Throws<ConfigurationToolException>(() => _manager.CreateNso(noDispatcher.Bay, Host.Device()));
            // The device asks for 6.0, and the message must name it.
            var newerDevice = Assert.Throws<ConfigurationToolException>(() => _manager.CreateNso(current.Bay, Host.Device("6.0")));
            // No REU615 package is installed here, and the message names type and version as
            // "REU615 v5.0".
            var notInstalled = Assert.Throws<ConfigurationToolException>(() => _manager.CreateNso(current.Bay, Host.Device(typeName: "REU615")));

            Assert.Contains("4.1.1", tooOld.Message);
            Assert.Contains("4.1.1", withoutDispatcher.Message);
            Assert.Contains("6.0", newerDevice.Message);
            Assert.Contains("REU615 v5.0", notInstalled.Message);
            // Every refused creation must leave the bay empty.
            Assert.All(new[] { old, noDispatcher, current }, h => Assert.Empty(h.Bay.GetAllNodesOnObject()));
            Assert.Empty(current.Kernel.Navigator.GetStructure(DataStructureType.CommunicationStructure).GetRoot().GetAllNodesOnObject());
        }

        [Fact]
        public void OrderCodesArePreConfiguredWithProgressKeepingTheCaption()
        {
            var host = new Host();
            var ied = _manager.CreateNso(host.Bay, Host.Device());
            ied.Caption = "Feeder 1";
            var progress = new ProgressRecorder();

            Assert.False(_manager.IsValidOrderCode(ied, "XX1234"));
            Assert.True(_manager.IsValidOrderCode(ied, "HB1234"));
            _manager.GeneratePreConfiguration(ied, "HB1234", progress);

            // Progress goes 1, 25, 50, 75, 100 and then back to 99 for "Finishing...", so the
            // percentages do not only rise.
            Assert.Equal(new[] { 1d, 25, 50, 75, 100, 99 }, progress.Updates.Select(u => u.Item1));
            Assert.Equal("Finishing...", progress.Updates.Last().Item2);
            Assert.Equal("HB1234", ((PCMNavigatorStructureObject)ied).OrderCode);
            // Pre-configuration must keep a caption set after creation.
            Assert.Equal("Feeder 1", ied.Caption);
        }

        [Fact]
        public void ReplacedObjectsGetTheIdsOfTheNewIed()
        {
            var host = new Host();
            var ied = _manager.CreateNso(host.Bay, Host.Device());
            Guid oldId = Guid.NewGuid(), newId = Guid.NewGuid(), keptId = Guid.NewGuid();
            host.IedType.ReplacementIds[oldId] = newId;

            Assert.Equal(newId, _manager.GetReplacementId(ied, oldId, "HB1234"));
            // An id with no mapping comes back unchanged.
            Assert.Equal(keptId, _manager.GetReplacementId(ied, keptId, "HB1234"));
        }
    }
}
