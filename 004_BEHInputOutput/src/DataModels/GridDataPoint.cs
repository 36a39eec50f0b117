/*
 * Groups the patient intake/output records of one grid cell, keeping a running volume total and
 * building the cell's tooltip. Add and Clear are the only ways to change the list and both drop
 * the cached tooltip so the next read rebuilds it; IO is a read-only view of that same list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RENSAVIO.Common.Extensions;

namespace BEHInputOutput.DataModels
{
    public class GridDataPoint
    {
        public GridDataPoint()
        {
        }

        public GridDataPoint(PatientIO io)
        {
            Add(io);
        }

        /// <summary>
        /// Sum of each record's VolumeML, changed only by Add and Clear.
        /// </summary>
        public double AggregateVolume { get; protected set; }

        public DateTime RelatedDate { get; set; }

        public ReadOnlyCollection<PatientIO> IO
        {
            get { return internalIO.AsReadOnly(); }
        }

        private List<PatientIO> internalIO = new List<PatientIO>();
        private string tooltipText;

        public string TooltipText
        {
            get
            {
                if (internalIO.Count == 0)
                {
                    return string.Empty;
                }

                if (tooltipText == null)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder(80 * internalIO.Count);

                    PatientIO firstItem = internalIO.First();

                    // With one record both flags are false, so that record shows its own time and
                    // enterer; with several, a time or enterer shared by all is printed once at
                    // the end instead of per record.
                    bool sameDate = internalIO.Count != 1 && internalIO.Skip(1).All(x => x.CaptureDate == firstItem.CaptureDate);
                    bool sameEntry = internalIO.Count != 1 && internalIO.Skip(1).All(x => x.EnteredByIEN == firstItem.EnteredByIEN);

                    if (internalIO.Count != 1)
                    {
                        sb.Append("Total: ");
                        // Thousands separators, no decimals, and an empty zero section, so 1234.6
                        // prints as 1,235 and 0 prints nothing.
                        sb.AppendFormat("{0:###,###;-###,###;}", AggregateVolume);
                        sb.AppendLine();
                    }

                    // Records are listed oldest first, whatever order they were added in.
                    foreach (PatientIO io in internalIO.OrderBy(x => x.CaptureDate))
                    {
                        // Puts a blank line between records and after the Total line; a
                        // single-record tooltip starts without one.
                        if (sb.Length != 0)
                            sb.AppendLine();

                        if (!io.MethodTypeName.IsNullOrWhiteSpace())
                        {
                            sb.Append("Method: ");
                            sb.AppendLine(io.MethodTypeName);
                        }

                        sb.Append("Volume: ");
                        sb.AppendFormat("{0:###,###;-###,###;}", io.VolumeML);
                        sb.AppendLine();

                        if (!sameEntry && !io.EnteredByName.IsNullOrWhiteSpace())
                        {
                            sb.Append("Entered by: ");
                            sb.AppendLine(io.EnteredByName);
                        }

                        if (!string.IsNullOrEmpty(io.Comment))
                        {
                            sb.Append("Comment: ");
                            sb.AppendLine(io.Comment);
                        }

                        if (!sameDate)
                        {
                            sb.Append("Time: ");
                            sb.AppendFormat("{0:MM/dd/yyyy HH:mm:ss}", io.CaptureDate);
                            sb.AppendLine();
                        }
                    }

                    // Starting with AppendLine after the last record's line break leaves one blank
                    // line before each summary.
                    if (sameEntry)
                    {
                        sb.AppendLine();
                        sb.Append("Entered by (all): ");
                        sb.Append(firstItem.EnteredByName);
                    }

                    if (sameDate)
                    {
                        sb.AppendLine();
                        sb.Append("Time (all): ");
                        sb.AppendFormat("{0:MM/dd/yyyy HH:mm:ss}", firstItem.CaptureDate);
                    }

                    tooltipText = sb.ToString();
                }

                return tooltipText;
            }
        }

        public void Add(PatientIO io)
        {
            internalIO.Add(io);
            AggregateVolume += io.VolumeML;
            tooltipText = null;
        }

        public void Clear()
        {
            internalIO.Clear();
            AggregateVolume = 0;
            tooltipText = null;
        }

        public override string ToString()
        {
            // Same format as the tooltip total, so a zero cell shows as an empty string.
            return string.Format("{0:###,###;-###,###;}", AggregateVolume);
        }
    }
}
