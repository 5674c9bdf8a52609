using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using Cydevik.IceGraph.Core.DataModel;
using Cydevik.IceGraph.Core.Messages;

namespace Cydevik.IceGraph.Core.ViewModel
{
    /// <summary>
    /// View model of one node on the canvas. It registers itself by its model, the way
    /// <see cref="ConnectionViewModel{T}"/> does, and keeps its position in the model's Location.
    /// </summary>
    public abstract class NodeViewModel<T> : ViewModelBase, IIceGraphViewModel where T : IGraphObject
    {
        private static readonly Dictionary<T, NodeViewModel<T>> _lookup = new Dictionary<T, NodeViewModel<T>>();
        private readonly Guid _messagingToken;
        private readonly Func<IConnection, Guid, ConnectionViewModel<T>> _connectionViewModelFactory;
        private bool _isSelected;
        private Size _size;

        /// <summary>
        /// Returns the view model registered for the model; the factory runs only when none is
        /// found, and a new view model registers itself in its constructor.
        /// </summary>
        internal static NodeViewModel<T> Lookup(T model, Guid messagingToken, Func<T, Guid, NodeViewModel<T>> nodeViewModelFactory)
        {
            NodeViewModel<T> nodeViewModel;
            return _lookup.TryGetValue(model, out nodeViewModel) ? nodeViewModel : nodeViewModelFactory(model, messagingToken);
        }

        /// <summary>
        /// Creates the view model and registers it for its model.
        /// </summary>
        /// <param name="model">The graph object shown by the node.</param>
        /// <param name="messagingToken">Token of the canvas the node belongs to.</param>
        /// <param name="connectionViewModelFactory">Creates the view model of an existing connection.</param>
        protected NodeViewModel(T model, Guid messagingToken, Func<IConnection, Guid, ConnectionViewModel<T>> connectionViewModelFactory)
        {
            Model = model;
            _messagingToken = messagingToken;
            _connectionViewModelFactory = connectionViewModelFactory;
            _lookup[model] = this;
        }

        /// <summary>
        /// Raised when the view has set a new size.
        /// </summary>
        public event EventHandler<EventArgs> SizeChanged;

        /// <summary>
        /// The graph object shown by the node.
        /// </summary>
        public T Model { get; private set; }

        /// <summary>
        /// Whether the node is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value) return;
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// Left edge, kept in the model's location.
        /// </summary>
        public double X
        {
            get { return Model.Location.X; }
            set
            {
                Model.Location = new Point(value, Model.Location.Y);
                RaisePropertyChanged(() => X);
            }
        }

        /// <summary>
        /// Top edge, kept in the model's location.
        /// </summary>
        public double Y
        {
            get { return Model.Location.Y; }
            set
            {
                Model.Location = new Point(Model.Location.X, value);
                RaisePropertyChanged(() => Y);
            }
        }

        /// <summary>
        /// Rendered size, set by the view.
        /// </summary>
        public Size Size
        {
            get { return _size; }
            set
            {
                _size = value;
                RaisePropertyChanged(() => Size);
                SizeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// True when any connector of the model has a connection.
        /// </summary>
        public bool HasConnections
        {
            get { return Model.Inputs.Concat(Model.Outputs).Any(c => c.InputConnections.Count > 0 || c.OutputConnections.Count > 0); }
        }

        /// <summary>
        /// Set when the node's connections must be redrawn once the view has loaded it.
        /// </summary>
        public bool RefreshConnectionsWhenLoaded { get; set; }

        /// <summary>
        /// View models of the model's input connectors.
        /// </summary>
        public IEnumerable<ConnectorViewModel<T>> InputConnectors
        {
            get { return Model.Inputs.Select(ConnectorViewModel<T>.Lookup).Where(c => c != null).ToList(); }
        }

        /// <summary>
        /// View models of the model's output connectors.
        /// </summary>
        public IEnumerable<ConnectorViewModel<T>> OutputConnectors
        {
            get { return Model.Outputs.Select(ConnectorViewModel<T>.Lookup).Where(c => c != null).ToList(); }
        }

        /// <summary>
        /// Creates the view models of the connections the model already has.
        /// </summary>
        public void InitializeConnections()
        {
            foreach (IConnector connector in Model.Inputs.Concat(Model.Outputs).ToList())
            {
                foreach (IConnection connection in connector.InputConnections.Concat(connector.OutputConnections).ToList())
                {
                    ConnectionViewModel<T>.Lookup(connection, _messagingToken, _connectionViewModelFactory);
                }
            }
        }

        /// <summary>
        /// Deletes the node's connections and asks the canvas to remove the node from itself and
        /// from the graph.
        /// </summary>
        public void Delete()
        {
            foreach (ConnectionViewModel<T> connection in InputConnectors.Concat(OutputConnectors).SelectMany(c => c.Connections).ToList())
            {
                connection.Delete();
            }
            MessengerInstance.Send(new NodeDeletedEvent<T>(this), _messagingToken);
        }

        /// <summary>
        /// Removes the node from the canvas and from the lookup.
        /// </summary>
        public void Dispose()
        {
            MessengerInstance.Send(new NodeDisposedEvent<T>(this), _messagingToken);
            _lookup.Remove(Model);
        }
    }
}
