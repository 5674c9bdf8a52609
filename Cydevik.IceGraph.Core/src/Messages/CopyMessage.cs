/*
 * Carries a copy request: the sender, the objects to copy and WPF clipboard data. NetworkViewModel
 * fills CopyObjects before calling its handler.
 */
using System.Windows;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Messaging;
using Cydevik.IceGraph.Core.DataModel;

namespace Cydevik.IceGraph.Core.Messages
{
    public class CopyMessage<T> : MessageBase where T : IGraphObject
    {
        public IEnumerable<T> CopyObjects { get; set; }
        
        public DataObject ClipBoardData { get; set; }

        public CopyMessage(object sender) : base(sender) { }
    }
}
