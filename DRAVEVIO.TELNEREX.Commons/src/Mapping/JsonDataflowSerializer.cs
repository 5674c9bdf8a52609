/*
 * Turns a mapping graph into JSON for a script-side dataflow and writes computed results back.
 * Serialize walks the mapping recursively. Nested mappings become full mapping objects with their
 * own object list and connections. Other objects become entries with their script type, their
 * connectors and optional settings. DeserializeOutputValues takes a JSON array of id/value pairs
 * and stores each value as the State of the matching object.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using DRAVEVIO.TELNEREX.Commons.Mapping.TypeResolving;
using DRAVEVIO.TELNEREX.Commons.Mapping.TypeRegistry;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Forms.Mapping;
using DRAVEVIO.TELNEREX.Model.Hints;
using DRAVEVIO.TELNEREX.Model.Mapping;
using Cydevik.IceGraph.Core.DataModel;
using Newtonsoft.Json.Linq;

namespace DRAVEVIO.TELNEREX.Commons.Mapping
{
    public class JsonDataflowSerializer
    {
        public string Serialize(IMapping dataFlow)
        {
            return SerializeMapping(dataFlow).ToString();
        }

        private JObject SerializeMapping(IMapping dataFlow)
        {
            var result = new JObject();
            result.Add("id", dataFlow.Id);
            result.Add("name", dataFlow.UiName);
            // Mappings carry their CLR type name here, while plain objects carry their script type
            // name instead.
            result.Add("type", dataFlow.GetType().Name);            
            result.Add("dataFlowObjects", new JArray(dataFlow.MappingObjects.Select(Serialize)));
            result.Add("connections", SerializeConnections(dataFlow));
            return result;
        }

        private JToken Serialize(IMappingObject dataFlowObject)
        {
            if (dataFlowObject is IMapping)
            {
                return SerializeMapping((IMapping) dataFlowObject);
            }

            // Every non-mapping object's type must implement IJavascriptMappingObjectType, or this
            // cast throws InvalidCastException.
            var type = (IJavascriptMappingObjectType)dataFlowObject.MappingObjectType;

            var jObject = new JObject();
            jObject.Add("id", dataFlowObject.Id);
            jObject.Add("name", dataFlowObject.UiName);
            jObject.Add("type", type.JavascriptType);
            jObject.Add("inputs", new JArray(dataFlowObject.Inputs.Select(Serialize)));
            jObject.Add("outputs", new JArray(dataFlowObject.Outputs.Select(Serialize)));            

            // Settings are written only when the object type also implements IJsonStateSerializer;
            // otherwise the "settings" key is absent.
            if (dataFlowObject.MappingObjectType is IJsonStateSerializer)
            {
                var settings = ((IJsonStateSerializer) dataFlowObject.MappingObjectType).GetSettings(dataFlowObject);
                jObject.Add("settings", settings);
            }

            return jObject;
        }

        private JObject Serialize(IConnector connector)
        {
            var jObject = new JObject();

            jObject.Add("id", connector.Id.ToString());
            jObject.Add("name", connector.Name);
            jObject.Add("type", connector.Type.ToString());
            jObject.Add("value", connector.Value);
            return jObject;
        }

        private JArray SerializeConnections(IMapping mapping)
        {
            var result = new JArray();

            // Only the inputs of direct children are walked, so each connection is taken from the
            // input that receives it. Connections inside a nested mapping go into that mapping's
            // own array.
            foreach (var mappingObject in mapping.MappingObjects)
            {
                foreach (var input in mappingObject.Inputs)
                {
                    foreach (var connection in input.InputConnections)
                    {
                        result.Add(SerializeConnection(connection));
                    }
                    
                }
            }

            return result;
        }

        private JObject SerializeConnection(IConnection connection)
        {
            var jObject = new JObject();

            jObject.Add("sourceId", connection.Source.Id);
            jObject.Add("destinationId", connection.Destination.Id);

            return jObject;
        }

        public void DeserializeOutputValues(IMapping dataFlow, string jsonOutputs)
        {
            var outputValues = JArray.Parse(jsonOutputs);

            foreach (JToken outputValue in outputValues)
            {
                // Each element needs an "id" string that parses as a Guid, or the Guid constructor
                // throws. For example, an element with that object's id and value "42" sets the
                // matching object's State to "42".
                Guid id = new Guid((String)outputValue["id"]);

                IMappingObject mappingObject = dataFlow.FindMappingObject(o => o.Id == id);

                mappingObject.State = (string)outputValue["value"];
            }
        }

        
    }
}
