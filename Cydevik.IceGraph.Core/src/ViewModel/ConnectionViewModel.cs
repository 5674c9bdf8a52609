/*
 * Wraps an IConnection model as a bindable view model that keeps its drawn polyline in step with
 * the hotspots of the connectors at either end. A static table maps each model to its single live
 * view model, and construction adds the new instance to it. Model property events move hotspot
 * subscriptions between connectors. Each hotspot change recomputes Points through the injected
 * calculation strategy and broadcasts a change message on the messaging token. Created, completed,
 * changed, deleted and disposed events go out on the same token, and Delete detaches both ends
 * before Dispose unhooks everything and drops the table entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using Cydevik.IceGraph.Core.DataModel;
using Cydevik.IceGraph.Core.Messages;

namespace Cydevik.IceGraph.Core.ViewModel
{
    public abstract class ConnectionViewModel<T> : ViewModelBase, IIceGraphViewModel, IDisposable where T : IGraphObject
    {
        private readonly Guid _messagingToken;
        private readonly ICalculationStrategy<T> _calculationStrategy;

        /// <summary>
        /// Returns the view model already registered for this connection, or builds one with the
        /// factory. The factory result is not stored here; a ConnectionViewModel adds itself to the
        /// table from its constructor through Initialize.
        /// </summary>
        internal static ConnectionViewModel<T> Lookup(IConnection connection, Guid messagingToken,
            Func<IConnection, Guid, ConnectionViewModel<T>> connectionViewModelFactory)
        {
            ConnectionViewModel<T> connectionViewModel = null;
            return _lookup.TryGetValue(connection, out connectionViewModel)
                ? connectionViewModel
                : connectionViewModelFactory(connection, messagingToken);
        }

        protected ConnectionViewModel(IConnection model, Guid messagingToken, ICalculationStrategy<T> calculationStrategy)
        {
            // Set model
            Model = model;

            // Set ViewModel's specific details
            _messagingToken = messagingToken;
            _calculationStrategy = calculationStrategy;
            
            // Runs last because Initialize reads Model and _messagingToken and sends messages that
            // carry this instance.
            Initialize();
        }

        internal Guid debugId = Guid.NewGuid();
        private bool _isSelected;
        /// <summary>
        /// Free end position, read only while no destination connector is set; see the
        /// ConnectionEndHotspot getter.
        /// </summary>
        private Point _connectionEndHotspot;

        /// <summary>
        /// Dictionary.Add throws if the model already has a registered view model, so a second
        /// instance for the same connection cannot be built until the first is disposed. Hotspot
        /// subscriptions wait for AllNodesLoadedMessage on this token instead of being made here.
        /// </summary>
        private void Initialize()
        {
            // Connect to model
            _lookup.Add(Model, this);
            MessengerInstance.Register<AllNodesLoadedMessage>(this, _messagingToken, m => RegisterConnectorHotspotHandlers());
            Model.PropertyChanged += Model_PropertyChanged;
            Model.PropertyChanging += Model_PropertyChanging;
            
            // Send event that the connection creation has started, when we create ViewModel for already completed Model, this is not used
            var connectionCreatedEvent = new ConnectionCreatedEvent<T>(this);
            // Sent for every new instance, including ones that wrap an already complete model.
            MessengerInstance.Send(connectionCreatedEvent, _messagingToken);

            // If the Model initially has the values for model, this is used when creating new viewmodel from existing model
            if(SourceConnector != null && DestConnector != null)
            {
                // Sent only when both ends are already set, so a model loaded with both connectors
                // reports completion at once; one built step by step reports it later from the
                // DestConnector setter.
                var connectionCompletedEvent = new ConnectionCompletedEvent<T>(this) { Source = SourceConnector, Destination = DestConnector };
                MessengerInstance.Send(connectionCompletedEvent, _messagingToken);
            }
        }

        #region SOFTWARE OVERRIDEABLE METHODS
        /// <summary>
        /// Ends are captured first so the deleted event can still name them after DetachConnection
        /// has run. The destination is detached before the source.
        /// </summary>
        public void Delete()
        {
            ConnectorViewModel<T> source = SourceConnector;
            ConnectorViewModel<T> dest = DestConnector;

            if(DestConnector != null)
                DestConnector.DetachConnection(this);
            
            if(SourceConnector != null)
                SourceConnector.DetachConnection(this);

            var conn = new ConnectionDeletedEvent<T>(this) { Destination = dest, Source = source};
            MessengerInstance.Send(conn, _messagingToken);
            
            // Dispose sends ConnectionDisposedEvent, so receivers see the deleted event followed
            // by the disposed one.
            Dispose();
        }

        /// <summary>
        /// Undoes Initialize and any hotspot subscriptions made since. Afterwards the model is no
        /// longer in the lookup table, so Lookup would build a fresh view model for it.
        /// </summary>
        public void Dispose()
        {
            // Disconnect from model
            Model.PropertyChanged -= Model_PropertyChanged;
            Model.PropertyChanging -= Model_PropertyChanging;
            
            if(SourceConnector != null)
                SourceConnector.HotspotUpdated -= sourceConnector_HotspotUpdated;
            
            if(DestConnector != null)
                DestConnector.HotspotUpdated -= destConnector_HotspotUpdated;

            var conn = new ConnectionDisposedEvent<T>(this);
            MessengerInstance.Send(conn, _messagingToken);
            // Covers the case where AllNodesLoadedMessage never arrived, so
            // RegisterConnectorHotspotHandlers never unregistered itself.
            MessengerInstance.Unregister<AllNodesLoadedMessage>(this, _messagingToken);
            _lookup.Remove(Model);
        }
        
        /// <summary>
        /// Needs a source connector, because ConnectionStartHotspot dereferences SourceConnector
        /// without a null check.
        /// </summary>
        public void RefreshConnection()
        {
            Points = _calculationStrategy.CalculatePoints(this, ConnectionStartHotspot, ConnectionEndHotspot);
            var conn = new ConnectionChangedMessage<T>(this) { Source = SourceConnector, Destination = DestConnector };
            MessengerInstance.Send(conn, _messagingToken);
        }

        #endregion

        #region PROPERTIES

        public IConnection Model
        {
            get { return _model; }
            set { _model = value; }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Skips equal values so bindings are not notified when nothing changed.
                if (_isSelected == value) return;

                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// Resolved from Model.Source through the connector lookup on every read, so it always
        /// follows the model. The setter writes only the model; the model's change events then move
        /// the hotspot subscription.
        /// </summary>
        public ConnectorViewModel<T> SourceConnector
        {
            get
            {
                return Model.Source == null
                    ? null
                    : ConnectorViewModel<T>.Lookup(Model.Source);
            }
            set
            {
                if (value == null)
                {
                    Model.Source = null;
                }
                else
                    Model.Source = value.Model;
            }
        }

        public ConnectorViewModel<T> DestConnector
        {
            get
            {
                return Model.Destination == null
                    ? null
                    : ConnectorViewModel<T>.Lookup(Model.Destination);
            }
            // A null value just clears the model end and sends nothing. A non-null value writes
            // the model first, which fires the handlers that move the hotspot subscription, then
            // recomputes the route and announces completion with both ends.
            set
            {
                if (value == null)
                {
                    Model.Destination = null;
                }
                else
                {
                    Model.Destination = value.Model;
                    // The setter stores the point, raises ConnectionEndHotspot and recomputes
                    // Points. Once DestConnector is set, the getter reads value.Hotspot directly.
                    ConnectionEndHotspot = value.Hotspot;
                    Points = _calculationStrategy.CalculatePoints(this, ConnectionStartHotspot, ConnectionEndHotspot);
                    var conn = new ConnectionCompletedEvent<T>(this) { Source = SourceConnector, Destination = DestConnector };
                    MessengerInstance.Send(conn, _messagingToken);
                }
            }
        }

        /// <summary>
        /// Returns the destination connector's hotspot when one is attached, otherwise the stored
        /// free point.
        /// </summary>
        public Point ConnectionEndHotspot
        {
            get
            {
                return DestConnector != null ? DestConnector.Hotspot : _connectionEndHotspot;
            }

            set
            {
                _connectionEndHotspot = value;
                RaisePropertyChanged(() => ConnectionEndHotspot);
                // Recomputes on every assignment, so each move of a free end redraws the line.
                Points = _calculationStrategy.CalculatePoints(this, ConnectionStartHotspot, ConnectionEndHotspot);
            }
        }

        private Point ConnectionStartHotspot
        {
            get
            {
                return SourceConnector.Hotspot;
            }
        }

        private PointCollection _points = new PointCollection();
        /// <summary>
        /// The strategy supplies a whole new collection each time. There is no equality check, so
        /// every assignment notifies bindings.
        /// </summary>
        public PointCollection Points
        {
            get => _points;
            set
            {
                _points = value;
                RaisePropertyChanged(() => Points);
            }
        }

        /// <summary>
        /// Defaults to black; the public setter notifies bindings on each change.
        /// </summary>
        private Brush _connectionBrush = Brushes.Black;
        public Brush ConnectionBrush
        {
            get => _connectionBrush;
            set {
                _connectionBrush = value;
                RaisePropertyChanged(() => ConnectionBrush);
            }
        }

        #endregion

        #region EVENTS

        /// <summary>
        /// Subscribes to both ends' hotspot updates once all nodes are loaded, then unregisters so
        /// a later AllNodesLoadedMessage cannot add a second handler for the same end.
        /// </summary>
        private void RegisterConnectorHotspotHandlers()
        {
            if (SourceConnector != null)
                SourceConnector.HotspotUpdated += sourceConnector_HotspotUpdated;
            if (DestConnector != null)
                DestConnector.HotspotUpdated += destConnector_HotspotUpdated;

            MessengerInstance.Unregister<AllNodesLoadedMessage>(this, _messagingToken);
        }

        /// <summary>
        /// Runs before a model end changes and unsubscribes from the connector about to be
        /// replaced. Model_PropertyChanged then subscribes to the new one, which keeps one handler
        /// per end across reassignments.
        /// </summary>
        private void Model_PropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            if (e.PropertyName == GetPropertyName(() => Model.Source))
            {
                if (Model.Source != null)
                {
                    var sourceConnector = ConnectorViewModel<T>.Lookup(Model.Source);
                    sourceConnector.HotspotUpdated -= sourceConnector_HotspotUpdated;
                }
            }

            if (e.PropertyName == GetPropertyName(() => Model.Destination))
            {
                if (Model.Destination != null)
                {
                    var destConnector = ConnectorViewModel<T>.Lookup(Model.Destination);
                    destConnector.HotspotUpdated -= destConnector_HotspotUpdated;
                }
            }
        }

        /// <summary>
        /// Subscribes to the newly set connector and tells bindings that SourceConnector or
        /// DestConnector changed. Nothing is raised when an end is set to null.
        /// </summary>
        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == GetPropertyName(() => Model.Source))
            {
                if (Model.Source != null)
                {
                    var sourceConnector = ConnectorViewModel<T>.Lookup(Model.Source);
                    sourceConnector.HotspotUpdated += sourceConnector_HotspotUpdated;
                    RaisePropertyChanged(() => SourceConnector);
                }
            }

            if (e.PropertyName == GetPropertyName(() => Model.Destination))
            {
                if (Model.Destination != null)
                {
                    var destConnector = ConnectorViewModel<T>.Lookup(Model.Destination);
                    destConnector.HotspotUpdated += destConnector_HotspotUpdated;
                    RaisePropertyChanged(() => DestConnector);
                }
            }
        }
		#endregion

        #region CONNECTOR EVENTS
        /// <summary>
        /// Runs when the destination connector's hotspot moves: it notifies the end point, redraws,
        /// and broadcasts ConnectionChangedMessage with both ends.
        /// </summary>
        public void destConnector_HotspotUpdated(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => ConnectionEndHotspot);
            Points = _calculationStrategy.CalculatePoints(this, ConnectionStartHotspot, ConnectionEndHotspot);
            var conn = new ConnectionChangedMessage<T>(this) { Source = SourceConnector, Destination = DestConnector };
            MessengerInstance.Send(conn, _messagingToken);
        }

        /// <summary>
        /// Mirror of the destination handler for the source end.
        /// </summary>
        public void sourceConnector_HotspotUpdated(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => ConnectionStartHotspot);
            Points = _calculationStrategy.CalculatePoints(this, ConnectionStartHotspot, ConnectionEndHotspot);
            var conn = new ConnectionChangedMessage<T>(this) { Source = SourceConnector, Destination = DestConnector };
            MessengerInstance.Send(conn, _messagingToken);
        }
        #endregion

        /// <summary>
        /// A static field in a generic class, so there is one table per T, shared by every
        /// messaging token.
        /// </summary>
        private static Dictionary<IConnection, ConnectionViewModel<T>> _lookup = new Dictionary<IConnection, ConnectionViewModel<T>>();

        private IConnection _model;
    }
}
