/*
 * Extends the standard property-change event arguments with the property's value before and after
 * the change, both set once at construction.
 */
using System.Linq.Expressions;

namespace DRAVEVIO.TELNEREX.Model.Observable
{
    public class ImprovedPropertyChangedEventArgs : System.ComponentModel.PropertyChangedEventArgs
    {

        public virtual object OldValue { get; private set; }

        public virtual object NewValue { get; private set; }

        public ImprovedPropertyChangedEventArgs(string propertyName, object oldValue, object newValue) : base(propertyName)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }
    }
}
