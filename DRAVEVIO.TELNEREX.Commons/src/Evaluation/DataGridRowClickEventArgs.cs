/*
 * Event arguments that hand an IMappingObject to handlers; the constructor sets it, and its public
 * setter lets anyone replace it later.
 */
using System;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.Commons.Evaluation
{
    public class DataGridRowClickEventArgs : EventArgs
    {
        public DataGridRowClickEventArgs(IMappingObject mappingObject)
        {
            RelatedMappingObject = mappingObject;
        }

        public IMappingObject RelatedMappingObject { get; set; }
    }
}
