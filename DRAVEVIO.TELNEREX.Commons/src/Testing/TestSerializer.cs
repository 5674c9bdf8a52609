/*
 * Writes test suites to XML in the layout described in the class comment and reads them back onto
 * an existing configuration mapping. Writing walks suites, then tests, then source inputs and
 * target values into one XDocument, which is saved to the stream only at the end. Reading never
 * creates value entries. For each suite it finds the mapping object by id and builds TestObjects
 * from that mapping object and the configuration. It then fills in only the input and target
 * entries those objects already hold, matched by connector id. Finally it attaches the rebuilt
 * suite to the mapping object, and suites or values with no match are skipped silently.
 */
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Testing;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.Commons.Testing
{
    public class TestSerializer : ITestSerializer
    {
        /*
         * <TestSuites>
         *      <TestSuite name="" mappingObjectId="">
         *          <Tests>
         *              <Test name="" description="">
         *                  <SourceInputs>
         *                      <SourceInput value="" connectorId=""/>
         *                      ...
         *                  </SourceInputs>
         *                  <TargetValues>
         *                      <TargetValue connectorId="" expectedValue=""/>
         *                      ...
         *                  </TargetValues>
         *              </Test>
         *              ...
         *          </Tests>
         *      </TestSuite>
         *      ...
         * </TestSuites>
         *
         * A null value or expected value is written by leaving its attribute out.
         */


        private const string ELEM_TEST_ROOT = "TestSuites";
        private const string ELEM_TEST_SUITE = "TestSuite";
        private const string ELEM_TESTS = "Tests";
        private const string ELEM_TEST = "Test";
        private const string ELEM_SOURCE_INPUTS = "SourceInputs";
        private const string ELEM_SOURCE_INPUT = "SourceInput";
        private const string ELEM_TARGET_VALUES = "TargetValues";
        private const string ELEM_TARGET_VALUE = "TargetValue";
        private const string ELEM_ATTR_NAME = "name";
        private const string ELEM_ATTR_DESCRIPTION = "description";
        private const string ELEM_ATTR_CONNECTOR_ID = "connectorId";
        private const string ELEM_ATTR_VALUE = "value";
        private const string ELEM_ATTR_EXPECTED_VALUE = "expectedValue";
        private const string ELEM_ATTR_MAPPING_OBJECT_ID = "mappingObjectId";

        /// <summary>
        /// Any suite or test whose name, or any test whose description, is null makes the
        /// XAttribute constructor throw ArgumentNullException. Nothing is written to the stream in
        /// that case, because the document is saved only after every suite has been built.
        /// </summary>
        public void Serialize(IEnumerable<TestSuite> testSuites, Stream stream)
        {
            if (testSuites == null)
            {
                throw new ArgumentNullException("testSuites");
            }
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            #region serialize test suite

            XDocument document = new XDocument();

            XElement rootElement = new XElement(ELEM_TEST_ROOT);
            document.Add(rootElement);

            foreach (TestSuite testSuite in testSuites)
            {
                // The suite element is attached to the root only after its tests are added, so the
                // root never holds a half-built suite.
                XElement testSuiteElement = new XElement(ELEM_TEST_SUITE,
                    new XAttribute(ELEM_ATTR_NAME, testSuite.Name),
                    new XAttribute(ELEM_ATTR_MAPPING_OBJECT_ID, testSuite.MappingObject.Id));
                XElement testsElement = new XElement(ELEM_TESTS);
                testSuiteElement.Add(testsElement);

                foreach (TestObject test in testSuite.Tests)
                {
                    AddTest(testsElement, test);
                }
                rootElement.Add(testSuiteElement);
            }

            document.Save(stream);

            #endregion

        }

        /// <summary>
        /// Every test gets both a SourceInputs and a TargetValues container, even when a collection
        /// is empty, because the reader expects both elements to exist.
        /// </summary>
        private void AddTest(XElement parentElement, TestObject testObject)
        {
            XElement testElement = new XElement(ELEM_TEST,
                new XAttribute(ELEM_ATTR_NAME, testObject.Name), 
                new XAttribute(ELEM_ATTR_DESCRIPTION, testObject.Description));
            parentElement.Add(testElement);

            AddInputValues(testElement, testObject.InputValues);

            AddTargetValues(testElement, testObject.TargetValues);
        }

        private void AddInputValues(XElement parentElement, IEnumerable<InputTestValue> inputValues)
        {
            XElement inputValuesElement = new XElement(ELEM_SOURCE_INPUTS);
            parentElement.Add(inputValuesElement);

            foreach (InputTestValue inputValue in inputValues)
            {
                // A null attribute passed as content is ignored by XElement, which is how a null
                // value leaves out the value attribute.
                XElement inputValueElement = new XElement(ELEM_SOURCE_INPUT,
                    inputValue.Value == null ? null : new XAttribute(ELEM_ATTR_VALUE, inputValue.Value),
                    new XAttribute(ELEM_ATTR_CONNECTOR_ID, inputValue.TargetConnector.Id.ToString()));
                inputValuesElement.Add(inputValueElement);
            }
        }

        private void AddTargetValues(XElement parentElement, IEnumerable<TargetTestValue> targetValues)
        {
            XElement targetValuesElement = new XElement(ELEM_TARGET_VALUES);
            parentElement.Add(targetValuesElement);

            foreach (TargetTestValue targetValue in targetValues)
            {
                // The same null-content rule leaves out expectedValue when it is null.
                XElement targetValueElement = new XElement(ELEM_TARGET_VALUE,
                    new XAttribute(ELEM_ATTR_CONNECTOR_ID, targetValue.TargetConnectorId.ToString()),
                    targetValue.ExpectedValue == null ? null : new XAttribute(ELEM_ATTR_EXPECTED_VALUE, targetValue.ExpectedValue));
                targetValuesElement.Add(targetValueElement);
            }
        }

        /// <summary>
        /// The configurationMapping argument is not checked here, and a null one fails at the first
        /// suite lookup.
        /// </summary>
        public void DeSerialize(Stream stream, ConfigurationMapping configurationMapping)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            // DTDs are skipped and no resolver is set, so loading never fetches external entities
            // or resources.
            XmlReaderSettings readerSettings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Ignore,
                XmlResolver = null
            };
            XDocument document;
            // XmlReaderSettings.CloseInput defaults to false, so disposing the reader leaves the
            // caller's stream open.
            using (XmlReader reader = XmlReader.Create(stream, readerSettings))
            {
                document = XDocument.Load(reader);
            }
            // A document without a TestSuites root gives null here and fails on the Elements call
            // below.
            XElement root = document.Element(ELEM_TEST_ROOT);

            IMappingObject mappingObject;
            foreach (XElement testSuiteElement in root.Elements(ELEM_TEST_SUITE))
            {
                // The mappingObjectId attribute is required, and reading Value from a missing
                // attribute throws.
                string mappingObjectId = testSuiteElement.Attribute(ELEM_ATTR_MAPPING_OBJECT_ID).Value;
                // at the time being we use only mapping objects that exists
                // and we do not perform any checking for connectors
                mappingObject = configurationMapping.Mapping.FindMappingObject(x => x.Id.ToString() == mappingObjectId);
                if (mappingObject != null)
                {
                    ReadTestSuite(testSuiteElement, mappingObject, configurationMapping);
                }
            }
        }

        /// <summary>
        /// Builds a fresh TestSuite, so any tests already on the mapping object are replaced rather
        /// than merged. The name and description attributes and the Tests element are required, and
        /// a missing one fails with a null dereference.
        /// </summary>
        private void ReadTestSuite(XElement element, IMappingObject mappingObject, ConfigurationMapping configurationMapping)
        {
            TestSuite testSuite = new TestSuite()
            {
                Name = element.Attribute(ELEM_ATTR_NAME).Value,
                MappingObject = mappingObject
            };

            XElement testsElement = element.Element(ELEM_TESTS);
            string name;
            TestObject test;
            foreach (XElement testElement in testsElement.Elements(ELEM_TEST))
            {
                name = testElement.Attribute(ELEM_ATTR_NAME).Value;

                // The TestObject is built with its mapping object and configuration before values
                // are read, because the readers below look up entries in the collections this
                // object exposes.
                test = new TestObject(name, mappingObject, configurationMapping)
                {
                    Description = testElement.Attribute(ELEM_ATTR_DESCRIPTION).Value
                };

                // Target values are filled before inputs; each reader touches only its own
                // collection, so the order does not change the result.
                ReadTargetTestValues(testElement.Element(ELEM_TARGET_VALUES), test);
                ReadTestInputValues(testElement.Element(ELEM_SOURCE_INPUTS), test);

                testSuite.AddTest(test);
            }

            // The suite is assigned only after all tests are added. If two suites in the file name
            // the same mapping object, the later one replaces the earlier.
            mappingObject.TestSuite = testSuite;
        }

        private void ReadTargetTestValues(XElement parentElement, TestObject parentTest) 
        {
            //NOTE: mapping object needs to be set before calling this
            foreach (XElement targetTestValueElement in parentElement.Elements(ELEM_TARGET_VALUE))
            {
                string targetConnectorId = targetTestValueElement.Attribute(ELEM_ATTR_CONNECTOR_ID).Value;

                // find target value with same connector id
                var targetTestValue = parentTest.TargetValues.SingleOrDefault(x => x.TargetConnectorId.ToString() == targetConnectorId);
                if (targetTestValue != null)
                {
                    // The explicit string cast of an XAttribute yields null when the attribute is
                    // absent, so an omitted expectedValue reads back as null and mirrors the
                    // writer.
                    string expectedValue = (string)targetTestValueElement.Attribute(ELEM_ATTR_EXPECTED_VALUE);
                    // set expected value
                    targetTestValue.ExpectedValue = expectedValue;
                }
            }
        }

        private void ReadTestInputValues(XElement parentElement, TestObject parentTest) 
        {
            //NOTE: mapping object needs to be set before calling this
            foreach (XElement inputElement in parentElement.Elements(ELEM_SOURCE_INPUT))
            {
                // The connectorId attribute is required here, and a missing one throws on Value.
                string sourceConnectorId = inputElement.Attribute(ELEM_ATTR_CONNECTOR_ID).Value;
                
                // find input value with same connector id
                var testInputValue= parentTest.InputValues.SingleOrDefault(x => x.TargetConnector.Id.ToString() == sourceConnectorId);
                if (testInputValue != null)
                {
                    // A missing value attribute again reads back as null.
                    string value = (string)inputElement.Attribute(ELEM_ATTR_VALUE);
                    // set input value
                    testInputValue.Value = value;
                }
            }
        }
    }
}
