/*
 * Code-behind for a WPF window whose constructor only loads its layout from the paired XAML file.
 */
using System.Windows;
using System.Windows.Controls;

namespace DRAVEVIO.TELNEREX.MappingObjectTypeLibrary.MathEvaluation
{
    /// <summary>
    /// Interaction logic for MathEvaluationMappingObjectEditDialog.xaml
    /// </summary>
    public partial class MathEvaluationMappingObjectEditDialog : Window
    {
        public MathEvaluationMappingObjectEditDialog()
        {
            // Builds the window's content tree from the XAML markup.
            InitializeComponent();
        }
    }
}
