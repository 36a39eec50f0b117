/*
 * A vaccine the forecast finds due: "F^VaccineName^DueText".
 */
namespace NorroTec.Model
{
    public class ForecastItem
    {
        public string VaccineName { get; set; }
        public string Due { get; set; }
    }
}
