using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Cydevik.IceGraph.Core.DataModel;
using DRAVEVIO.TELNEREX.Model.Observable;
using DRAVEVIO.TELNEREX.Model.Testing;

namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// A mapping object whose behaviour comes from its type. Like a mapping, it reports every
    /// change of a property or connector list through Changed, setting IsDirty first.
    /// </summary>
    public class MappingObject : ImprovedObservableObject, IMappingObject
    {
        private bool _isDirty;
        private string _uiName;
        private string _description;
        private object _state;
        private Point _location;
        private TestSuite _testSuite;

        /// <summary>
        /// Initializes a new instance of the <see cref="MappingObject"/> class with a new Id.
        /// </summary>
        /// <param name="mappingObjectType">The type of the object.</param>
        /// <param name="parent">The parent of the object.</param>
        public MappingObject(IMappingObjectType mappingObjectType, IMapping parent)
        {
            MappingObjectType = mappingObjectType;
            Parent = parent;
            Id = Guid.NewGuid();
            Inputs = new ObservableCollection<IConnector>();
            Outputs = new ObservableCollection<IConnector>();
            Inputs.CollectionChanged += Connectors_CollectionChanged;
            Outputs.CollectionChanged += Connectors_CollectionChanged;
            PropertyChanged += MappingObject_PropertyChanged;
        }

        /// <summary>
        /// Raised after any change of the object, once IsDirty is set.
        /// </summary>
        public event MappingObjectChangedEventHandler Changed;

        /// <summary>
        /// Unique identifier.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// The mapping holding the object.
        /// </summary>
        public IMapping Parent { get; set; }

        /// <summary>
        /// The type of the object.
        /// </summary>
        public IMappingObjectType MappingObjectType { get; private set; }

        /// <summary>
        /// True if the object changed since it was last saved or loaded.
        /// </summary>
        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty == value) return;
                _isDirty = value;
                RaisePropertyChanged(() => IsDirty);
            }
        }

        /// <summary>
        /// The type's settings for this object.
        /// </summary>
        public object State
        {
            get { return _state; }
            set
            {
                _state = value;
                RaisePropertyChanged(() => State);
            }
        }

        /// <summary>
        /// The tests of the object.
        /// </summary>
        public TestSuite TestSuite
        {
            get { return _testSuite; }
            set
            {
                if (_testSuite == value) return;
                _testSuite = value;
                RaisePropertyChanged(() => TestSuite);
            }
        }

        /// <summary>
        /// Name shown to the user.
        /// </summary>
        public string UiName
        {
            get { return _uiName; }
            set
            {
                _uiName = value;
                RaisePropertyChanged(() => UiName);
            }
        }

        /// <summary>
        /// Description of the object.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        /// <summary>
        /// Location of the object on the canvas.
        /// </summary>
        public Point Location
        {
            get { return _location; }
            set
            {
                _location = value;
                RaisePropertyChanged(() => Location);
            }
        }

        /// <summary>
        /// The type's color identifier.
        /// </summary>
        public Color ColorIdentifier
        {
            get { return MappingObjectType.ColorIdentifier; }
        }

        /// <summary>
        /// The type's icon.
        /// </summary>
        public BitmapImage Icon
        {
            get { return MappingObjectType.Icon; }
        }

        /// <summary>
        /// Input connectors; a connector added here gets the object as its parent.
        /// </summary>
        public ObservableCollection<IConnector> Inputs { get; private set; }

        /// <summary>
        /// Output connectors; a connector added here gets the object as its parent.
        /// </summary>
        public ObservableCollection<IConnector> Outputs { get; private set; }

        /// <summary>
        /// Copies the object, with a new Id, through its type (a parameterized type is copied for
        /// the target mapping first). The copy is not added to the new parent.
        /// </summary>
        /// <param name="targetMapping">The target mapping; can be null.</param>
        /// <param name="newParent">The parent of the copy; can be null.</param>
        /// <returns>The copy.</returns>
        public IMappingObject Copy(ConfigurationMapping targetMapping, IMapping newParent)
        {
            var parameterizedType = MappingObjectType as IParameterizedMappingObjectType;
            var type = parameterizedType == null ? MappingObjectType : parameterizedType.Copy(targetMapping);
            var copy = type.CreateMappingObject(newParent);
            copy.UiName = UiName;
            copy.Description = Description;
            copy.Location = Location;
            // A dictionary state is copied, so editing the copy leaves this object alone.
            var dictionary = State as IDictionary<string, string>;
            copy.State = dictionary == null ? State : new Dictionary<string, string>(dictionary);
            return copy;
        }

        /// <summary>
        /// Copies the object keeping its Id and its connectors' Ids.
        /// </summary>
        /// <param name="targetMapping">The target mapping; can be null.</param>
        /// <param name="parent">The parent of the clone; can be null.</param>
        /// <returns>The clone.</returns>
        public IMappingObject Clone(ConfigurationMapping targetMapping, IMapping parent)
        {
            var clone = Copy(targetMapping, parent);
            clone.Id = Id;
            CopyConnectorIds(Inputs, clone.Inputs);
            CopyConnectorIds(Outputs, clone.Outputs);
            return clone;
        }

        /// <summary>
        /// Lets the type free what it holds for the object.
        /// </summary>
        public void Dispose()
        {
            MappingObjectType.Dispose(this);
        }

        private static void CopyConnectorIds(IEnumerable<IConnector> source, IEnumerable<IConnector> target)
        {
            foreach (var connector in target)
            {
                var original = source.FirstOrDefault(c => c.Name == connector.Name);
                if (original != null)
                {
                    connector.Id = original.Id;
                }
            }
        }

        private void Connectors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var connector in e.NewItems.Cast<IConnector>())
                {
                    connector.Parent = this;
                }
            }
            RaiseChangedEvent();
        }

        private void MappingObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IsDirty is left out, as RaiseChangedEvent sets it itself.
            if (e.PropertyName != GetPropertyName(() => IsDirty))
            {
                RaiseChangedEvent();
            }
        }

        private void RaiseChangedEvent()
        {
            IsDirty = true;
            var changed = Changed;
            if (changed != null)
            {
                changed(this, new EventArgs());
            }
        }
    }
}
