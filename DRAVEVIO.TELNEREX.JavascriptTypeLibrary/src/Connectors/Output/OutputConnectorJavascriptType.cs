/*
 * Describes the output connector node type, exported through MEF under IMappingObjectType. It
 * supplies a fixed type name, display name, description and icon path, plus a factory that gives
 * each new object under a parent a free outputN name and one "value" input.
 */
using System.ComponentModel.Composition;
using System.Linq;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Properties;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
using Cydevik.IceGraph.Core.DataModel;

namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Connectors.Output
{
    [Export(typeof(IMappingObjectType))]
    public class OutputConnectorJavascriptType : ConnectorJavascriptTypeBase
    {
        public override string JavascriptType
        {
            get
            {
                return "OutputConnector";
            }
        }

        public override string Name
        {
            get
            {
                return "Output connector";
            }
        }

        public override string Description
        {
            get
            {
                return Resources.text_outputConnectorDescription;
            }
        }

        public override string IconResourcePath
        {
            get
            {
                // Embedded manifest resource name: the default namespace, then the folder path and
                // the file name joined by dots.
                return "DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Resources.output.png";
            }
        }

        /// <summary>
        /// Without a parent, the bare object is returned with no name or input, which serves as a
        /// prototype.
        /// </summary>
        public override IMappingObject CreateMappingObject(IMapping parent)
        {
            var mappingObject = new MappingObject(this, parent);
            if (parent == null)
            {
                return mappingObject;
            }

            // Picks the lowest free "outputN" name; with output1 and output3 present, the new one
            // is output2.
            var outputs = mappingObject.Parent.FindMappingObjects(m => m.MappingObjectType is OutputConnectorJavascriptType);
            // Counting starts at 1, so the first output created in a parent without outputs is
            // output1.
            var index = 1;
            // The loop always ends: with n existing outputs at most n names can be taken, so some
            // index up to n+1 is free.
            while(outputs.Any(o => o.UiName == "output" + index))
            {
                index++;
            }

            mappingObject.UiName = "output" + index;
            mappingObject.Inputs.Add(new JavascriptInputConnector("value", Resources.text_outputConnectorConnectionDescription));
            return mappingObject;
        }
    }
}
