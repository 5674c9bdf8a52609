namespace DRAVEVIO.TELNEREX.Model.Hints
{
   /// <summary>
   /// Hint instance
   /// </summary>
   public class Hint
   {
      /// <summary>
      /// Hint type
      /// </summary>
      public HintType Type { get; set; }

      /// <summary>
      /// Hint value
      /// </summary>
      public string Value { get; set; }
   }
}
