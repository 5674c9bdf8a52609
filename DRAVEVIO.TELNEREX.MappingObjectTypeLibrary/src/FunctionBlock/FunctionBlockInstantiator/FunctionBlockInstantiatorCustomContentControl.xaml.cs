/*
 * Code-behind for a WPF user control whose constructor only loads the layout declared in its
 * paired XAML file.
 */
using System.Windows;
using System.Windows.Controls;

namespace DRAVEVIO.TELNEREX.MappingObjectTypeLibrary.FunctionBlock.FunctionBlockInstantiator
{
    /// <summary>
    /// Interaction logic for FunctionBlockInstantiatorCustomContentControl.xaml
    /// </summary>
    public partial class FunctionBlockInstantiatorCustomContentControl : UserControl
    {
        public FunctionBlockInstantiatorCustomContentControl()
        {
            // Named elements from the XAML exist only after this call returns.
            InitializeComponent();
        }
    }
}
