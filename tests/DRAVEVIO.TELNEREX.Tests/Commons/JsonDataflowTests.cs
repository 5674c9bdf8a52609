namespace DRAVEVIO.TELNEREX.Tests.Commons
{
    using System.Linq;
    using DRAVEVIO.TELNEREX.Commons.Mapping;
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
            dataFlow.MappingObjects.Add(nested);
            var probe = Sample.Add(nested, new ProbeType());
            probe.Inputs.Single().Value = "1";
            var serializer = new JsonDataflowSerializer();

            var json = JObject.Parse(serializer.Serialize(dataFlow));
            var inner = Assert.IsType<JObject>(json["dataFlowObjects"].Single());
            Assert.Equal("Inner", (string)inner["name"]);
            var probeJson = inner["dataFlowObjects"].Single();
            Assert.Equal("ProbeObject", (string)probeJson["type"]);
            Assert.Equal("1", (string)probeJson["inputs"].Single()["value"]);

            serializer.DeserializeOutputValues(dataFlow, "[{\"id\":\"" + probe.Id + "\",\"value\":\"42\"}]");
            Assert.Equal("42", probe.State);
        }
    }
}
