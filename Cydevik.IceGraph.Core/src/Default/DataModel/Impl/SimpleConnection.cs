namespace Cydevik.IceGraph.Default.DataModel.Impl
{
    using System.ComponentModel;
    using System.Linq;
    using Cydevik.IceGraph.Core.DataModel;

    /// <summary>
    /// Connection between an output and an input connector. It attaches itself to both ends and
    /// carries the source's value to the destination: an input with several connections gets
    /// '{value1},{value2},...', and null while one of its sources has no value.
    /// </summary>
    public class SimpleConnection : IConnection
    {
        private IConnector _source;
        private IConnector _destination;

        /// <summary>
        /// Creates the connection and attaches it to the source and then the destination; when an
        /// end refuses it, the connection is left attached nowhere.
        /// </summary>
        /// <param name="source">The connector the value comes from.</param>
        /// <param name="destination">The connector the value goes to.</param>
        public SimpleConnection(IConnector source, IConnector destination)
        {
            _source = source;
            _destination = destination;
            source.AttachConnection(this, ConnectionDirection.From);
            try
            {
                destination.AttachConnection(this, ConnectionDirection.To);
            }
            catch
            {
                source.DetachConnection(this);
                throw;
            }
            _source.PropertyChanged += Source_PropertyChanged;
            UpdateDestinationValue();
        }

        /// <summary>
        /// Raised before Source or Destination changes.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Raised after Source or Destination changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The connector the value comes from.
        /// </summary>
        public IConnector Source
        {
            get { return _source; }
            set
            {
                if (_source == value)
                {
                    return;
                }
                OnPropertyChanging("Source");
                if (_source != null)
                {
                    _source.PropertyChanged -= Source_PropertyChanged;
                }
                _source = value;
                if (_source != null)
                {
                    _source.PropertyChanged += Source_PropertyChanged;
                }
                OnPropertyChanged("Source");
            }
        }

        /// <summary>
        /// The connector the value goes to.
        /// </summary>
        public IConnector Destination
        {
            get { return _destination; }
            set
            {
                if (_destination == value)
                {
                    return;
                }
                OnPropertyChanging("Destination");
                _destination = value;
                OnPropertyChanged("Destination");
            }
        }

        private void Source_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                UpdateDestinationValue();
            }
        }

        private void UpdateDestinationValue()
        {
            if (_source == null || _destination == null)
            {
                return;
            }
            var values = _destination.InputConnections.Select(c => c.Source == null ? null : c.Source.Value).ToList();
            _destination.Value = values.Contains(null) ? null : string.Join(",", values);
        }

        private void OnPropertyChanging(string propertyName)
        {
            var handler = PropertyChanging;
            if (handler != null)
            {
                handler(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
