/*
 * Defines a user control exposing two object-valued dependency properties, Footer and
 * WizardContent, which default to null until a caller sets them; the constructor builds the
 * control from its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DRAVEVIO.TELNEREX.Commons.Wizard
{
    /// <summary>
    /// Interaction logic for WizardControl.xaml
    /// </summary>
    public partial class WizardControl : UserControl, IComponentConnector
    {
        #region properties

        /// <summary>
        /// Registered as a dependency property so it can be bound or styled, with null meaning no
        /// footer content.
        /// </summary>
        public static readonly DependencyProperty FooterProperty = DependencyProperty.Register(
    "Footer", typeof(object), typeof(WizardControl),
    new UIPropertyMetadata(null));

        public object Footer
        {
            get { return GetValue(FooterProperty); }
            set { SetValue(FooterProperty, value); }
        }

        public static readonly DependencyProperty WizardContentProperty = DependencyProperty.Register(
    "WizardContent", typeof(object), typeof(WizardControl),
    new UIPropertyMetadata(null));

        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue, so bindings that bypass it still see
        /// the same value.
        /// </summary>
        public object WizardContent
        {
            get { return GetValue(WizardContentProperty); }
            set { SetValue(WizardContentProperty, value); }
        }
        #endregion
        public WizardControl()
        {
            // Builds the control's elements from its markup; they are not there until this runs.
            InitializeComponent();
        }
    }
}
