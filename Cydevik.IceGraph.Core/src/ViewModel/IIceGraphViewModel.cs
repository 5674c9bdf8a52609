/*
 * View model that can be deleted and, being IDisposable, disposed.
 */
namespace Cydevik.IceGraph.Core.ViewModel
{
    using System;

    public interface IIceGraphViewModel : IDisposable
    {
        void Delete();
    }
}
