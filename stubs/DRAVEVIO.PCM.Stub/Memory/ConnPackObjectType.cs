// Stand-in for the host tool (not in this repository): the IED object type of a connectivity
// package that offers pre-configuration.
using System;
using System.Collections.Generic;
using DRAVEVIO.PCM.ConnPackInterfaces.Services;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.PCM.Stub
{
    /// <summary>
    /// IED object type of a connectivity package, with the IED versions it supports, the order
    /// codes it accepts and the ids its new IEDs give to replaced objects.
    /// </summary>
    public class ConnPackObjectType : PCMObjectType, IPreconfigurationDispatcherBroker
    {
        /// <summary>
        /// Initializes a new IED object type.
        /// </summary>
        /// <param name="name">IED type name, e.g. REF615.</param>
        /// <param name="supportedIedVersions">IED versions the package supports.</param>
        /// <param name="orderCodePattern">Regular expression an order code must match.</param>
        public ConnPackObjectType(string name, IEnumerable<string> supportedIedVersions, string orderCodePattern)
            : base(name, DataStructureObjectType.SystemManaged)
        {
            SupportedIedVersions = new List<string>(supportedIedVersions);
            OrderCodePattern = orderCodePattern;
            ReplacementIds = new Dictionary<Guid, Guid>();
        }

        /// <summary>
        /// Gets the IED versions the package supports.
        /// </summary>
        public List<string> SupportedIedVersions { get; private set; }

        /// <summary>
        /// Gets the regular expression an order code must match.
        /// </summary>
        public string OrderCodePattern { get; private set; }

        /// <summary>
        /// Gets the ids of the new IED's objects by the ids of the objects they replace.
        /// </summary>
        public Dictionary<Guid, Guid> ReplacementIds { get; private set; }

        /// <see cref="IPreconfigurationDispatcherBroker.GetPreconfigurationDispatcher"/>
        public IPreconfigurationDispatcher GetPreconfigurationDispatcher(IPCMNavigatorStructureObject nso)
        {
            return new PreconfigurationDispatcher(this);
        }
    }
}
