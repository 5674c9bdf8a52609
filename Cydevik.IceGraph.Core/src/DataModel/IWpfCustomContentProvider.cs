/*
 * Supplies arbitrary WPF content and extra header content as objects.
 */
namespace Cydevik.IceGraph.Core.DataModel
{
    public interface IWpfCustomContentProvider
    {
        object Content { get; }

        object AdditionalHeaderContent { get; }
    }
}
