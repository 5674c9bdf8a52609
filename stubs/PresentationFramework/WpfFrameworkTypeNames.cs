// Stand-in for WPF's PresentationFramework, used only where the tests run under Mono, which has no
// WPF. Mono resolves the signatures of a class's interface methods when it loads the class, so a
// type offering an edit dialog (returning Window) loads only if Window can be named. It declares
// that type with no members; any real WPF call still fails. Copied next to the tests only.
namespace System.Windows
{
    public class Window
    {
    }
}
