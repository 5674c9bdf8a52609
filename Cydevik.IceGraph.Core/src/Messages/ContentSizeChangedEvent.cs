/*
 * Message carrying a WPF Size that is passed to its constructor and fixed from then on.
 */
namespace Cydevik.IceGraph.Core.Messages
{
    using System.Windows;

    using GalaSoft.MvvmLight.Messaging;

    public class ContentSizeChangedEvent : MessageBase
    {
        public ContentSizeChangedEvent(Size contentSize)
        {
            this.ContentSize = contentSize;
        }

        public Size ContentSize { get; private set; }
    }
}
