using System.Collections.Generic;
using System.ComponentModel.Composition;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Properties;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
using DRAVEVIO.TELNEREX.MappingTool.Interfaces.UI;
using Cydevik.IceGraph.Core.DataModel;

namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph.Plane
{
    /// <summary>
    /// The board the other JSXGraph blocks are drawn on; exported through MEF like its siblings.
    /// </summary>
    [Export(typeof(IMappingObjectType))]
    public class JsxPlane : JsxTypeBase, ICustomNodeEditDialogProvider
    {
        /// <summary>
        /// The name of the block type.
        /// </summary>
        public override string Name
        {
            get { return "Plane"; }
        }

        /// <summary>
        /// The description of the block type.
        /// </summary>
        public override string Description
        {
            get { return Resources.text_planeTypeDescription; }
        }

        /// <summary>
        /// The type name the JavaScript runtime dispatches on.
        /// </summary>
        public override string JavascriptType
        {
            get { return "JsxPlane"; }
        }

        /// <summary>
        /// Manifest name of the plane icon.
        /// </summary>
        public override string IconResourcePath
        {
            get { return "DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Resources.plane.png"; }
        }

        /// <summary>
        /// Defaults give the square from (0,10) to (10,0), which holds the default slider. The
        /// single input takes the "self" outputs of the elements drawn on the plane.
        /// </summary>
        public override IMappingObject CreateMappingObject(IMapping parent)
        {
            var state = new Dictionary<string, string>();
            state["topLeftX"] = "0";
            state["topLeftY"] = "10";
            state["bottomRightX"] = "10";
            state["bottomRightY"] = "0";

            var mappingObject = new MappingObject(this, parent)
            {
                State = state
            };
            mappingObject.Inputs.Add(new MultipleInputValuesConnector(default(ConnectorType), "elements", Resources.text_planeInputConnectionsDescription));
            return mappingObject;
        }

        /// <summary>
        /// Returns the dialog editing the plane's corners.
        /// </summary>
        public System.Windows.Window GetCustomEditDialog(IMappingObject mappingObject)
        {
            return new PlaneEditDialog(mappingObject);
        }
    }
}
