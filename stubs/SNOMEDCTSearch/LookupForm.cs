/*
 * Stand-in for the SNOMED CT search library (IndianHealthService.SNOMEDCTSearch): the plain lookup
 * dialog both lookups share. It searches the terminology server through the remote session, within
 * the checked subsets (the selected ones checked among the defaults), lists the terms found, and on
 * OK keeps the chosen one; Cancel keeps nothing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IndianHealthService.BMXNet;

namespace IndianHealthService.SNOMEDCTSearch
{
    public abstract class LookupForm : Form
    {
        private readonly TextBox _search = new TextBox { Dock = DockStyle.Fill };
        private readonly CheckedListBox _subsets = new CheckedListBox { Dock = DockStyle.Left, Width = 180, CheckOnClick = true, Visible = false };
        private readonly ListBox _found = new ListBox { Dock = DockStyle.Fill };
        private readonly Button _ok = new Button { Text = "OK", Enabled = false, Dock = DockStyle.Right };
        private ArrayList _defaults = new ArrayList(), _selected = new ArrayList();

        protected LookupForm(string title, string searchLabel)
        {
            Text = title;
            Size = new Size(640, 420);
            var find = new Button { Text = "Search", Dock = DockStyle.Right };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var top = new Panel { Dock = DockStyle.Top, Height = 26 };
            top.Controls.AddRange(new Control[] { _search, find, new Label { Text = searchLabel, Dock = DockStyle.Left, AutoSize = true } });
            var bottom = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            bottom.Controls.AddRange(new Control[] { _ok, cancel });
            Controls.AddRange(new Control[] { _found, _subsets, top, bottom });
            AcceptButton = find;
            CancelButton = cancel;
            find.Click += (s, e) => Search();
            _found.SelectedIndexChanged += (s, e) => _ok.Enabled = _found.SelectedIndex >= 0;
            _found.DoubleClick += (s, e) => _ok.PerformClick();
            _ok.Click += (s, e) =>
            {
                Choose(((Row)_found.SelectedItem).Pieces);
                DialogResult = DialogResult.OK;
            };
            Shown += (s, e) => { if (_search.Text != "") Search(); };
        }

        public RemoteSession SNOMEDCTRemoteSession { get; set; }

        /// <summary>The subsets offered; blank lines are none.</summary>
        public ArrayList DefaultSubset { set { _defaults = value ?? new ArrayList(); _fillSubsets(); } }

        /// <summary>The subsets checked at the start.</summary>
        public ArrayList SelectedSubset { set { _selected = value ?? new ArrayList(); _fillSubsets(); } }

        public string SearchValue { get => _search.Text.Trim(); set => _search.Text = value ?? ""; }

        /// <summary>The server's rows for the search text within the subsets ('|'-joined; empty for all).</summary>
        protected abstract string[] Find(string text, string subsets);

        /// <summary>Keeps the chosen row's pieces.</summary>
        protected abstract void Choose(string[] pieces);

        private void _fillSubsets()
        {
            var offered = _defaults.Cast<object>().Concat(_selected.Cast<object>()).Select(x => Convert.ToString(x).Trim()).Where(x => x != "").Distinct().ToList();
            _subsets.Items.Clear();
            foreach (var name in offered)
                _subsets.Items.Add(name, _selected.Cast<object>().Any(x => Convert.ToString(x).Trim() == name));
            _subsets.Visible = offered.Count > 0;
        }

        /// <summary>Searches within the checked subsets, or all offered ones when none is checked.</summary>
        private void Search()
        {
            var within = _subsets.CheckedItems.Count > 0 ? _subsets.CheckedItems.Cast<string>() : _subsets.Items.Cast<string>();
            _found.Items.Clear();
            _found.Items.AddRange(Find(SearchValue, string.Join("|", within)).Select(r => new Row(r.Split('^'))).ToArray());
            _ok.Enabled = false;
        }

        private class Row
        {
            public readonly string[] Pieces;
            public Row(string[] pieces) { Pieces = pieces; }
            public override string ToString() => Pieces[2] + "  (" + Pieces[1] + ")";
        }
    }
}
