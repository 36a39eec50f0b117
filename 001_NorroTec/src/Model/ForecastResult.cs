/*
 * The forecast reply: "F^VaccineName^DueText" lines for due vaccines and "E^Message" lines for
 * errors.
 */
using System.Collections.Generic;
using System.Linq;
using NorroTec.Util;

namespace NorroTec.Model
{
    public class ForecastResult
    {
        /// <summary>
        /// Each line is sorted by piece 1: "F" adds a due item, "E" adds its message to the errors,
        /// and any other kind is skipped. _errors is already built here, because field initializers
        /// run before the body whatever their order in the file.
        /// </summary>
        public ForecastResult(List<RpcResult> lines)
        {
            foreach (var line in lines)
            {
                if (line.P(1) == "F")
                    Items.Add(new ForecastItem { VaccineName = line.P(2), Due = line.P(3) });
                else if (line.P(1) == "E")
                    _errors.Add(line.P(2));
            }
        }

        public ForecastResult(string errorMessage)
        {
            _errors.Add(errorMessage);
        }

        private readonly List<string> _errors = new List<string>();

        public IEnumerable<string> ErrorMessages => _errors;
        public List<ForecastItem> Items { get; } = new List<ForecastItem>();
        /// <summary>
        /// True only when the reply held neither items nor errors; one "E" line alone makes it
        /// false.
        /// </summary>
        public bool NoForecastsDue => !Items.Any() && !_errors.Any();
    }
}
