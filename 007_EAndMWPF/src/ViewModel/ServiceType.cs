/*
 * A service type tab holding its service levels, which are loaded on first use, and the selected
 * level. Setting SelectedServiceLevel always raises SelectedServiceLevelChanged, even for the same
 * or a null value, and the view model's handler then loads that level's options.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using RENSAVIO.Common.UI;


namespace EAndMWPF.ViewModel
{
    [DebuggerDisplay("[{IEN}] {Name}")]
    public class ServiceType : ViewModelCore
    {
        private ServiceLevel _selectedServiceLevel;

        public ObservableCollection<ServiceLevel> ServiceLevels { get; } = new ObservableCollection<ServiceLevel>();

        public ServiceType()
        {
        }


        public ServiceType(string ien, string name)
        {
            IEN = ien;
            Name = name;
        }

        public string IEN { get; set; }

        public string Name { get; set; }

        public ServiceLevel SelectedServiceLevel
        {
            get { return _selectedServiceLevel; }
            set
            {
                _selectedServiceLevel = value;
                NotifyPropertyChanged(nameof(SelectedServiceLevel));	
				SelectedServiceLevelChanged?.Invoke(this, System.EventArgs.Empty);
            }
        }
	    public event System.EventHandler SelectedServiceLevelChanged;
    }
}
