/*
 * Checks that HTML block types keep their mapping objects in step with the page elements of their
 * own kind. Each synchronize pass adds objects for new matching elements, updates kept ones in
 * place and drops those whose elements are gone. The text field's state is also checked for a
 * serialize round trip and for the runtime settings JSON it produces.
 */
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.HtmlBlocks;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.HtmlBlocks.TextField;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Forms.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping;
using Xunit;

namespace DRAVEVIO.TELNEREX.Tests.JavascriptTypes
{
    public class HtmlBlocksTests
    {
        /// <summary>
        /// The page mixes cases so each type's filter shows: a named checkbox, a readonly one, one
        /// typed "CheckBox", inputs with no type, text or number, and a select.
        /// </summary>
        private const string Page = "<form><input type='checkbox' id='c1' name='agree'/><input type='checkbox' id='c2' readonly>"
            + "<input type='CheckBox' id='c3'/><input id='t1' name='age'/><input type='text' id='t2'/><input type='number' id='t3'/>"
            + "<select id='s1'><option>a</option></select></form>";

        /// <summary>
        /// SynchronizeObjects changes the list in place; returning it only lets a test set up and
        /// assert on one line.
        /// </summary>
        private static List<IMappingObject> Synchronize(ISynchronizedHtmlJavascriptType type, string html, List<IMappingObject> objects)
        {
            type.SynchronizeObjects(html, objects);
            return objects;
        }

        private static string Names(ISynchronizedHtmlJavascriptType type, IEnumerable<IMappingObject> objects)
        {
            // Renders each object as id=UiName, joined with commas.
            return string.Join(",", objects.Select(o => type.GetId(o) + "=" + o.UiName));
        }

        [Fact]
        public void BlocksFollowThePageElementsOfTheirKind()
        {
            var checkbox = new CheckboxJavascriptType();
            var textField = new TextFieldJavascriptType();
            var selection = new SelectionFieldJavascriptType();

            var checkboxes = Synchronize(checkbox, Page, new List<IMappingObject>());
            var textFields = Synchronize(textField, Page, new List<IMappingObject>());
            var selections = Synchronize(selection, Page, new List<IMappingObject>());

            // Only c1 is picked up; c2 and c3 are not.
            Assert.Equal("c1=agree", Names(checkbox, checkboxes));
            // t1, which has no type, counts as a text field, while t3, of type number, does not;
            // an element without a name gets "textfield" as its UiName.
            Assert.Equal("t1=age,t2=textfield", Names(textField, textFields));
            Assert.Equal("s1=selectionField", Names(selection, selections));

            // t2's object is held so the next pass can show it is updated in place, not replaced.
            var kept = textFields[1];
            Synchronize(textField, "<input type='text' id='t2' name='city'/>", textFields);
            // A page with no select removes every selection object.
            Synchronize(selection, "<p/>", selections);

            Assert.Same(kept, textFields.Single());
            Assert.Equal("city", kept.UiName);
            Assert.Empty(selections);
        }

        [Fact]
        public void TextFieldStateRoundTripsAndBecomesRuntimeSettings()
        {
            var type = new TextFieldJavascriptType();
            var textField = type.CreateMappingObject(null);
            textField.State = new TextFieldModel { Id = "t1", Range = new Range(1.5m, 10m), ShouldValidate = true };

            var restored = (TextFieldModel)type.DeserializeState(type.SerializeState(textField.State));

            Assert.Equal("t1|1.5|10|True", restored.Id + "|" + restored.Range.Minimum + "|" + restored.Range.Maximum + "|" + restored.ShouldValidate);
            // The settings use camel-case keys, and the maximum, set as 10m, comes out as 10.0
            // while the minimum stays 1.5.
            Assert.Equal("{\"minValue\":1.5,\"maxValue\":10.0,\"shouldValidate\":true}", type.GetSettings(textField).ToString(Newtonsoft.Json.Formatting.None));
        }
    }
}
