using DRAVEVIO.TELNEREX.Model;

namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.HtmlBlocks.TextField
{
    /// <summary>
    /// State of a text field block: the id of its page element and its validation settings.
    /// </summary>
    public class TextFieldModel
    {
        /// <summary>
        /// Creates a model that does not validate, with an empty range.
        /// </summary>
        public TextFieldModel()
        {
            Range = new Range(0, 0);
        }

        /// <summary>
        /// The id of the page's input element.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The range a valid value lies in.
        /// </summary>
        public Range Range { get; set; }

        /// <summary>
        /// Whether the entered value is checked against <see cref="Range"/>.
        /// </summary>
        public bool ShouldValidate { get; set; }
    }
}
