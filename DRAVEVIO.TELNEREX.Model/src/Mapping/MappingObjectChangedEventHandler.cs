using System;

namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// Describes a handler for getting a notification quickly when any property of the underlying mapping object type attribute has been changed.
    /// </summary>
    /// <param name="sender">The sender of the notification</param>
    /// <param name="e">The event args</param>
    public delegate void MappingObjectChangedEventHandler(object sender, EventArgs e);
}
