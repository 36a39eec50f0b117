/*
 * One row of the immunization history: an immunization ("I^" line) or a refusal ("R^" line) of
 * BGOVIMM4 GETALL. The properties marked HistoricalColumn are the grid's columns; UidToProperty and
 * PropertyToUid map their UIDs to the properties.
 *   I^VFileIEN^VisitIEN^VaccineIEN^Vaccine^FullImmName^EventDate^VisitDate^VisitCat^ProviderIEN^
 *     ProviderName^LocIEN^Location^Lot^InjectionSite^Volume^Reaction^DoseOverride^VISDate^
 *     VISProvidedDate^VaccineEligibility^VPEDIEN^AdminNotes^OrderingProviderIEN^OrderingProviderName^
 *     Locked(1/0)^Registry
 *   R^VFileIEN^VisitIEN^RefusedItemIEN^Vaccine^EventDate^ProviderIEN^ProviderName^Reason^Comment^
 *     Locked(1/0)
 * Dates are FileMan dates; Registry names the outside registry that alone holds the record.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using NorroTec.Util;
using NorroTec.ViewModel;
using RENSAVIO.Common;
using RENSAVIO.Common.VueCentric;
using RENSAVIO.Common.Extensions;

namespace NorroTec.Model
{
    public class HistoricalImmunization : INotifyPropertyChanged
    {
        /// <summary>
        /// Built once, when the type is first used, from the public properties that carry
        /// HistoricalColumn. The key is the column UID, not its display position: Vaccine is UID 12
        /// but shows first. Two properties with the same UID would make ToDictionary throw, so the
        /// type could not be initialized.
        /// </summary>
        public static readonly Dictionary<int, PropertyInfo> UidToProperty = typeof(HistoricalImmunization)
            .GetProperties(BindingFlags.Instance | BindingFlags.Public)
            .Where(x => x.GetAttribute<HistoricalColumnAttribute>() != null)
            .ToDictionary(x => x.GetAttribute<HistoricalColumnAttribute>().UID, x => x);

        /// <summary>
        /// The inverse map, from property name to UID, so a saved grid layout can be read either
        /// way; for example "EventDate" gives 2.
        /// </summary>
        public static readonly Dictionary<string, int> PropertyToUid = UidToProperty.ToDictionary(x => x.Value.Name, x => x.Key);

        /// <summary>
        /// Lets a row be built in code without a server line.
        /// </summary>
        public HistoricalImmunization()
        {
        }

        /// <summary>
        /// Pieces 2 and 3 sit at the same places in both layouts, so they are read before the kind
        /// is checked.
        /// </summary>
        public HistoricalImmunization(RpcResult r)
        {
            VFileIEN = r.P(2);
            VisitIEN = r.P(3);
            // The refusal layout is shorter. Its single date fills both EventDate and VisitDate,
            // and pieces 9 and 10 fill the Reaction and Location columns. It returns early, so
            // LocIEN, Lot and the other immunization fields stay null.
            if (r.P(1) == "R")
            {
                RecordType = HistoricalRecordType.Refusal;
                RefusalIEN = r.P(4);
                Vaccine = r.P(5);
                EventDate = _date(r.P(6));
                VisitDate = EventDate;
                ProviderIEN = r.P(7);
                ProviderName = r.P(8);
                Reaction = r.P(9);
                Location = r.P(10);
                Locked = r.P(11) == "1";
                return;
            }
            // Any kind but "R" is read with the immunization layout.
            RecordType = HistoricalRecordType.Immunization;
            ImmunizationIEN = r.P(4);
            Vaccine = r.P(5);
            FullImmName = r.P(6);
            EventDate = _date(r.P(7));
            VisitDate = _date(r.P(8));
            VisitCat = r.P(9);
            ProviderIEN = r.P(10);
            ProviderName = r.P(11);
            LocIEN = r.P(12);
            Location = r.P(13);
            Lot = r.P(14);
            InjectionSite = r.P(15);
            Volume = r.P(16);
            Reaction = r.P(17);
            DoseOverride = r.P(18);
            VISDate = _date(r.P(19));
            // Unlike VISDate, this stays the raw piece and is not turned into a date.
            VISProvidedDate = r.P(20);
            VaccineEligibility = r.P(21);
            VPEDIEN = r.P(22);
            AdminNotes = r.P(23);
            OrderingProviderIEN = r.P(24);
            OrderingProviderName = r.P(25);
            // Only "1" locks a row; a blank or any other value leaves it unlocked.
            Locked = r.P(26) == "1";
            // Blank for a local record. OutsideRegistryIndicatorConverter marks a row only when
            // this is not blank.
            Registry = r.P(27);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [HistoricalColumn(12, "Vaccine", 1, mandatory: true, minwidth: 60)]
        public string Vaccine { get; set; }

        [HistoricalColumn(2, "Date", 2, formatString: "{0:MM/dd/yyyy}", sortDirection: -1, sortIndex: 0)]
        public DateTime? EventDate { get; set; }

        /// <summary>
        /// A new AgeAtVisitDisplay is made on each read. The column sorts through UID 2, EventDate,
        /// so ages order by date and not by their text.
        /// </summary>
        [HistoricalColumn(3, "Age", 3, sortMemberPathUID: 2)]
        public AgeAtVisitDisplay AgeAtVisit => new AgeAtVisitDisplay(null, EventDate);

        [HistoricalColumn(4, "Type", 4)]
        public HistoricalRecordType RecordType { get; set; }

        [HistoricalColumn(5, "Location", 5)]
        public string Location { get; set; }

        [HistoricalColumn(25, "Provider", 6)]
        public string ProviderName { get; set; }

        [HistoricalColumn(7, "Lot", 7)]
        public string Lot { get; set; }

        [HistoricalColumn(8, "Site", 8)]
        public string InjectionSite { get; set; }

        [HistoricalColumn(9, "Volume", 9)]
        public string Volume { get; set; }

        [HistoricalColumn(10, "Reaction / Reason", 10)]
        public string Reaction { get; set; }

        [HistoricalColumn(11, "Eligibility", 11)]
        public string VaccineEligibility { get; set; }

        [HistoricalColumn(13, "Dose Override", 13)]
        public string DoseOverride { get; set; }

        [HistoricalColumn(14, "Ordering Provider", 14)]
        public string OrderingProviderName { get; set; }

        [HistoricalColumn(15, "Full Name", 15, visibleOnlyIfDebug: true)]
        public string FullImmName { get; set; }

        [HistoricalColumn(16, "V File IEN", 16, visibleOnlyIfDebug: true)]
        public string VFileIEN { get; set; }

        [HistoricalColumn(17, "Visit IEN", 17, visibleOnlyIfDebug: true)]
        public string VisitIEN { get; set; }

        /// <summary>
        /// The properties from here on carry no HistoricalColumn, so they are absent from
        /// UidToProperty and never become grid columns.
        /// </summary>
        public string ProviderIEN { get; set; }
        public string ImmunizationIEN { get; set; }
        public string RefusalIEN { get; set; }
        public string LocIEN { get; set; }
        public string OrderingProviderIEN { get; set; }
        public string AdminNotes { get; set; }
        public string VISProvidedDate { get; set; }
        public string VPEDIEN { get; set; }
        public string VisitCat { get; set; }
        public DateTime? VISDate { get; set; }
        public DateTime? VisitDate { get; set; }
        /// <summary>
        /// Set to true only by a "1" in the lock piece; DisplayAsEditable refuses any locked row.
        /// </summary>
        public bool Locked { get; set; }
        public string Registry { get; set; }

        /// <summary>Given outside the facilities the location list holds.</summary>
        public bool IsExternal => string.IsNullOrWhiteSpace(LocIEN);

        /// <summary>A row of the selected encounter that is not locked can be edited in place.</summary>
        public bool DisplayAsEditable => !Locked && Context.Encounter.IsSelected() && VisitIEN == Context.Encounter.Handle.ToString();

        /// <summary>
        /// Forwards to ColumnConfiguration; the column set itself is not built here.
        /// </summary>
        public static List<ColumnConfiguration> BuildDefaultColumnConfigs() => ColumnConfiguration.BuildDefaultsHistoricalImmunizations();

        /// <summary>
        /// DisplayAsEditable is computed from the selected encounter, so nothing raises its change
        /// when the encounter changes. Callers must call this to refresh the grid. It is also the
        /// only place in this class that raises PropertyChanged, so the plain setters notify no
        /// one.
        /// </summary>
        public void NotifyDisplayAsEditableChanged() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DisplayAsEditable)));

        /// <summary>
        /// A blank or non-FileMan piece gives null instead of throwing, so dates that are missing
        /// stay empty.
        /// </summary>
        private static DateTime? _date(string fm) => DateFunctions.IsFMDateTime(fm) ? fm.FMDateStrToDate() : (DateTime?)null;
    }
}
