/*
 * Message built with a sender, carrying clipboard data, the graph objects to paste and a map of
 * string ids; all three are settable and start null.
 */
namespace Cydevik.IceGraph.Core.Messages
{
    using System.Collections.Generic;
    using System.Windows;

    using GalaSoft.MvvmLight.Messaging;

    using Cydevik.IceGraph.Core.DataModel;

    public class PasteMessage<T> : MessageBase
        where T : IGraphObject
    {
        public IEnumerable<T> PasteObjects { get; set; }

        public IDataObject ClipBoardData { get; set; }

        public Dictionary<string, string> IdPairs { get; set; }

        /// <summary>
        /// Passes the sender to MessageBase so receivers can tell who sent the message.
        /// </summary>
        public PasteMessage(object sender)
            : base(sender)
        {            
        }
    }
}
