namespace DRAVEVIO.TELNEREX.Model
{
    /// <summary>
    /// A range of decimal values.
    /// </summary>
    public class Range
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Range"/> class.
        /// </summary>
        /// <param name="minimum">The lowest value.</param>
        /// <param name="maximum">The highest value.</param>
        public Range(decimal minimum, decimal maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        /// <summary>
        /// The lowest value.
        /// </summary>
        public decimal Minimum { get; set; }

        /// <summary>
        /// The highest value.
        /// </summary>
        public decimal Maximum { get; set; }
    }
}
