// Stand-in for WPF's PresentationFramework, used only where the tests run under Mono, which has no
// WPF. It declares the one WPF type in the wizard's virtual signatures (IWizardStep.StepControl),
// with no members, so the wizard parts and steps can load; any real WPF call still fails when it
// runs. It is copied next to the tests only and never deployed.
namespace System.Windows.Controls
{
    public class Control
    {
    }
}
