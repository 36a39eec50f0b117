/*
 * Event data carrying the EMOption that was chosen, fixed when the object is created.
 */
using EAndMWPF.ViewModel;
using System;

namespace EAndMWPF.Model
{
	public class OptionSelectedEventArgs : EventArgs
	{
		public OptionSelectedEventArgs(EMOption selected) => this.SelectedOption = selected;
		public EMOption SelectedOption { get; }
	}
}
