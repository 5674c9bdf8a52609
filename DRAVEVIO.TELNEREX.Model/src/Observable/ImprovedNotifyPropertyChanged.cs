using System.ComponentModel;
using System.Linq.Expressions;

namespace DRAVEVIO.TELNEREX.Model.Observable
{
    /// <summary>
    /// Represents an extended version of the INotifyProperyChanged interface
    /// </summary>
    public interface IImprovedNotifyPropertyChanged : INotifyPropertyChanged
    {
        /// <summary>
        /// The improved version of the intrinsic PropertyChanged event
        /// </summary>
        event ImprovedPropertyChangedEventHandler ImprovedPropertyChanged;
    }

    /// <summary>
    /// The improved version of the built-in PropertyChange handler for supporting lambda expressions instead of hard-coded property names
    /// </summary>
    /// <param name="sender">The sender of the notification</param>
    /// <param name="e">The property change event arguments </param>
    public delegate void ImprovedPropertyChangedEventHandler(object sender, ImprovedPropertyChangedEventArgs e);
}
