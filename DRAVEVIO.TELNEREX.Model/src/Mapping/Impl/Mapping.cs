/*
 * Mapping is a container mapping object that holds child mapping objects in an observable
 * collection and tracks edits. It sets IsDirty and raises Changed when any of its own properties
 * other than IsDirty is notified, when its child collection changes, or when a child raises
 * Changed. GraphObjects and MappingObjects expose the same collection, and replacing it moves
 * every listener to the new collection. Copy and Clone build a new Mapping, copy each child with a
 * per-child operation, and then rebuild the connections between the copies by matching connector
 * names. The find and for-each helpers walk nested IComplexMappingObject children recursively.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DRAVEVIO.TELNEREX.Model.Testing;
using DRAVEVIO.TELNEREX.Model.Observable;
using Cydevik.IceGraph.Core.DataModel;
using Cydevik.IceGraph.Default.DataModel.Impl;
using Color = System.Windows.Media.Color;
using System.Windows.Media.Imaging;

namespace DRAVEVIO.TELNEREX.Model.Mapping.Impl
{
    public class Mapping : ImprovedObservableObject, IMapping
    {
        /// <summary>
        /// Backing delegate for Changed; the add and remove accessors update it without a lock.
        /// </summary>
        private MappingObjectChangedEventHandler _changed;

        private bool _isDirty;
        private String _uiName;
        private TestSuite _testSuite;
        private ObservableCollection<IMappingObject> _graphObjects;

        public event MappingObjectChangedEventHandler Changed
        {
            add
            {
                // If another thread replaces _changed between this read and the swap,
                // CompareExchange returns that newer delegate and the loop retries with it, so
                // concurrent subscriptions are not lost.
                var initialDelegate = _changed;
                MappingObjectChangedEventHandler assumedDelegate;
                do
                {
                    assumedDelegate = initialDelegate;
                    var newDelegate = (MappingObjectChangedEventHandler)Delegate.Combine(assumedDelegate, value);
                    initialDelegate = System.Threading.Interlocked.CompareExchange(ref _changed, newDelegate, assumedDelegate);
                }
                while (initialDelegate != assumedDelegate);
            }
            remove
            {
                // This is the same compare-exchange retry as in add, using Delegate.Remove.
                var initialDelegate = _changed;
                MappingObjectChangedEventHandler assumedDelegate;
                do
                {
                    assumedDelegate = initialDelegate;
                    var newDelegate = (MappingObjectChangedEventHandler)Delegate.Remove(assumedDelegate, value);
                    initialDelegate = System.Threading.Interlocked.CompareExchange(ref _changed, newDelegate, assumedDelegate);
                }
                while (initialDelegate != assumedDelegate);
            }
        }

        /// <summary>
        /// The own-PropertyChanged subscription comes last, so assigning MappingObjects here raises
        /// no Changed event. Any property set afterwards, such as UiName in a DoCopy object
        /// initializer, leaves the new mapping dirty.
        /// </summary>
        public Mapping(IMapping parent)
        {
            Id = Guid.NewGuid();
            // This goes through the GraphObjects setter, which attaches the collection and child
            // listeners.
            MappingObjects = new ObservableCollection<IMappingObject>();
            Inputs = new ObservableCollection<IConnector>();
            Outputs = new ObservableCollection<IConnector>();
            Parent = parent;
            PropertyChanged += Mapping_PropertyChanged;
        }

        public Guid Id { get; set; }

        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                // A notification is raised only on a real change. Mapping_PropertyChanged ignores
                // this property, so RaiseChangedEvent setting it does not loop.
                if (_isDirty == value) return;
                _isDirty = value;
                RaisePropertyChanged(() => IsDirty);
            }
        }

        public Version CreatedByVersion { get; set; }

        private IMappingObjectType _mappingObjectType = new MappingMappingObjectType();
        public IMappingObjectType MappingObjectType
        {
            get { return _mappingObjectType; }
        }

        public Color ColorIdentifier
        {
            get { return MappingObjectType.ColorIdentifier; }
        }

        public BitmapImage Icon
        {
            get { return MappingObjectType.Icon; }
        }

        public IMapping Parent { get; set; }

        public string UiName
        {
            get { return _uiName; }
            set
            {
                // There is no equality check, so reassigning the same name still notifies and
                // marks the mapping dirty.
                _uiName = value;
                RaisePropertyChanged(() => UiName);
            }
        }

        public string Description { get; set; }

        public object State { get; set; }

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

        public ObservableCollection<IMappingObject> GraphObjects
        {
            get { return _graphObjects; }
            set
            {
                // Listeners are detached from the old collection before the swap; otherwise the
                // old collection and its children would keep raising Changed on this mapping.
                UnregisterGraphObjectEventListeners();
                _graphObjects = value;
                RegisterGraphObjectEventListeners();
                // Both names are raised because they expose the same collection.
                RaisePropertyChanged(() => MappingObjects);
                RaisePropertyChanged(() => GraphObjects);
            }
        }

        public ObservableCollection<IMappingObject> MappingObjects
        {
            // This is an alias for GraphObjects, and its setter delegates to that setter.
            get { return GraphObjects; }
            set
            {
                GraphObjects = value;
                RaisePropertyChanged(() => MappingObjects);
                RaisePropertyChanged(() => GraphObjects);
            }
        }

        /// <summary>
        /// These auto-properties raise no notifications, so changing them does not mark the mapping
        /// dirty.
        /// </summary>
        public Point Location { get; set; }
        public ObservableCollection<IConnector> Inputs { get; set; }
        public ObservableCollection<IConnector> Outputs { get; set; }

        #region Copy methods

        /// <summary>
        /// Only connections whose two ends both lie inside the given set are recreated between the
        /// copies.
        /// </summary>
        public IEnumerable<IMappingObject> Copy(IEnumerable<IMappingObject> mappingObjects,
            ConfigurationMapping targetMapping, IMapping newParent)
        {
            Func<ConfigurationMapping, IMapping, IMappingObject, IMappingObject> copyOperation =
                (configurationMapping, parent, copiedMappingObject) =>
                    copiedMappingObject.Copy(configurationMapping, parent);
            return DoCopy(mappingObjects, targetMapping, newParent, copyOperation);
        }

        public IMappingObject Copy(ConfigurationMapping targetMapping, IMapping newParent)
        {
            Func<ConfigurationMapping, IMapping, IMappingObject, IMappingObject> copyOperation =
                (configurationMapping, parent, copiedMappingObject) =>
                    copiedMappingObject.Copy(configurationMapping, parent);
            return DoCopy(targetMapping, newParent, copyOperation);
        }

        /// <summary>
        /// This differs from Copy in two ways: children go through their own Clone, and the result
        /// keeps this mapping's Id. Copy gets a new Guid from the constructor instead.
        /// </summary>
        public IMappingObject Clone(ConfigurationMapping targetMapping, IMapping parent)
        {
            Func<ConfigurationMapping, IMapping, IMappingObject, IMappingObject> copyOperation =
                (configurationMapping, newParent, copiedMappingObject) =>
                    copiedMappingObject.Clone(configurationMapping, newParent);
            var result = DoCopy(targetMapping, parent, copyOperation);
            result.Id = Id;
            return result;
        }

        private IMappingObject DoCopy(ConfigurationMapping targetMapping, IMapping newParent,
            Func<ConfigurationMapping, IMapping, IMappingObject, IMappingObject> copyOperation)
        {
            // Only name, version and description are carried over; Location, Inputs, Outputs,
            // TestSuite and State start fresh.
            var copiedMapping = new Mapping(newParent)
            {
                UiName = UiName,
                CreatedByVersion = CreatedByVersion,
                Description = Description
            };
            // The child copies receive copiedMapping as their parent. The new collection is built
            // pre-filled, so no Add events reach the copy's collection handler.
            copiedMapping.MappingObjects =
                new ObservableCollection<IMappingObject>(DoCopy(MappingObjects, targetMapping, copiedMapping, copyOperation));

            return copiedMapping;
        }

        private IEnumerable<IMappingObject> DoCopy(IEnumerable<IMappingObject> mappingObjects,
            ConfigurationMapping targetMapping, IMapping newParent,
            Func<ConfigurationMapping, IMapping, IMappingObject, IMappingObject> copyOperation)
        {
            // The map is keyed by original objects so that connections can be translated to
            // copies. Add throws ArgumentException if the same object appears twice in the input.
            var copyOfMap = new Dictionary<IMappingObject, IMappingObject>();
            foreach (var mappingObject in mappingObjects)
            {
                var copiedMappingObject = copyOperation(targetMapping, newParent, mappingObject);
                copyOfMap.Add(mappingObject, copiedMappingObject);
            }

            // Connections are rebuilt only after every object has a copy, because a connection may
            // point to an object that comes later in the sequence.
            CopyConnections(mappingObjects, copyOfMap);

            return copyOfMap.Values;
        }

        /// <summary>
        /// For each output connection of each original, this finds which object in the set owns the
        /// destination input. For example, A.out→B.in yields a connection from A's copy output
        /// named "out" to B's copy input named "in". If B is not in the set, the connection is
        /// skipped.
        /// </summary>
        private void CopyConnections(IEnumerable<IMappingObject> mappingObjects, Dictionary<IMappingObject, IMappingObject> copyOfMap)
        {
            foreach (var source in mappingObjects)
            {
                foreach (var output in source.Outputs)
                {
                    foreach (var conn in output.OutputConnections)
                    {
                        // This throws if more than one object in the set holds the same
                        // destination connector.
                        var destination = mappingObjects.SingleOrDefault(m => m.Inputs.Contains(conn.Destination));
                        if (destination != null)
                        {
                            var sourceCopy = copyOfMap[source];
                            var destinationCopy = copyOfMap[destination];

                            // This throws unless the copy has exactly one connector with the
                            // original's name.
                            var sourceOutput = sourceCopy.Outputs.Single(o => o.Name == output.Name);
                            var destinationInput = destinationCopy.Inputs.Single(i => i.Name == conn.Destination.Name);

                            new SimpleConnection(sourceOutput, destinationInput);
                        }
                    }
                }
            }
        }


        #endregion

        #region IComplexMappingObject Members

        public IMappingObject FindMappingObject(Func<IMappingObject, bool> filter)
        {
            // Returns the first match in search order, or null if none match.
            return FindMappingObjects(filter, this).FirstOrDefault();
        }

        public IEnumerable<IMappingObject> FindMappingObjects(Func<IMappingObject, bool> filter)
        {
            return FindMappingObjects(filter, this);
        }

        /// <summary>
        /// The search is depth-first, and a complex child's matches are added before the child
        /// itself. If nested mapping M holds X and both match, the result is X, then M. The
        /// starting object is never tested.
        /// </summary>
        private IEnumerable<IMappingObject> FindMappingObjects(Func<IMappingObject, bool> filter, IComplexMappingObject complexMappingObject)
        {
            var returnValue = new List<IMappingObject>();
            foreach (var mappingObject in complexMappingObject.MappingObjects)
            {
                if (mappingObject is IComplexMappingObject)
                {
                    returnValue.AddRange(FindMappingObjects(filter, mappingObject as IComplexMappingObject));
                }

                if (filter(mappingObject))
                {
                    returnValue.Add(mappingObject);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Unlike ForEachMappingObject, this skips the mapping itself and visits only its contents.
        /// </summary>
        public void ForEachDescendant(Action<IMappingObject> operation)
        {
            foreach (var mappingObject in MappingObjects)
            {
                ForEachMappingObject(operation, mappingObject);
            }
        }

        public void ForEachMappingObject(Action<IMappingObject> operation)
        {
            ForEachMappingObject(operation, this);
        }
        /// <summary>
        /// This visits in pre-order, parent before children, which is the reverse of the order used
        /// by FindMappingObjects.
        /// </summary>
        private void ForEachMappingObject(Action<IMappingObject> operation, IMappingObject mappingObject)
        {
            operation(mappingObject);
            if (mappingObject is IComplexMappingObject)
            {
                var mappingObjectAsComplexMappingObject = mappingObject as IComplexMappingObject;
                foreach (var childMappingObject in mappingObjectAsComplexMappingObject.MappingObjects)
                {
                    ForEachMappingObject(operation, childMappingObject);
                }
            }
        }
        #endregion

        #region Event handling

        private void RaiseChangedEvent()
        {
            // IsDirty is set first, so handlers see the mapping as dirty.
            IsDirty = true;
            if (_changed != null)
            {
                _changed(this, new EventArgs());
            }
        }

        private void Mapping_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != GetPropertyName(() => IsDirty))
            {
                RaiseChangedEvent();
            }
        }
        /// <summary>
        /// Changed is raised before any item bookkeeping, and it is raised for every action,
        /// including Move.
        /// </summary>
        private void MappingObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaiseChangedEvent();
            if (e.Action == NotifyCollectionChangedAction.Add|| e.Action==NotifyCollectionChangedAction.Replace)
            {
                foreach (var newMappingObject in e.NewItems.Cast<IMappingObject>())
                {
                    RegisterChildEventListeners(newMappingObject);
                    // The container assigns Parent to itself on every child that is added or
                    // replaced.
                    newMappingObject.Parent = this;
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove||e.Action==NotifyCollectionChangedAction.Replace)
            {
                foreach (var oldMappingObject in e.OldItems.Cast<IMappingObject>())
                {
                    UnregisterChildEventListeners(oldMappingObject);
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // This is reached after RaiseChangedEvent has already run, so calling Clear on the
                // collection marks the mapping dirty and then throws.
                throw new NotSupportedException("Reset is not supported for observable collections");
            }
        }

        private void ChildObject_Changed(object sender, EventArgs e)
        {
            // Child changes bubble up, so an edit at any depth reaches the root through the chain
            // of Changed events.
            RaiseChangedEvent();
        }

        private void UnregisterGraphObjectEventListeners()
        {
            if (_graphObjects != null)
            {
                _graphObjects.CollectionChanged -= MappingObjects_CollectionChanged;
                foreach (var mappingObject in _graphObjects)
                {
                    UnregisterChildEventListeners(mappingObject);
                }
            }
        }

        private void RegisterGraphObjectEventListeners()
        {
            // A null collection is allowed; nothing is attached, and later enumeration of
            // MappingObjects would throw.
            if (_graphObjects != null)
            {
                _graphObjects.CollectionChanged += MappingObjects_CollectionChanged;
                foreach (var mappingObject in _graphObjects)
                {
                    RegisterChildEventListeners(mappingObject);
                }
            }
        }

        private void RegisterChildEventListeners(IMappingObject mappingObject)
        {
            mappingObject.Changed += ChildObject_Changed;
        }

        private void UnregisterChildEventListeners(IMappingObject mappingObject)
        {
            mappingObject.Changed -= ChildObject_Changed;
        }

        #endregion

        /// <summary>
        /// Listeners are removed before the children are disposed, so dispose-time events from
        /// children do not reach this mapping.
        /// </summary>
        public void Dispose()
        {
            UnregisterGraphObjectEventListeners();
            foreach (var mappingObject in MappingObjects)
            {
                mappingObject.Dispose();
            }
            // Assigning the field directly bypasses the setter, so the empty collection has no
            // listeners and no notification is raised.
            _graphObjects = new ObservableCollection<IMappingObject>();
        }
    }
}
