/*
 * Keeps a grid's column layout (order, visibility, sort) in a stored preference list:
 * PreferenceServiceBase does the grid side, a derived class loads and saves the list.
 */
using System;
using System.Collections.Generic;
using Telerik.Windows.Controls;

namespace EAndMWPF.Preferences
{
    public interface IPreferenceService : IDisposable
    {
        List<ColumnPreference> Load();
        void Save(IEnumerable<ColumnPreference> preferences);
        void ApplyPreferences(IEnumerable<ColumnPreference> preferences, RadGridView rgv);
        void AttachTo(RadGridView rgv);
        void DeferSaveBegin();
        void DeferSaveEnd(bool doSave = true);
        List<ColumnPreference> ExtractPreferences(RadGridView rgv);
        void ResetAndSaveDefaults(RadGridView rgv);
    }
}
