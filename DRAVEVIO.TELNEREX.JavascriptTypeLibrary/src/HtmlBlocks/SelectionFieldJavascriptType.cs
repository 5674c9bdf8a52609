/*
 * Keeps a list of mapping objects in step with the select elements of an HTML page, one object per
 * element. Each object gets one JavaScript input and one output, both named value. The element id
 * is stored as the object's State and read back by GetId. That id is the key that matches elements
 * to objects each time synchronization runs.
 */
using System.ComponentModel.Composition;
using System.Linq;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Properties;
using DRAVEVIO.TELNEREX.Model.Forms.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
using DRAVEVIO.TELNEREX.Util;
using System.Windows.Media.Imaging;
using HtmlAgilityPack;

namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.HtmlBlocks
{
    [Export(typeof(IMappingObjectType))]
    public class SelectionFieldJavascriptType : SynchronizedHtmlTypeBase
    {
        private const string ICON_RESOURCE_PATH = "DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Resources.selection.png";
        private BitmapImage _icon;
        public override string Name
        {
            get { return "SelectionField"; }
        }

        public override string Description
        {
            get { return Resources.text_selectionFieldDescription; }
        }

        public override BitmapImage Icon
        {
            // Loads the embedded icon on first access and caches it in _icon for later calls.
            get { return _icon ?? (_icon = ImageResourceLoader.Load(ICON_RESOURCE_PATH)); }
        }

        public override IMappingObject CreateMappingObject(IMapping parent)
        {
            return new MappingObject(this, parent) 
            {
                Inputs = { new JavascriptInputConnector("value", Resources.text_selectionFieldInputConnectionDescription) },
                Outputs = { new JavascriptOutputConnector("value", Resources.text_selectionFieldOutputConnectionDescription) }
            };
        }

        public override string JavascriptType
        {
            get { return "SelectionFieldObject"; }
        }

        public override void SynchronizeObjects(string html, System.Collections.Generic.List<IMappingObject> objects)
        {
            var document = new HtmlDocument();
            document.LoadHtml(html);
            // HtmlAgilityPack's SelectNodes returns null when nothing matches, so an empty
            // collection is used instead, and the removal step below then clears every object.
            var selectionFields = document.DocumentNode.SelectNodes("//select") ?? new HtmlNodeCollection(null);
            foreach (var selectionField in selectionFields)
            {
                // Every object in the list must have a type implementing
                // ISynchronizedHtmlJavascriptType, and ids must be unique, or the cast or
                // SingleOrDefault throws.
                var mappingObject = objects.SingleOrDefault(o => ((ISynchronizedHtmlJavascriptType)o.MappingObjectType).GetId(o) == selectionField.Id);
                if(mappingObject == null)
                {
                    mappingObject = CreateMappingObject(null);
                    mappingObject.State = selectionField.Id;
                    objects.Add(mappingObject);
                }
                mappingObject.UiName = selectionField.GetAttributeValue("name", "selectionField");
            }

            // Drops objects whose State matches no select id; e.g. select ids a and b against
            // objects a and c leave a, a new b, and no c.
            objects.RemoveAll(o => selectionFields.All(c => c.Id != o.State.ToString()));
        }

        public override string GetId(IMappingObject mappingObject)
        {
            return (string) mappingObject.State;
        }
    }
}
