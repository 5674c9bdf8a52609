/*
 * Keeps a list of mapping objects in step with the checkbox inputs of an HTML page, and defines
 * how such an object looks and connects. SynchronizeObjects parses the markup and keeps inputs
 * that have no readonly attribute and whose type is exactly "checkbox". It matches each one by id
 * against the ids that GetId reads from the object's string State, creates an object for each new
 * id and drops objects whose id no longer appears. The caller's list is changed in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Properties;
using DRAVEVIO.TELNEREX.Model.Forms.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
using DRAVEVIO.TELNEREX.MappingTool.Interfaces.UI;
using DRAVEVIO.TELNEREX.Util;
using HtmlAgilityPack;
using System.Windows.Media.Imaging;

namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.HtmlBlocks
{
    [Export(typeof (IMappingObjectType))]
	public class CheckboxJavascriptType : SynchronizedHtmlTypeBase
	{
	    private const string ICON_RESOURCE_PATH = "DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Resources.checkbox.png";
        public override string JavascriptType => "CheckBoxObject";

		public override string Name => "Checkbox";

		public override string Description => Resources.text_checkBoxDescription;

        private BitmapImage _icon;
        /// <summary>
        /// The icon is loaded on the first read and cached in _icon for later reads.
        /// </summary>
        public override BitmapImage Icon => _icon ?? (_icon = ImageResourceLoader.Load(ICON_RESOURCE_PATH));

        public override IMappingObject CreateMappingObject(IMapping parent)
        {
            return new MappingObject(this, parent)
            {
                Inputs = { new JavascriptInputConnector("value", Resources.text_checkBoxInputConnectionDescription) },
                Outputs = { new JavascriptOutputConnector("value", Resources.text_checkBoxOutputConnectionDescription) }
            };
        }

	    public override void SynchronizeObjects(string html, List<IMappingObject> objects)
	    {
            var document = new HtmlDocument();
            document.LoadHtml(html);
            // SelectNodes yields null when nothing matches, so an empty collection is used
            // instead; markup without inputs then empties the list through the final removal.
            HtmlNodeCollection inputNodes = document.DocumentNode.SelectNodes("//input[not(@readonly)]") ?? new HtmlNodeCollection(null);
            var checkboxes = FilterCheckboxes(inputNodes);

            foreach (var checkbox in checkboxes)
            {
                // SingleOrDefault throws if two objects report the same id, and every object's
                // type must implement ISynchronizedHtmlJavascriptType or the cast fails.
                IMappingObject obj = objects.SingleOrDefault(o => ((ISynchronizedHtmlJavascriptType)o.MappingObjectType).GetId(o) == checkbox.Id);
                if (obj == null)
                {
                    obj = CreateMappingObject(null);
                    obj.State = checkbox.Id;
                    objects.Add(obj);
                }
                obj.UiName = checkbox.GetAttributeValue("name", "checkbox");
            }

            // Example: with objects whose states are "a" and "b" and a page holding only checkbox
            // "a", just the "a" object remains.
            objects.RemoveAll(o => checkboxes.All(c => c.Id != o.State.ToString()));
        }

	    public override string GetId(IMappingObject mappingObject)
	    {
	        return (string) mappingObject.State;
	    }

	    private HtmlNodeCollection FilterCheckboxes(IEnumerable<HtmlNode> nodes)
	    {
            var checkboxes = new HtmlNodeCollection(null);
            foreach (var node in nodes)
            {
                String type = node.GetAttributeValue("type", "undefined");
                if (type == "checkbox")
                {
                    checkboxes.Add(node);
                }
            }
            return checkboxes;
	    }
	}
}
