/*
 * The FileMan screen each vaccine search scope sends with the vaccine lookup.
 */
using NorroTec.Model;

namespace NorroTec.Extensions
{
    public static class VaccineSearchScopeExtensions
    {
        public static string GetScreenCode(this VaccineSearchScope scope)
        {
            switch (scope)
            {
                case VaccineSearchScope.Active:
                    return "I '$P(~(0),~,7)";
                case VaccineSearchScope.ActiveWithLotNumber:
                    return "I '$P(~(0),~,7),$D(~AUTTIML(\"C\",Y))";
                default:
                    return "";
            }
        }
    }
}
