/*
 * Turns a double-click on a grid row into an OnDataGridRowMouseDoubleClick event that carries the
 * mapping object related to that row's evaluation message.
 */
using DRAVEVIO.TELNEREX.Model.Mapping;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace DRAVEVIO.TELNEREX.Commons.Evaluation
{
    public partial class EvaluationMessageList : UserControl
    {
        public EvaluationMessageList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assumes the DataContext is an EvaluationMessageListViewModel; the cast throws for any
        /// other type.
        /// </summary>
        private EvaluationMessageListViewModel ViewModel => (EvaluationMessageListViewModel) DataContext;

        private void DataGridRow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The click is marked handled before any check, so it stops bubbling even when no
            // event is raised.
            e.Handled = true;
            var dataGridRow = sender as DataGridRow;
            if (!ViewModel.CanFocusMappingObject || dataGridRow == null)
            {
                return;
            }
            var messageObject = dataGridRow.DataContext as EvaluationMessageObject;
            if (messageObject == null)
            {
                return;
            }
            var mappingObject = messageObject.EvaluationObject.RelatedMappingObject;
            OnFocusMappingObject(mappingObject);
        }

        #region Custom EventHandling
        public event EventHandler<DataGridRowClickEventArgs> OnDataGridRowMouseDoubleClick;

        public void OnFocusMappingObject(IMappingObject mappingObject)
        {
            // If nothing is subscribed, the call does nothing.
            OnDataGridRowMouseDoubleClick?.Invoke(this, new DataGridRowClickEventArgs(mappingObject));
        }
        #endregion
    }
}
