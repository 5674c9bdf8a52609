/*
 * Carries no data; its type alone is the signal sent through the MVVM Light messenger.
 */
namespace Cydevik.IceGraph.Core.Messages
{
    using GalaSoft.MvvmLight.Messaging;

    public class AllNodesLoadedMessage : MessageBase
    {
    }
}
