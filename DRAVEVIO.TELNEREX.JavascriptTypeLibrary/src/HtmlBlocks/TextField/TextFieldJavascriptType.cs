/*
 * Defines the text field mapping object type, which keeps mapping objects in step with the text
 * inputs of an HTML page. Each field's id, numeric range and validation flag live in a
 * TextFieldModel held in State. SynchronizeObjects creates objects, and GetId reads their ids back
 * for matching. SerializeState and DeserializeState round-trip the model through an XML element
 * named model, and GetSettings exposes the same range and flag as a JSON object under different
 * key names. An edit dialog changes the model in place between synchronizations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Linq;
using DRAVEVIO.TELNEREX.Commons.Mapping;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Properties;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Forms.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
using DRAVEVIO.TELNEREX.MappingTool.Interfaces.UI;
using DRAVEVIO.TELNEREX.Util;
using HtmlAgilityPack;
using Newtonsoft.Json.Linq;

namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.HtmlBlocks.TextField
{
    [Export(typeof(IMappingObjectType))]
    public class TextFieldJavascriptType : SynchronizedHtmlTypeBase,
                                           ICustomNodeEditDialogProvider,
                                           IMappingObjectStateSerializer,
                                           IJsonStateSerializer
    {
	    private const string ICON_RESOURCE_PATH = "DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Resources.textfield.png";
	    private const string ELEM_MODEL = "model";
	    private const string ELEM_ID = "id";
	    private const string ELEM_MIN = "minimum";
	    private const string ELEM_MAX = "maximum";
	    private const string ELEM_VALIDATE = "validate";

		public override String Name => "Textfield";

		public override String Description => Resources.text_textFieldDescription;

		private BitmapImage _icon;
		public override BitmapImage Icon => _icon ?? (_icon = ImageResourceLoader.Load(ICON_RESOURCE_PATH));

		public override IMappingObject CreateMappingObject(IMapping parent)
		{
			var tf = new MappingObject(this, parent);
			// The fresh model here has no id. SynchronizeObjects replaces it with one that carries
			// the input's id, so new fields start with TextFieldModel's default range and flag.
			tf.State = new TextFieldModel();
            tf.Inputs.Add(new JavascriptMultipleInputValuesConnector("value", Resources.text_textFieldInputConnectionsDescription));
			tf.Outputs.Add(new JavascriptOutputConnector("value", Resources.text_textFieldOutputConnectionDescription));

			return tf;
		}

        public override void SynchronizeObjects(string html, List<IMappingObject> objects)
        {
            var document = new HtmlDocument();
            document.LoadHtml(html);
            // Unlike the checkbox type, readonly inputs are kept here. SelectNodes yields null
            // when nothing matches, so an empty collection is used instead.
            HtmlNodeCollection inputNodes = document.DocumentNode.SelectNodes("//input") ?? new HtmlNodeCollection(null);
            var textFields = FilterTextFields(inputNodes);

            foreach (var textField in textFields)
            {
                // Existing objects keep their model, so a range or flag edited in the dialog
                // survives resynchronization; only UiName is refreshed.
                var obj = objects.SingleOrDefault(o => ((ISynchronizedHtmlJavascriptType)o.MappingObjectType).GetId(o) == textField.Id);
                if (obj == null)
                {
                    obj = CreateMappingObject(null);
                    obj.State = new TextFieldModel {Id = textField.Id};
                    objects.Add(obj);
                }
                obj.UiName = textField.GetAttributeValue("name", "textfield");
            }

            // Every object in the list must hold a TextFieldModel, or this cast throws. Objects
            // whose id matches no text input are removed.
            objects.RemoveAll(o => textFields.All(t => t.Id != ((TextFieldModel)o.State).Id));
        }

        public override string GetId(IMappingObject mappingObject)
        {
            return ((TextFieldModel)mappingObject.State).Id;
        }

        private HtmlNodeCollection FilterTextFields(HtmlNodeCollection nodes)
        {
            var textFields = new HtmlNodeCollection(null);
            foreach (var node in nodes)
            {
                String type = node.GetAttributeValue("type", "undefined");
                // An input without a type attribute reads as "undefined" and counts as a text
                // field, matching HTML's default input type. The comparison is case-sensitive, so
                // type="TEXT" is skipped.
                if (type == "text" || type == "undefined")
                {
                    textFields.Add(node);
                }
            }
            return textFields;
        }

        public override String JavascriptType => "TextFieldObject";


		#region Implementation of ICustomNodeEditDialogProvider

		public Window GetCustomEditDialog(IMappingObject mappingObject)
		{
			return new TextFieldEditDialog(mappingObject);
		}

		#endregion

		public String SerializeState(object state)
		{
			var model = new XElement(ELEM_MODEL);

		    var castState = (TextFieldModel) state;
			// LINQ to XML writes decimals and booleans in XmlConvert form regardless of culture.
			// For example, a range from 0 to 100 with validation on gives minimum 0, maximum 100
			// and validate true.
			model.Add(
				new XElement(ELEM_ID, castState.Id),
                new XElement(ELEM_MIN, castState.Range.Minimum),
				new XElement(ELEM_MAX, castState.Range.Maximum),
                new XElement(ELEM_VALIDATE, castState.ShouldValidate)
			);

			return model.ToString();
		}

		public object DeserializeState(string serializedState)
		{
			// A document containing a DTD makes Load throw, and no external resources are
			// resolved.
			var readerSettings = new XmlReaderSettings {DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null};
			var document = XDocument.Load(XmlReader.Create(new StringReader(serializedState), readerSettings));
			// A root element other than model gives null here, and the first child read then
			// throws.
			var model = document.Element(ELEM_MODEL);
		    // A missing child element reads as an empty string and is passed to TELNEREXTypeConverter
		    // as is; the round trip depends on the element names written by SerializeState.
		    return new TextFieldModel
		    {
		        Id = ReadChildElementData(model, ELEM_ID),
		        Range = new Model.Range(TELNEREXTypeConverter.ParseDecimal(ReadChildElementData(model, ELEM_MIN)),
                    TELNEREXTypeConverter.ParseDecimal(ReadChildElementData(model, ELEM_MAX))),
                ShouldValidate = TELNEREXTypeConverter.ParseBoolean(ReadChildElementData(model, ELEM_VALIDATE))
		    };
		}

		private String ReadChildElementData(XElement parent, String elementName)
		{
			// Element returns null for an absent child, and this turns that into an empty string
			// rather than an exception.
			var child = parent.Element(elementName);
            if (child != null)
				return child.Value;
			return String.Empty;
		}

		public JObject GetSettings(IMappingObject mappingObject)
		{
            var settings = (TextFieldModel)mappingObject.State;
		    var jObject = new JObject();
            // These keys differ from the XML element names; for example, the model above yields
            // {"minValue": 0, "maxValue": 100, "shouldValidate": true}.
            jObject.Add("minValue", settings.Range.Minimum);
            jObject.Add("maxValue", settings.Range.Maximum);
		    jObject.Add("shouldValidate", settings.ShouldValidate);
		    return jObject;
		}
	}
}
