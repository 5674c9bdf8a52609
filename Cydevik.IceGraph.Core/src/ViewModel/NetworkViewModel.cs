/*
 * Keeps read-only lists of node and connection view models in step with a graph model's
 * GraphObjects collection, and coordinates them through the MVVM Light messenger using a
 * per-instance Guid token. Setting Model subscribes to that collection and rebuilds the node list.
 * Later adds, removes and replaces flow through GraphObjects_CollectionChanged into CreateNode or
 * the node view model's Delete, while connections are added only through messages. Nodes snap to
 * the grid on their first size change. Two counters turn per-node load and drag messages into
 * single AllNodesLoadedMessage and AllNodesRelocatedAfterDrag broadcasts, and copy and paste go
 * through an optional ICopyPasteHandler.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using Cydevik.IceGraph.Utils;
using Cydevik.IceGraph.Core.Messages;
using Cydevik.IceGraph.Core.DataModel;

namespace Cydevik.IceGraph.Core.ViewModel
{
    public abstract class NetworkViewModel<T, TU> : ViewModelBase, IIceGraphViewModel, IDisposable where T : class, IGraph<TU> where TU : IGraphObject
    {
        #region Fields
        /// <summary>
        /// Serves as the messenger token for every registration and send of this instance, and is
        /// passed to NodeViewModel.Lookup with each model.
        /// </summary>
        private readonly Guid _id = Guid.NewGuid();
        private readonly Func<TU, Guid, NodeViewModel<TU>> _nodeViewModelFactory;
        private readonly ImpObservableCollection<NodeViewModel<TU>> _nodes = new ImpObservableCollection<NodeViewModel<TU>>();
        private readonly ImpObservableCollection<ConnectionViewModel<TU>> _connections = new ImpObservableCollection<ConnectionViewModel<TU>>();
        /// <summary>
        /// Default grid step of 20 units. The constructor copies it into the calculation strategy
        /// and the location manager, and a later change to SnapGridSize updates neither of them.
        /// </summary>
        private int _snapGridSize = 20;
        /// <summary>
        /// Number of node view models still expected to post a NodeLoadedPostMessage after Model
        /// was set; reaching zero triggers the single connection refresh.
        /// </summary>
        private int _nodesToLoadCount = 0;
        private bool _isEnabled = true;
        private T _model;

        private Brush _snapGridPointsBrush;
        private ReadOnlyObservableCollection<NodeViewModel<TU>> _readOnlyNodes;
        private ReadOnlyObservableCollection<ConnectionViewModel<TU>> _readOnlyConnections;

        private readonly NodeLocationManager<TU> _nodeLocationManager;

        private Point _defaultNodeLocation;
        private ICopyPasteHandler<TU> _copyPasteHandler = null;
        /// <summary>
        /// Number of nodes in the current drag, taken from NodeDragStartedMessage and counted down
        /// by each NodeReLocatedAfterDragMessage.
        /// </summary>
        private int _nodesDraggedCount = 0;
        #endregion

        #region Ctor
        /// <summary>
        /// Listeners are registered first, which works because the field initializer has already
        /// set _id. A null calculationStrategy throws a NullReferenceException.
        /// </summary>
        protected NetworkViewModel(Func<TU, Guid, NodeViewModel<TU>> nodeViewModelFactory, ICalculationStrategy<TU> calculationStrategy)
        {
            _nodeViewModelFactory = nodeViewModelFactory;
            RegisterMessageListeners();
            calculationStrategy.SnapGridSize = _snapGridSize;
            calculationStrategy.MessagingToken = _id;
            _nodeLocationManager = new NodeLocationManager<TU>(_snapGridSize, MessagingToken);
        }
        #endregion

        #region Public Members
        public Point DefaultNodeLocation
        {
            get { return _defaultNodeLocation; }
            set { _defaultNodeLocation = value; }
        }

        public ICopyPasteHandler<TU> CopyPasteHandler
        {
            get { return _copyPasteHandler; }
            set { _copyPasteHandler = value; }
        }

        #region Method
        /// <summary>
        /// Clear runs while GraphObjects_CollectionChanged is still subscribed, so each node leaves
        /// both the view and the model before Dispose detaches the listeners.
        /// </summary>
        public void Delete()
        {
            Clear();
            Dispose();
        }

        /// <summary>
        /// Loops over a snapshot because DeleteNode removes from _nodes inside the loop. Unlike
        /// Dispose, this also removes each node's model from GraphObjects.
        /// </summary>
        public void Clear()
        {
            List<NodeViewModel<TU>> nodes = Nodes.ToList();
            foreach (NodeViewModel<TU> node in nodes) DeleteNode(node);
        }

        /// <summary>
        /// Disposes the node view models but leaves Model's contents alone, then drops the
        /// collection subscription and every messenger registration of this instance.
        /// </summary>
        public void Dispose()
        {
            List<NodeViewModel<TU>> nodes = Nodes.ToList();
            foreach (NodeViewModel<TU> node in nodes) node.Dispose();
            if (_model != null) _model.GraphObjects.CollectionChanged -= GraphObjects_CollectionChanged;
            MessengerInstance.Unregister(this);
        }
        #endregion

        #region Properties
        public Guid MessagingToken
        {
            get { return _id; }
        }

        public T Model
        {
            get { return _model; }
            set
            {
                // Compares references, since T is a class, so assigning the same graph again does
                // nothing and does not rebuild.
                if (_model == value) return;
                if (_model != null)
                {
                    _model.GraphObjects.CollectionChanged -= GraphObjects_CollectionChanged;
                }

                _model = value;
                if (_model != null)
                {
                    _model.GraphObjects.CollectionChanged += GraphObjects_CollectionChanged;
                    // Runs after subscribing, and the load counter is then set to the rebuilt node
                    // count. With three objects, the third NodeLoadedPostMessage refreshes the
                    // connections.
                    RePopulateNodes();
                    _nodesToLoadCount = Nodes.Count;
                }
                else
                {
                    // Only node view models are dropped; _connections keeps whatever it held.
                    _nodes.Clear();
                }
                // Raised even though the Nodes wrapper instance never changes, so bindings re-read
                // it.
                RaisePropertyChanged(() => Nodes);
            }
        }

        public bool HasSelectedNodes
        {
            get { return Nodes.Any(n => n.IsSelected); }
        }

        public IEnumerable<TU> SelectedGraphObjects
        {
            // A deferred query, so each enumeration reads the current selection rather than a
            // snapshot.
            get { return Nodes.Where(n => n.IsSelected).Select(n => n.Model); }
        }

        public ReadOnlyObservableCollection<NodeViewModel<TU>> Nodes
        {
            // Created once around _nodes, so callers see every later change but cannot modify the
            // list.
            get { return _readOnlyNodes ?? (_readOnlyNodes = new ReadOnlyObservableCollection<NodeViewModel<TU>>(_nodes)); }
        }

        public ReadOnlyObservableCollection<ConnectionViewModel<TU>> Connections
        {
            get { return _readOnlyConnections ?? (_readOnlyConnections = new ReadOnlyObservableCollection<ConnectionViewModel<TU>>(_connections)); }
        }

        public int SnapGridSize
        {
            get { return _snapGridSize; }
            set
            {
                if (value == _snapGridSize) return;
                _snapGridSize = value;
                RaisePropertyChanged(() => SnapGridSize);
                // Assigned through the property so its change notification fires too. Nodes
                // already placed are not re-snapped.
                SnapGridPointsBrush = CreateDefaultBackgroundBrush();
            }
        }

        public Brush SnapGridPointsBrush
        {
            get
            {
                // Built lazily on first read, without raising change notification.
                if (_snapGridPointsBrush == null) _snapGridPointsBrush = CreateDefaultBackgroundBrush();
                return _snapGridPointsBrush;
            }
            set
            {
                if (value == _snapGridPointsBrush) return;
                _snapGridPointsBrush = value;
                RaisePropertyChanged(() => SnapGridPointsBrush);
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled == value) return;
                _isEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
            }
        }

        #region Copy
        public bool CanExecuteCopy
        {
            get
            {
                return _copyPasteHandler != null && HasSelectedNodes;
            }
        }

        /// <summary>
        /// Messenger entry point for CopyMessage on this network's token. A message whose Sender is
        /// this instance is skipped.
        /// </summary>
        protected void HandleCopy(CopyMessage<TU> obj)
        {
            // Ignore own messages
            if (obj.Sender == this)
                return;

            Copy(obj);
        }
        /// <summary>
        /// CopyObjects receives the deferred SelectedGraphObjects query, so Any() and the handler
        /// each read the selection at the moment they enumerate it. With no selection or no
        /// handler, nothing else happens.
        /// </summary>
        protected void Copy(CopyMessage<TU> copyMessage)
        {
            // Copy selected nodes
            copyMessage.CopyObjects = SelectedGraphObjects;
            if (copyMessage.CopyObjects.Any() && _copyPasteHandler != null)
            {
                CopyPasteHandler.HandleCopy(copyMessage);
            }
        }
        #endregion

        #region Paste

        /// <summary>
        /// True only when a handler is set and the clipboard holds data in that handler's
        /// DataFormatIdentifier format.
        /// </summary>
        public bool CanExecutePaste
        {
            get
            {
                bool canExecute = false;
                if (_copyPasteHandler != null)
                {
                    canExecute = Clipboard.ContainsData(CopyPasteHandler.DataFormatIdentifier);
                }
                return _copyPasteHandler != null && canExecute;
            }
        }

        protected void HandlePaste(PasteMessage<TU> obj)
        {
            // Ignore own messages
            if (obj.Sender == this)
                return;

            Paste(obj);
        }
        /// <summary>
        /// Pasting works only through the handler. If PasteObjects is still null after it runs, the
        /// current selection stays as it is; otherwise the pasted nodes replace the selection.
        /// </summary>
        private void Paste(PasteMessage<TU> pasteMessage)
        {
            if (_copyPasteHandler == null) return;
            CopyPasteHandler.HandlePaste(pasteMessage);

            var objectsToPaste = pasteMessage.PasteObjects;
            if (objectsToPaste == null) return;

            DeselectNodes();
            // Add objects to canvas and select them
            foreach (TU t in objectsToPaste)
            {
                // CreateNode adds each object to Model.GraphObjects, so pasted objects join the
                // graph model, not just the view.
                NodeViewModel<TU> node = CreateNode(t, false);
                node.IsSelected = true;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Requires Model to be set, because it adds to Model.GraphObjects. Returns the view model
        /// from Lookup, added to both collections if it is missing from them.
        /// </summary>
        public NodeViewModel<TU> CreateNode(TU nodeModel, bool centerNode)
        {
            NodeViewModel<TU> viewModel = LookupViewModel(nodeModel);
            
            // The default location applies only when both of its coordinates are positive and the
            // node sits exactly at the origin. A default of (100, 50) moves a node at (0, 0) to
            // (100, 50) and leaves one at (0, 10) alone; a default of (0, 50) is never used.
            if (DefaultNodeLocation.X > 0 && DefaultNodeLocation.Y > 0 && nodeModel.Location.X == 0 && nodeModel.Location.Y == 0) nodeModel.Location = DefaultNodeLocation;
            
            if (viewModel.HasConnections)
            {
                // Marks the node so RefreshNodesConnections rewires its connections when its
                // NodeLoadedPostMessage arrives.
                viewModel.RefreshConnectionsWhenLoaded = true;
            }

            // Snapping waits for the first SizeChanged, and each handler removes itself so it runs
            // once. With centring, a node at X 200 with width 80 moves to 160, which stays 160 on
            // a 20 grid, so the given point becomes its centre.
            if (centerNode)
            {
                // Declared as null first so the delegate can refer to itself when unsubscribing.
                EventHandler<EventArgs> sizeChangedEventHandler = null;
                sizeChangedEventHandler = delegate
                {
                    viewModel.X -= viewModel.Size.Width / 2d;
                    viewModel.Y -= viewModel.Size.Height / 2d;
                    SnapToGrid(viewModel);
                    _nodeLocationManager.ReLocateNode(viewModel, viewModel.X, viewModel.Y);
                    viewModel.SizeChanged -= sizeChangedEventHandler;
                };
                viewModel.SizeChanged += sizeChangedEventHandler;
            }
            else
            {
                EventHandler<EventArgs> sizeChangedEventHandler = null;
                sizeChangedEventHandler = delegate
                {
                    SnapToGrid(viewModel);
                    _nodeLocationManager.ReLocateNode(viewModel, viewModel.X, viewModel.Y);
                    viewModel.SizeChanged -= sizeChangedEventHandler;
                };
                viewModel.SizeChanged += sizeChangedEventHandler;
            }

            // Adding to GraphObjects raises CollectionChanged, which re-enters CreateNode for the
            // same model. That nested call finds the model already present and runs its own _nodes
            // check before the check below.
            if (!Model.GraphObjects.Contains(nodeModel)) Model.GraphObjects.Add(nodeModel);
            if (!_nodes.Contains(viewModel)) _nodes.Add(viewModel);

            return viewModel;
        }

        /// <summary>
        /// Refreshes every known connection, then sends RefreshConnectionsMessage on this token.
        /// Also reached once all nodes have loaded.
        /// </summary>
        public void RefreshConnections()
        {
            foreach (var connection in Connections)
            {
                connection.RefreshConnection();
            }
            MessengerInstance.Send(new RefreshConnectionsMessage(), MessagingToken);
        }
        #endregion

        #endregion




        #endregion
        #region Private Members
        /// <summary>
        /// Removes the view model first. Removing the model from GraphObjects then raises
        /// CollectionChanged, whose Remove branch looks the view model up again and calls its
        /// Delete. Used by Clear and by NodeDeletedEvent.
        /// </summary>
        private void DeleteNode(NodeViewModel<TU> node)
        {
            _nodes.Remove(node);
            if (Model.GraphObjects.Contains(node.Model)) Model.GraphObjects.Remove(node.Model);
        }

        /// <summary>
        /// Unlike DeleteNode, this leaves the node's model in GraphObjects and removes only the
        /// view entry.
        /// </summary>
        private void DisposeNode(NodeViewModel<TU> node) { _nodes.Remove(node); }

        private void DisposeConnection(ConnectionViewModel<TU> connection) { _connections.Remove(connection); }

        public void DeselectNodes()
        {
            foreach (NodeViewModel<TU> node in Nodes.Where(n => n.IsSelected))
            {
                node.IsSelected = false;
            }
        }

        /// <summary>
        /// Every node view model this class obtains itself comes through here, keyed by the model
        /// and this network's _id, with the factory handed to Lookup.
        /// </summary>
        private NodeViewModel<TU> LookupViewModel(TU nodeModel)
        {
            return NodeViewModel<TU>.Lookup(nodeModel, _id, _nodeViewModelFactory);
        }

        private void RegisterMessageListeners()
        {
            // All listeners use this instance's token, so messages sent on another network's token
            // never arrive. Connections enter _connections only through ConnectionCreatedEvent.
            MessengerInstance.Register<ConnectionCreatedEvent<TU>>(this, _id, m => _connections.Add(m.Connection));
            MessengerInstance.Register<ConnectionDisposedEvent<TU>>(this, _id, m => DisposeConnection(m.Connection));
            MessengerInstance.Register<NodeDeletedEvent<TU>>(this, _id, m => DeleteNode(m.Node));
            MessengerInstance.Register<NodeDisposedEvent<TU>>(this, _id, m => DisposeNode(m.Node));
            // Both NodeLoadedPostMessage listeners run for each message: one counts toward the
            // all-loaded refresh, and the other rewires that node's connections.
            MessengerInstance.Register<NodeLoadedPostMessage>(this, MessagingToken, m => RefreshConnectionsWhenAllNodesLoaded());
            MessengerInstance.Register<NodeLoadedPostMessage>(this, MessagingToken, m => RefreshNodesConnections(m.Node));
            // A drag start records how many relocation messages to wait for before
            // AllNodesRelocatedAfterDrag is sent.
            MessengerInstance.Register<NodeDragStartedMessage>(this, MessagingToken, m => _nodesDraggedCount = m.NodeCount);
            MessengerInstance.Register<NodeReLocatedAfterDragMessage<TU>>(this, MessagingToken, m => NotifyWhenAllNodesRelocated());
            MessengerInstance.Register<PasteMessage<TU>>(this, MessagingToken, HandlePaste);
            MessengerInstance.Register<CopyMessage<TU>>(this, MessagingToken, HandleCopy);
            // Works as a request and reply: a sender with the matching notification string gets
            // the read-only Connections passed to its callback, and other strings are ignored. The
            // nodes request below works the same way.
            MessengerInstance.Register<NotificationMessageAction<ReadOnlyObservableCollection<ConnectionViewModel<TU>>>>(this, MessagingToken, message =>
            {
                if (message.Notification == StaticMessages.GET_CONNECTIONS_MESSAGE) message.Execute(Connections);
            });
            MessengerInstance.Register<NotificationMessageAction<ReadOnlyObservableCollection<NodeViewModel<TU>>>>(this, MessagingToken, message =>
            {
                if (message.Notification == StaticMessages.GET_NODES_MESSAGE) message.Execute(Nodes);
            });
        }

        /// <summary>
        /// Rebuilds from GraphObjects without CreateNode, so no default location, centring or
        /// location-manager relocation applies. Each node is only snapped on its first SizeChanged.
        /// </summary>
        private void RePopulateNodes()
        {
            _nodes.Clear();
            foreach (TU nodeModel in Model.GraphObjects)
            {
                NodeViewModel<TU> node = LookupViewModel(nodeModel);
                _nodes.Add(node);
                EventHandler<EventArgs> sizeChangedEventHandler = null;
                sizeChangedEventHandler = delegate
                {
                    SnapToGrid(node);
                    node.SizeChanged -= sizeChangedEventHandler;
                };
                node.SizeChanged += sizeChangedEventHandler;
            }
        }

        /// <summary>
        /// Empties _connections and asks each node to initialise its connections. Entries come back
        /// only through the ConnectionCreatedEvent listener.
        /// </summary>
        private void RePopulateConnections()
        {
            _connections.Clear();
            foreach (var node in _nodes)
            {
                node.InitializeConnections();
            }
        }

        private void GraphObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Replace matches both branches: view models for the new items are created first, then
            // those for the old items are deleted. The non-short-circuit | gives the same result
            // as || here.
            if (e.Action == NotifyCollectionChangedAction.Add | e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (object o in e.NewItems)
                {
                    TU nodeModel = (TU)o;
                    // CreateNode finds the model already in GraphObjects, so it does not add it
                    // again.
                    CreateNode(nodeModel, false);
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove | e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (object o in e.OldItems)
                {
                    TU nodeModel = (TU)o;
                    NodeViewModel<TU> viewModel = LookupViewModel(nodeModel);
                    viewModel.Delete();
                }
            }

            // Reset clears only _nodes; view models are not deleted and _connections is left as it
            // is.
            if (e.Action == NotifyCollectionChangedAction.Reset) _nodes.Clear();
        }

        /// <summary>
        /// Moves a node to the nearest grid point on each axis. On a 20 grid, X 33 has remainder
        /// 13, which is above 10, so it moves up 7 to 40; X 27 has remainder 7 and moves down to
        /// 20; X -7 normalises to 13 and moves to 0.
        /// </summary>
        private void SnapToGrid(NodeViewModel<TU> node)
        {
            int gridSize = SnapGridSize;

            // % keeps the sign of a negative coordinate, so the remainder is moved into
            // [0, gridSize) first; a negative coordinate then rounds like a positive one.
            double snapX = (node.X % gridSize + gridSize) % gridSize;
            double snapY = (node.Y % gridSize + gridSize) % gridSize;

            // An exact half step rounds down, so X 30 on a 20 grid goes to 20.
            if (snapX <= gridSize / 2d) snapX *= -1;
            else snapX = gridSize - snapX;

            if (snapY <= gridSize / 2d) snapY *= -1;
            else snapY = gridSize - snapY;

            snapX += node.X;
            snapY += node.Y;

            node.X = snapX;
            node.Y = snapY;

        }

        /// <summary>
        /// Each tile is a white SnapGridSize square with a 1-by-1 gray square at its top-left,
        /// tiled in absolute units, so a dot marks every grid point. A grid of 20 puts dots at 0,
        /// 20, 40 and so on.
        /// </summary>
        private Brush CreateDefaultBackgroundBrush()
        {
            DrawingBrush drawingBrush = new DrawingBrush();

            GeometryGroup whiteRectangle = new GeometryGroup();
            whiteRectangle.Children.Add(new RectangleGeometry(new Rect(0, 0, SnapGridSize, SnapGridSize)));
            GeometryDrawing whiteRectangleDrawing = new GeometryDrawing(new SolidColorBrush(Colors.White), null, whiteRectangle);

            GeometryGroup blackDot = new GeometryGroup();
            blackDot.Children.Add(new RectangleGeometry(new Rect(0, 0, 1, 1)));
            GeometryDrawing blackDotDrawing = new GeometryDrawing(new SolidColorBrush(Colors.Gray), null, blackDot);

            DrawingGroup drawingGroup = new DrawingGroup();
            drawingGroup.Children.Add(whiteRectangleDrawing);
            drawingGroup.Children.Add(blackDotDrawing);

            drawingBrush.Drawing = drawingGroup;
            drawingBrush.ViewportUnits = BrushMappingMode.Absolute;
            drawingBrush.Viewport = new Rect(0, 0, SnapGridSize, SnapGridSize);
            drawingBrush.TileMode = TileMode.Tile;
            return drawingBrush;
        }

        /// <summary>
        /// Does nothing once the counter is zero, so post messages from nodes added after the
        /// initial load neither push it negative nor repeat the refresh. With a count of 2, the
        /// first message leaves 1 and the second refreshes all connections and sends
        /// AllNodesLoadedMessage.
        /// </summary>
        private void RefreshConnectionsWhenAllNodesLoaded()
        {
            if (_nodesToLoadCount == 0) return;
            _nodesToLoadCount--;
            if (_nodesToLoadCount != 0) return;

            RefreshConnections();
            
            MessengerInstance.Send(new AllNodesLoadedMessage(), MessagingToken);
        }

        /// <summary>
        /// The node arrives untyped. Anything that is not a NodeViewModel&lt;TU&gt;, or a node
        /// without RefreshConnectionsWhenLoaded set, is ignored. Input connectors wire each
        /// connection's destination handler, and output connectors wire its source handler.
        /// </summary>
        private void RefreshNodesConnections(object node)
        {
            NodeViewModel<TU> viewModel = node as NodeViewModel<TU>;

            if (viewModel != null && viewModel.RefreshConnectionsWhenLoaded)
            {

                foreach (ConnectorViewModel<TU> connector in viewModel.InputConnectors)
                {
                    foreach (ConnectionViewModel<TU> connection in connector.Connections)
                    {
                        connection.RefreshConnection();
                        // Removing before adding keeps the handler from being attached twice when
                        // a node loads more than once.
                        connector.HotspotUpdated -= connection.destConnector_HotspotUpdated;
                        connector.HotspotUpdated += connection.destConnector_HotspotUpdated;
                    }
                }

                foreach (ConnectorViewModel<TU> connector in viewModel.OutputConnectors)
                {
                    foreach (ConnectionViewModel<TU> connection in connector.Connections)
                    {
                        connection.RefreshConnection();
                        connector.HotspotUpdated -= connection.sourceConnector_HotspotUpdated;
                        connector.HotspotUpdated += connection.sourceConnector_HotspotUpdated;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same countdown as the load counter. With three dragged nodes, only the third
        /// relocation message sends AllNodesRelocatedAfterDrag, and messages that arrive with the
        /// counter at zero are ignored.
        /// </summary>
        private void NotifyWhenAllNodesRelocated()
        {
            if (_nodesDraggedCount == 0) return;
            _nodesDraggedCount--;
            if (_nodesDraggedCount != 0) return;

            MessengerInstance.Send(new AllNodesRelocatedAfterDrag(), MessagingToken);
        }

        #endregion
    }
}
