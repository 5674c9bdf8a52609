/*
 * Base for mapping-object types backed by HTML inputs. Subclasses supply the name, icon,
 * JavaScript type, object creation, HTML synchronization and id lookup. This class gives defaults:
 * no script imports or stylesheets, the JS_HtmlTypes category, a grey colour, a Dispose that does
 * nothing and a refusal to copy.
 */
using System.Collections.Generic;
using DRAVEVIO.TELNEREX.Model.Forms.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.HtmlBlocks
{
    public abstract class SynchronizedHtmlTypeBase : ISynchronizedHtmlJavascriptType
    {
        public abstract string Name { get; }
        public abstract string Description { get; }
        public abstract BitmapImage Icon { get; }
        public abstract string JavascriptType { get; }
        public abstract IMappingObject CreateMappingObject(IMapping parent);
        public abstract void SynchronizeObjects(string html, List<IMappingObject> objects);
        public abstract string GetId(IMappingObject mappingObject);

        public virtual IEnumerable<string> JavascriptImports
        {
            get { return new string[0];  }
        }

        public virtual IEnumerable<string> StyleSheets
        {
            get { return new string[0]; }
        }

        public virtual MappingObjectTypeCategory Category
        {
            get
            {
                return MappingObjectTypeCategory.JS_HtmlTypes;
            }
        }

        public virtual Color ColorIdentifier
        {
            // Equal channels of 0xCC (204 of 255) give a light neutral grey.
            get { return Color.FromRgb(0xCC, 0xCC, 0xCC); }
        }

        public virtual void Dispose(IMappingObject mappingObject)
        {
        }

        public virtual string CanCopyObject(IMappingObject mappingObject)
        {
            // Returns a message that copying is refused and the input must be recreated in the
            // HTML designer; subclasses can override this.
            return "HTML-inputs cannot be copy-pasted. Please create a new one in the HTML-designer.";
        }
    }
}
