namespace DRAVEVIO.TELNEREX.Model
{
   /// <summary>   
   /// Certification information for the device configuration file.  
   /// </summary>
   public class CertificationInfo
   {
      /// <summary>
      /// Author of certification file.
      /// </summary>
      public string Author { get; set; }

      /// <summary>
      /// Certification description.
      /// </summary>
      public string AdditionalText { get; set; }

      /// <summary>
      /// Is file signed.
      /// </summary>
      public bool IsSigned { get; set; }

      /// <summary>
      /// Is the signature of certification file valid.
      /// </summary>
      public bool IsSignatureValid { get; set;}
   }
}
