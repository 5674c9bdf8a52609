/*
 * Builds the shared fixtures for the Commons tests: fresh temp folders, configurations, XML
 * serializers, test objects and a two-device package. The package's mapping connects an
 * input-parameter node to an output-parameter node. Each device gets exactly one parameter in a
 * "Settings" group, so Parameter can take the single entry, and Package and Configuration rely on
 * that.
 */
namespace DRAVEVIO.TELNEREX.Tests.Commons
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Cydevik.IceGraph.Default.DataModel.Impl;
    using DRAVEVIO.TELNEREX.Commons.Evaluation;
    using DRAVEVIO.TELNEREX.Commons.Mapping;
    using DRAVEVIO.TELNEREX.Commons.Mapping.TypeRegistry;
    using DRAVEVIO.TELNEREX.Model;
    using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
    using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
    using DRAVEVIO.TELNEREX.Model.Mapping;
    using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
    using DRAVEVIO.TELNEREX.Model.Testing;
    using MappingImpl = DRAVEVIO.TELNEREX.Model.Mapping.Impl.Mapping;

    /// <summary>
    /// The sample package of the Commons tests: the old device's P1 mapped to the new device's Q1.
    /// </summary>
    internal static class Sample
    {
        public static string TempDirectory()
        {
            // A new GUID per call gives each test its own folder; nothing here deletes the
            // folders.
            var directory = Path.Combine(Path.GetTempPath(), "telnerex-tests", Guid.NewGuid().ToString());
            Directory.CreateDirectory(directory);
            return directory;
        }

        public static ConfigurationMapping Package(out IMappingObject source, out IMappingObject target)
        {
            // The AsyncEvaluationStrategy given here is the one EvaluationTests rewinds and
            // resumes through EvaluationStrategy.
            var package = new ConfigurationMapping(new AsyncEvaluationStrategy())
            {
                OldDevice = MakeDevice("Old relay", "P1"),
                NewDevice = MakeDevice("New IED", "Q1"),
                CurrentPackageVersion = "1.0"
            };
            // The source reads P1 of the old device; the target writes Q1 of the new one.
            source = Add(package.Mapping, new InputParameter(Parameter(package.OldDevice)));
            target = Add(package.Mapping, new OutputParameter(Parameter(package.NewDevice)));
            // The connection object is not stored here; the tests rely on it linking the source's
            // output to the target's input.
            new SimpleConnection(source.Outputs.Single(), target.Inputs.Single());
            return package;
        }

        public static IMappingObject Add(IMapping mapping, IMappingObjectType type)
        {
            // The object is created with the mapping as its parent and then added to the mapping's
            // MappingObjects, both in one call.
            var mappingObject = type.CreateMappingObject(mapping);
            mapping.MappingObjects.Add(mappingObject);
            return mappingObject;
        }

        public static ParameterDescription Parameter(Device device)
        {
            // Single throws when a device has zero parameters or more than one; devices from
            // MakeDevice have exactly one.
            return device.CapabilityDescription.GetAllParameters().Single();
        }

        public static IConfiguration Configuration(ConfigurationMapping package, string value)
        {
            var parameter = new ConfigurationParameter { ParameterDescription = Parameter(package.OldDevice), Value = value };
            // The configuration holds only the old device's P1, with the given value.
            return new DeviceConfiguration { ParameterConfiguration = new DefaultParameterConfiguration { Parameters = new List<ConfigurationParameter> { parameter } } };
        }

        public static XmlMappingSerializer XmlSerializer(IMappingObjectTypeRegistry registry)
        {
            var logger = new TestLogger();
            // Nested mappings are created through the factory, which is passed their parent.
            return new XmlMappingSerializer(new XmlMappingObjectSerializer(registry, logger), parent => new MappingImpl(parent), logger);
        }

        public static TestObject Test(string name, IMappingObject target, ConfigurationMapping package, string input, string expected)
        {
            var test = new TestObject(name, target, package);
            // Single requires the test object to expose exactly one input value and one target
            // value.
            test.InputValues.Single().Value = input;
            test.TargetValues.Single().ExpectedValue = expected;
            return test;
        }

        private static Device MakeDevice(string name, string parameterId)
        {
            var capability = new CapabilityDescription();
            var group = new ParameterGroup("Settings");
            capability.Parameters.AddSubGroup(group);
            // Identifier, Code and Name all equal the given id; for "Q1", FullName becomes
            // "Settings - Q1".
            group.AddParameterDescription(new ParameterDescription { Identifier = parameterId, Code = parameterId, Name = parameterId, FullName = "Settings - " + parameterId });
            return new Device { Name = name, CapabilityDescription = capability };
        }
    }
}
