/*
 * Tests how the package selection part lists mapping packages for a chosen source device: the
 * order of versions, and what is cleared when the source device changes. Every package is built as
 * signed with a valid signature.
 */
using System.Collections.Generic;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.SelectMappingPackage;
using DRAVEVIO.TELNEREX.Model;
using Xunit;

namespace DRAVEVIO.TELNEREX.Tests.MigrationTool
{
    public class SelectMappingPackagePartTests
    {
        private readonly SelectMappingPackagePart _part = new SelectMappingPackagePart();

        private static ConfigurationMapping Package(string oldDevice, string newDevice, string version)
        {
            var package = new ConfigurationMapping
            {
                OldDevice = new Device { Name = oldDevice },
                NewDevice = new Device { Name = newDevice },
                CurrentPackageVersion = version,
                CertificationInfo = new CertificationInfo { IsSigned = true, IsSignatureValid = true }
            };
            package.Mapping.UiName = oldDevice + " to " + newDevice;
            return package;
        }

        [Fact]
        public void AllVersionsAreListedNewestFirst()
        {
            var older = Package("A", "B", "1.9");
            // 1.10 must count as newer than 1.9, so versions are compared by number; compared as
            // text, 1.9 would come out as the newest.
            var newer = Package("A", "B", "1.10");
            _part.ExistingMappingPackages = new List<ConfigurationMapping> { older, newer };
            _part.ShowOnlyLatestVersion = false;
            _part.SelectedSourceDevice = "A";

            Assert.Equal(new[] { newer, older }, _part.AvailableMappingPackages);
            Assert.Same(newer, _part.SelectedMappingPackage);
        }

        [Fact]
        public void ASourceDeviceWithSeveralTargetsClearsThePreviousPairsPackages()
        {
            _part.ExistingMappingPackages = new List<ConfigurationMapping> { Package("A", "B", "1.0"), Package("C", "D", "1.0"), Package("C", "E", "1.0") };
            _part.SelectedSourceDevice = "A";
            // A has only one target, B, so Next is enabled without a target being set.
            Assert.True(_part.CanClickNext);

            // C has two targets, D and E, so no target is chosen for it and A to B's packages are
            // cleared.
            _part.SelectedSourceDevice = "C";
            Assert.Null(_part.SelectedTargetDevice);
            Assert.Empty(_part.AvailableMappingPackages);
            Assert.Null(_part.SelectedMappingPackage);
            Assert.False(_part.CanClickNext);
        }
    }
}
