/*
 * Whether an E&M code (and the patient) is for a new or an established patient; Both when it is
 * either or unknown. Both comes first, so it is the default.
 */
namespace EAndMWPF.ViewModel
{
    public enum PatientType
    {
        Both,
        New,
        Established
    }
}
