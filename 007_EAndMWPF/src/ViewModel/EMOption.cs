/*
 * One row of the E&M grid: a billing code with its descriptive columns, an activation flag and
 * time-entry data. FromRpcResult builds an option from pieces 1 to 9 of an RPC result, and
 * CalculateSortSequences ranks a set of options against the current patient type. Changing
 * IsActivated raises a property notification for the grid's checkbox and IsSelectedChanged for
 * other listeners.
 */
using RENSAVIO.Common.UI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using EAndMWPF.Util;
using EAndMWPF.Model;

namespace EAndMWPF.ViewModel
{
    [DebuggerDisplay("{CPTCode} - {Description}")]
    public class EMOption : ViewModelCore 
    {
        private string _cptCode;
        private int _cptInt;
        private bool _isActivated;
        private bool _isPriorityCode;
        private int _timeEntryInterval;
        private int _totalTime;

        public event EventHandler IsSelectedChanged;
		
        public bool AddOnly { get; set; }
        
        public string Age { get; set; }
        
        public string ApproximateTime { get; set; }

        public string CPTCode
        {
            get => _cptCode;
            set
            {
                _cptCode = value;
                // TryParse writes 0 on failure, so "99213" gives CPTInt 99213 while a code holding
                // letters gives 0.
                int.TryParse(value, out _cptInt);
            }
        }

        public string CPTIEN { get; set; }
        
        public int CPTInt => _cptInt;
        
        public int DefaultSortSequence { get; set; }
        
        public string Description { get; set; }
        
		public string HistoryAndExamination { get; set; }
        
        public bool IsActivated
        {
            get => _isActivated;
            set
            {
                // Returning on an unchanged value means the notifications fire only on a real
                // change; this also stops listeners that set the value back from looping.
                if (value == _isActivated)
                    return;
                
                _isActivated = value;
                NotifyPropertyChanged(nameof(IsActivated));
                IsSelectedChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        
        public bool IsPriorityCode
        {
            get => _isPriorityCode;
            set
            {
                _isPriorityCode = value;
                NotifyPropertyChanged(nameof(IsPriorityCode));
            }
        }

        public string MedicalDecision { get; set; }
        
        public PatientType NewOrEstablished { get; set; }
        
        public ServiceLevel Parent { get; set; }
        
        /// <summary>
        /// False when the interval is 0 or when FromRpcResult stored -1 for an unparsable piece 8.
        /// </summary>
        public bool RequiresTotalTime => _timeEntryInterval > 0;
        
        public string Time { get; set; }

        public int TimeEntryInterval
        {
            get => _timeEntryInterval;
            // FromRpcResult bypasses this setter and writes the field directly through TryParse's
            // out parameter.
            internal set => _timeEntryInterval = value;
        }

        public int UserEnteredTime
        {
            get => _totalTime;
            set
            {
                _totalTime = value;
                NotifyPropertyChanged(nameof(UserEnteredTime));
            }
        }
        
        public static void CalculateSortSequences(
            IEnumerable<EMOption> options,
            PatientType currentPatientType)
        {
            foreach (var op in options)
            {
                // With a current type of New, New options get 0, Established options get 1 and
                // Both options get 2.
                if (op.NewOrEstablished == PatientType.Both)
                    op.DefaultSortSequence = 2;                   // irrelevant to new/establised distinction
                else
                    op.DefaultSortSequence = op.NewOrEstablished == currentPatientType ? 0 : 1;
            }

        }

        public static EMOption FromRpcResult(RpcResult result)
        {
            var option = new EMOption
            {
                CPTCode = result.P(1),
                Description = result.P(2),
                HistoryAndExamination = result.P(3),
                MedicalDecision = result.P(4),
                Time = result.P(5),
                Age = result.P(6),
                NewOrEstablished = result.P(7).ToUpper() == "NEW"
                    ? PatientType.New : result.P(7).ToUpper() == "ESTABLISHED"
                        ? PatientType.Established : PatientType.Both,
                ApproximateTime = result.P(8),
                CPTIEN = result.P(9)
            };


            // "15" makes the interval 15, so total time is required; blank or non-numeric text
            // gives -1, so total time is not required.
            if (!int.TryParse(result.P(8), out option._timeEntryInterval))
                option._timeEntryInterval = -1;

            // When piece 9 is null or empty, the CPT code stands in as the identifier.
            if (string.IsNullOrEmpty(option.CPTIEN))
                option.CPTIEN = option.CPTCode;

            return option;
        }
    }
}
