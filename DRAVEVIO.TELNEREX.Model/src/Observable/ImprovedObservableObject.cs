using System;
using System.Linq.Expressions;

namespace DRAVEVIO.TELNEREX.Model.Observable
{
    /// <summary>
    /// ImprovedObservableObject can be inherited from by any object for which
    /// the ImprovedPropertyChanged events are meant to serve on. (Uses ObservableObject as base
    /// because of design decision.)
    /// </summary>
    public class ImprovedObservableObject : GalaSoft.MvvmLight.ObservableObject, IImprovedNotifyPropertyChanged
    {
        /// <summary>
        /// <see cref="IImprovedNotifyPropertyChanged"/>
        /// </summary>
        public event ImprovedPropertyChangedEventHandler ImprovedPropertyChanged;

        /// <summary>
        /// Raise a complete <see cref="ImprovedPropertyChanged"/> event. Use
        /// this instead of <see cref="PropertyChanged"/>.
        /// </summary>
        /// <typeparam name="T">Generic type.</typeparam>
        /// <param name="propertyExpression">The lambda expression to raise the event for,
        /// i.e. '...RaiseImprovedPropertyChanged(() => SomeMemberVariable.AndItsProperty);'</param>
        /// <param name="oldValue">Former value of property.</param>
        /// <param name="newValue">Latter (new) value of property.</param>
        public void RaiseImprovedPropertyChanged<T>(Expression<Func<T>> propertyExpression, object oldValue, object newValue)
        {
            // The improved event is raised before the standard property-changed notification, and
            // only when it has subscribers; the standard notification is always raised.
            if (ImprovedPropertyChanged != null)
            {
                var propertyName = GetPropertyName(propertyExpression);
                ImprovedPropertyChanged(this, new ImprovedPropertyChangedEventArgs(propertyName, oldValue, newValue));
            }
            RaisePropertyChanged(propertyExpression);
        }
    }
}
