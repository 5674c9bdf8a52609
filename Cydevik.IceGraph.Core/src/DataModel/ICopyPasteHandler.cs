/*
 * Handles copy and paste messages for graph objects of type T; DataFormatIdentifier names the data
 * format the handler works with.
 */
namespace Cydevik.IceGraph.Core.DataModel
{
    using System.Windows;

    using Cydevik.IceGraph.Core.Messages;

    public interface ICopyPasteHandler<T>
        where T : IGraphObject
    {
        string DataFormatIdentifier { get; }

        void HandleCopy(CopyMessage<T> copyEvent);

        void HandlePaste(PasteMessage<T> pasteEvent);
    }
}
