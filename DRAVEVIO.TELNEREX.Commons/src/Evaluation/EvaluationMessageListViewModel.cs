/*
 * Shows a fixed sequence of evaluation messages as a sorted, filterable WPF collection view, with
 * a count for each message type and a command that opens a report file. The constructor wraps the
 * messages in their default collection view, sorted by Type, and then sets the three Show flags.
 * Each flag setter installs a new filter predicate, and that predicate reads the flags each time
 * it runs. The report button is offered only when a report path is set and there are no errors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Data;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace DRAVEVIO.TELNEREX.Commons.Evaluation
{
    public class EvaluationMessageListViewModel : ViewModelBase
    {
        /// <summary>
        /// The per-type counts enumerate this sequence again on every read, so a lazy sequence is
        /// evaluated once per count.
        /// </summary>
        private readonly IEnumerable<EvaluationMessageObject> _evaluationMessages;
        private ICollectionView _allMessages;
        private bool _canFocusMappingObject;
        private bool _showErrors;
        private bool _showWarnings;
        private bool _showNotes;
        private string _reportPath;
        private RelayCommand _openReportCommand;

        public EvaluationMessageListViewModel(string reportPath, IEnumerable<EvaluationMessageObject> evaluationMessages, bool canFocusMappingObject = false)
        {
            _evaluationMessages = evaluationMessages;
            // The view must exist before the Show flags are set, because each flag setter calls
            // UpdateFilters, which assigns AllMessages.Filter.
            AllMessages = CreateView();

            // The backing fields start as false, so each of these assignments is a real change and
            // reinstalls the filter; the last one installs it with all three flags true.
            ShowWarnings = true;
            ShowErrors = true;
            ShowNotes = true;
            ReportPath = reportPath;
            CanFocusMappingObject = canFocusMappingObject;
        }

        public bool IsReportButtonVisible
        {
            get
            {
                // For example, a path of "r.html" with 0 errors gives true, while the same path
                // with 1 error, or an empty path, gives false.
                return !string.IsNullOrEmpty(ReportPath) && ErrorCount == 0;
            }
        }

        public int ErrorCount
        {
            get { return _evaluationMessages.Count(x => x.Type == EvaluationMessageObjectType.Error); }
        }

        public int WarningCount
        {
            get { return _evaluationMessages.Count(x => x.Type == EvaluationMessageObjectType.Warning); }
        }

        public int NoteCount
        {
            get { return _evaluationMessages.Count(x => x.Type == EvaluationMessageObjectType.Note); }
        }

        public ICollectionView AllMessages
        {
            get { return _allMessages; }
            set
            {
                if (_allMessages == value)
                    return;

                _allMessages = value;

                RaisePropertyChanged(() => AllMessages);
            }
        }

        public bool CanFocusMappingObject
        {
            get { return _canFocusMappingObject; }
            set
            {
                if (_canFocusMappingObject == value)
                    return;

                _canFocusMappingObject = value;

                RaisePropertyChanged(() => CanFocusMappingObject);
            }
        }

        public bool ShowErrors
        {
            get { return _showErrors; }
            set
            {
                if (_showErrors == value)
                    return;

                _showErrors = value;

                RaisePropertyChanged(() => ShowErrors);
                // Assigning a new predicate makes the view filter its items again, so the list
                // follows the checkbox at once.
                UpdateFilters();
            }
        }

        public bool ShowWarnings
        {
            get { return _showWarnings; }
            set
            {
                if (_showWarnings == value)
                    return;

                _showWarnings = value;

                RaisePropertyChanged(() => ShowWarnings);
                UpdateFilters();
            }
        }

        public bool ShowNotes
        {
            get { return _showNotes; }
            set
            {
                if (_showNotes == value)
                    return;

                _showNotes = value;

                RaisePropertyChanged(() => ShowNotes);
                UpdateFilters();
            }
        }

        public string ReportPath
        {
            get { return _reportPath; }
            set
            {
                if (_reportPath == value)
                    return;

                _reportPath = value;

                RaisePropertyChanged(() => ReportPath);
                // Visibility is derived from ReportPath, so bindings to it are told to re-read it
                // as well.
                RaisePropertyChanged(() => IsReportButtonVisible);
            }
        }

        public RelayCommand OpenReportCommand
        {
            get
            {
                if (_openReportCommand != null)
                {
                    return _openReportCommand;
                }

                // The command is created on the first read and cached, so every later read returns
                // the same instance.
                Action action = ExecuteOpenReportCommand;

                return _openReportCommand = new RelayCommand(action);
            }
        }

        private void ExecuteOpenReportCommand()
        {
            var path = ReportPath;

            // A null, empty or nonexistent path makes File.Exists return false, so the command
            // then does nothing.
            if (File.Exists(path))
            {
                Process.Start(path);
            }
        }

        private ICollectionView CreateView()
        {
            var itemValues = CollectionViewSource.GetDefaultView(_evaluationMessages);

            // The sort is by the property named "Type", in descending order of the enum's values.
            var sortDescription = new SortDescription("Type", ListSortDirection.Descending);
            itemValues.SortDescriptions.Add(sortDescription);

            return itemValues;
        }

        private void UpdateFilters()
        {
            // For example, with ShowErrors false and ShowWarnings true, a warning passes and an
            // error is hidden; a message whose Type is none of the three is always hidden.
            AllMessages.Filter = o =>
            {
                var eval = (EvaluationMessageObject)o;

                if (ShowErrors && eval.Type == EvaluationMessageObjectType.Error)
                {
                    return true;
                }

                if (ShowNotes && eval.Type == EvaluationMessageObjectType.Note)
                {
                    return true;
                }

                if (ShowWarnings && eval.Type == EvaluationMessageObjectType.Warning)
                {
                    return true;
                }

                return false;
            };
        }
    }
}
