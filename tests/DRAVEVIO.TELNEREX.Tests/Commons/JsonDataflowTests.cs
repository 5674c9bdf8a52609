/*
 * Checks the JSON form of a data flow. Nested mappings appear under "dataFlowObjects" with their
 * "name", and each object is written with its JavaScript type and input values. Computed values
 * sent back as an id/value array are stored in the State of the object with the matching Id. The
 * second test checks that a JSX slider's settings dictionary appears under "settings".
 */
namespace DRAVEVIO.TELNEREX.Tests.Commons
{
    using System.Collections.Generic;
    using System.Linq;
    using DRAVEVIO.TELNEREX.Commons.Mapping;
    using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph.Slider;
    using Newtonsoft.Json.Linq;
    using Xunit;
    using MappingImpl = DRAVEVIO.TELNEREX.Model.Mapping.Impl.Mapping;

    public class JsonDataflowTests
    {
        [Fact]
        public void DataFlowGoesOutAsJsonAndComputedValuesComeBack()
        {
            var dataFlow = new MappingImpl(null) { UiName = "Flow" };
            var nested = new MappingImpl(dataFlow) { UiName = "Inner" };
            // The inner mapping is itself an object of the outer one, so the probe sits two levels
            // deep in the JSON.
            dataFlow.MappingObjects.Add(nested);
            var probe = Sample.Add(nested, new ProbeType());
            probe.Inputs.Single().Value = "1";
            var serializer = new JsonDataflowSerializer();

            var json = JObject.Parse(serializer.Serialize(dataFlow));
            var inner = Assert.IsType<JObject>(json["dataFlowObjects"].Single());
            Assert.Equal("Inner", (string)inner["name"]);
            var probeJson = inner["dataFlowObjects"].Single();
            // "type" comes from ProbeType.JavascriptType.
            Assert.Equal("ProbeObject", (string)probeJson["type"]);
            Assert.Equal("1", (string)probeJson["inputs"].Single()["value"]);

            // Output values are matched to mapping objects by Id; the probe's State, until now the
            // dictionary set by ProbeType, must then equal the string "42".
            serializer.DeserializeOutputValues(dataFlow, "[{\"id\":\"" + probe.Id + "\",\"value\":\"42\"}]");
            Assert.Equal("42", probe.State);
        }

        [Fact]
        public void DataFlowJsonCarriesTheSettingsOfAJsxBlock()
        {
            var dataFlow = new MappingImpl(null);
            var slider = new JsxSlider().CreateMappingObject(dataFlow);
            dataFlow.MappingObjects.Add(slider);
            ((IDictionary<string, string>)slider.State)["defaultValue"] = "2.5";

            var json = JObject.Parse(new JsonDataflowSerializer().Serialize(dataFlow));

            var settings = (JObject)json["dataFlowObjects"].Single()["settings"];
            // Only defaultValue was changed, to 2.5; the other six values are the slider's own
            // defaults, as the expected string gives them: min 0, max 10, start (0,5), end (10,5).
            Assert.Equal("0|10|2.5|0|5|10|5", string.Join("|", new[] { "minValue", "maxValue", "defaultValue", "startX", "startY", "endX", "endY" }.Select(k => (string)settings[k])));
        }
    }
}
