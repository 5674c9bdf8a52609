/*
 * Computes the PointCollection for a connection between its start and end hotspots, with a
 * settable messaging token and snap grid size.
 */
namespace Cydevik.IceGraph.Core.ViewModel
{
    using System;
    using System.Windows;
    using System.Windows.Media;

    using Cydevik.IceGraph.Core.DataModel;

    public interface ICalculationStrategy<T> where T : IGraphObject
    {
        PointCollection CalculatePoints(ConnectionViewModel<T> connectionViewModel, Point connectionStartHotspot, Point connectionEndHotspot);

        Guid MessagingToken { get; set; }

        int SnapGridSize { get; set; }
    }
}
