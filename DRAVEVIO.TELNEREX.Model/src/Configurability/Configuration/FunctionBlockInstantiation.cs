using System.ComponentModel;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;

namespace DRAVEVIO.TELNEREX.Model.Configurability.Configuration
{
   /// <summary>
   /// Method to configure <see cref="FunctionBlockDescription"/> instances.
   /// </summary>
   public class FunctionBlockInstantiation
   {
      /// <summary>
      /// A number of instances of the given <see cref="FunctionBlockDescription"/> to instantiate in a <see cref="IConfiguration"/>.
      /// </summary>
      [DefaultValue(1)]
      public int InstanceNumber { get; set; } = 1;

      /// <summary>
      /// The <see cref="FunctionBlockDescription"/> to be instantiated. This value is read-only.
      /// </summary>
      public FunctionBlockDescription FunctionBlockDescription { get; set; }
   }
}
