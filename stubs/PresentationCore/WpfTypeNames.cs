// Stand-in for WPF's PresentationCore, used only where the tests run under Mono, which has no WPF.
// It declares the WPF types that appear in the project's signatures and fields, with no members,
// so that the classes naming them can load; any real WPF call still fails when it runs. It is
// copied next to the tests only and never deployed.
namespace System.Windows.Media
{
    public struct Color
    {
    }

    public abstract class ImageSource
    {
    }

    public abstract class Brush
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : System.Windows.Media.ImageSource
    {
    }

    public class BitmapImage : BitmapSource
    {
    }
}
