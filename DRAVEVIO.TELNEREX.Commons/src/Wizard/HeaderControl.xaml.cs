/*
 * A WPF header control holding an old and a new device name as string dependency properties, so
 * XAML can bind to them and be notified of changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace DRAVEVIO.TELNEREX.Commons.Wizard
{
    /// <summary>
    /// Interaction logic for HeaderControl.xaml
    /// </summary>
    public partial class HeaderControl : UserControl
    {
        #region Properties
        
        /// <summary>
        /// Registered with an empty-string default, so the getter returns empty rather than null
        /// until a value is set.
        /// </summary>
        public static readonly DependencyProperty OldDeviceNameProperty =
            DependencyProperty.Register("OldDeviceName", typeof(string),
                typeof(HeaderControl), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue, and bindings set the value directly,
        /// so logic added here would not run for them.
        /// </summary>
        public string OldDeviceName
        {
            get { return (string)GetValue(OldDeviceNameProperty); }
            set { SetValue(OldDeviceNameProperty, value); }
        }

        public static readonly DependencyProperty NewDeviceNameProperty =
            DependencyProperty.Register("NewDeviceName", typeof(string),
                typeof(HeaderControl), new UIPropertyMetadata(string.Empty));

        public string NewDeviceName
        {
            get { return (string)GetValue(NewDeviceNameProperty); }
            set { SetValue(NewDeviceNameProperty, value); }
        }

        #endregion Properties

        #region constructor
        /// <summary>
        /// Public Constructor
        /// </summary>
        public HeaderControl()
        {
            // Loads the layout from HeaderControl.xaml.
            InitializeComponent();
        }
        #endregion
    }
}
