using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using Cydevik.IceGraph.Core.DataModel;

namespace Cydevik.IceGraph.Core.ViewModel
{
    /// <summary>
    /// View model of one connector on a node. It registers itself by its model, so connections
    /// find their ends through <see cref="Lookup"/>; the view sets the hotspot where lines attach.
    /// </summary>
    public abstract class ConnectorViewModel<T> : ViewModelBase where T : IGraphObject
    {
        private static readonly Dictionary<IConnector, ConnectorViewModel<T>> _lookup = new Dictionary<IConnector, ConnectorViewModel<T>>();
        private Point _hotspot;

        /// <summary>
        /// Returns the view model registered for the connector, or null when there is none.
        /// </summary>
        public static ConnectorViewModel<T> Lookup(IConnector connector)
        {
            ConnectorViewModel<T> connectorViewModel;
            return _lookup.TryGetValue(connector, out connectorViewModel) ? connectorViewModel : null;
        }

        /// <summary>
        /// Creates the view model and registers it for its connector.
        /// </summary>
        protected ConnectorViewModel(IConnector model)
        {
            Model = model;
            _lookup[model] = this;
        }

        /// <summary>
        /// Raised when the hotspot moved.
        /// </summary>
        public event EventHandler HotspotUpdated;

        /// <summary>
        /// The connector model.
        /// </summary>
        public IConnector Model { get; private set; }

        /// <summary>
        /// Canvas point where connection lines attach; set by the view.
        /// </summary>
        public Point Hotspot
        {
            get { return _hotspot; }
            set
            {
                _hotspot = value;
                RaisePropertyChanged(() => Hotspot);
                HotspotUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// View models of the connections attached to the connector.
        /// </summary>
        public IEnumerable<ConnectionViewModel<T>> Connections
        {
            get
            {
                return Model.InputConnections.Concat(Model.OutputConnections)
                    .Select(c => ConnectionViewModel<T>.Lookup(c, Guid.Empty, (m, t) => null))
                    .Where(c => c != null)
                    .ToList();
            }
        }

        /// <summary>
        /// Detaches the connection's model from the connector.
        /// </summary>
        public void DetachConnection(ConnectionViewModel<T> connection)
        {
            Model.DetachConnection(connection.Model);
        }
    }
}
