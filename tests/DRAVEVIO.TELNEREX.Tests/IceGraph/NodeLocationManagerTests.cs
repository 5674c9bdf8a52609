/*
 * Checks how the node location manager snaps nodes to a grid of 10. A node on free ground moves to
 * the nearest grid point. A node dropped over another moves to a grid cell where the two bounds no
 * longer overlap. The manager gets the node list through the messenger: the constructor registers
 * a handler under a per-instance token, and that handler answers with a read-only view of the
 * test's collection.
 */
namespace DRAVEVIO.TELNEREX.Tests.IceGraph
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Cydevik.IceGraph.Core.DataModel;
    using Cydevik.IceGraph.Core.ViewModel;
    using GalaSoft.MvvmLight.Messaging;
    using Xunit;

    public class NodeLocationManagerTests
    {
        /// <summary>
        /// Messenger.Default is shared, so a new token for each instance keeps this handler from
        /// answering other tests' managers.
        /// </summary>
        private readonly Guid _token = Guid.NewGuid();
        private readonly ObservableCollection<NodeViewModel<Node>> _nodes = new ObservableCollection<NodeViewModel<Node>>();
        private readonly NodeLocationManager<Node> _manager;

        public NodeLocationManagerTests()
        {
            Messenger.Default.Register<NotificationMessageAction<ReadOnlyObservableCollection<NodeViewModel<Node>>>>(this, _token,
                m => m.Execute(new ReadOnlyObservableCollection<NodeViewModel<Node>>(_nodes)));
            // The grid spacing is 10, which is what the remainder checks below rely on.
            _manager = new NodeLocationManager<Node>(10, _token);
        }

        [Fact]
        public void ANodeOnFreeGroundSnapsToTheGrid()
        {
            var node = Add(23, 47);

            _manager.ReLocateNode(node, node.X, node.Y);

            // On a grid of 10, 23 rounds to 20 and 47 rounds to 50.
            Assert.Equal(new Point(20, 50), new Point(node.X, node.Y));
        }

        [Fact]
        public void ANodeDroppedOnAnotherMovesToAFreeCell()
        {
            var first = Add(20, 50);
            var second = Add(23, 47);

            _manager.ReLocateNode(second, second.X, second.Y);

            Assert.Equal(0, second.X % 10);
            Assert.Equal(0, second.Y % 10);
            // Both nodes are 40 by 20, the size set in Add, so the rectangles compare their real
            // extents.
            Assert.False(new Rect(first.X, first.Y, 40, 20).IntersectsWith(new Rect(second.X, second.Y, 40, 20)));
        }

        private NodeViewModel<Node> Add(double x, double y)
        {
            var node = new TestNodeViewModel(new Node { Location = new Point(x, y) }, _token) { Size = new Size(40, 20) };
            _nodes.Add(node);
            return node;
        }

        /// <summary>
        /// A minimal graph object for the view model; only Location carries data, and the other
        /// members return defaults.
        /// </summary>
        public class Node : IGraphObject
        {
            public event PropertyChangedEventHandler PropertyChanged;
            public string UiName { get; set; }
            public string Description { get; set; }
            public Point Location { get; set; }
            public Color ColorIdentifier => default(Color);
            public BitmapImage Icon => null;
            public ObservableCollection<IConnector> Inputs { get; } = new ObservableCollection<IConnector>();
            public ObservableCollection<IConnector> Outputs { get; } = new ObservableCollection<IConnector>();
        }

        private class TestNodeViewModel : NodeViewModel<Node>
        {
            public TestNodeViewModel(Node model, Guid token) : base(model, token, null)
            {
            }
        }
    }
}
