/*
 * Builds a tree of parameter groups, each holding parameter descriptions and child groups.
 * AddSubGroup and AddParameterDescription append to the lists and point the added item's Parent
 * back at this group. Adding straight to the exposed lists does not set Parent. Flatten walks the
 * tree to collect every description below a group.
 */
using System.Collections.Generic;

namespace DRAVEVIO.TELNEREX.Model.Configurability.Capability
{
    public class ParameterGroup
    {
        public ParameterGroup()
            : this(null)
        {
        }

        public ParameterGroup(string name)
        {
            Name = name;
            SubGroupings = new List<ParameterGroup>();
            ParameterDescriptions = new List<ParameterDescription>();
        }

        public string Name { get; set; }

        public string Description { get; set; }

        public ParameterGroup Parent { get; set; }

        public IList<ParameterGroup> SubGroupings { get; set; }

        public void AddSubGroup(ParameterGroup subGroup)
        {
            SubGroupings.Add(subGroup);
            subGroup.Parent = this;
        }

        public IList<ParameterDescription> ParameterDescriptions { get; set; }

        public void AddParameterDescription(ParameterDescription parameterDescription)
        {
            ParameterDescriptions.Add(parameterDescription);
            parameterDescription.Parent = this;
        }

        /// <summary>
        /// Lists this group's own descriptions first, then each subgroup's flattened result in
        /// SubGroupings order; a group holding A with one child holding B and C yields A, B, C.
        /// </summary>
        public IEnumerable<ParameterDescription> Flatten()
        {
            var allParameters = new List<ParameterDescription>();
            allParameters.AddRange(ParameterDescriptions);
            foreach (var subGroup in SubGroupings)
            {
                allParameters.AddRange(subGroup.Flatten());
            }
            return allParameters;
        }
    }
}
