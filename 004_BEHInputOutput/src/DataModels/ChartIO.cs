/*
 * Links a date and volume for charting to a GridDataPoint group.
 */
using System;

namespace BEHInputOutput.DataModels
{
    class ChartIO
    {
        public DateTime ChartDate { get; set; }
        public double Volume { get; set; }
        public GridDataPoint Group { get; set; }
    }
}
