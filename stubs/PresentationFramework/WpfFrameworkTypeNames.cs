// Stand-in for WPF's PresentationFramework, used only where the tests run under Mono, which has no
// WPF. Mono resolves a class's field types and interface-method signatures when it loads the class,
// and MEF reflects over every class of a plug-in assembly, so a library holding edit dialogs, or a
// wizard part or step returning or holding its control, loads only if the WPF types they name can
// be resolved. It declares those types with no members; any real WPF call still fails. It is
// copied next to the tests only and never deployed.
namespace System.Windows
{
    public class Window
    {
    }
}

namespace System.Windows.Controls
{
    public class Control
    {
    }

    public class ContentControl : Control
    {
    }

    public class UserControl : ContentControl
    {
    }

    public class Grid
    {
    }

    public class StackPanel
    {
    }

    public class TextBlock
    {
    }

    public class TextBox
    {
    }

    public class CheckBox
    {
    }

    public class Button
    {
    }

    public class WebBrowser
    {
    }

    public class TextChangedEventArgs
    {
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs
    {
    }
}
