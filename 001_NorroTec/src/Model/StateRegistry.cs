/*
 * A state immunization registry the site reports to; "All" holds every code, ';'-separated.
 */
namespace NorroTec.Model
{
    public class StateRegistry
    {
        public string Name { get; set; }
        public string StateCode { get; set; }
    }
}
