/*
 * A state registry's status ("D^" line) or error ("E^" line) of the history reply:
 * "D^Registry^Message".
 */
namespace NorroTec.Model
{
    public class RegistryMessage
    {
        public string RegistryName { get; set; }
        public string Message { get; set; }
    }
}
