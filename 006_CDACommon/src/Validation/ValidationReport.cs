/*
 * Collects the validation failures for one clinical document and exposes them to WPF bindings.
 * Failures arrive by one of three routes. The constructor taking a schematron result parses its
 * SVRL output. The constructor taking string lists wraps plain messages. FromMdhtJson reads the
 * JSON returned by the reference validator. Each route fills ValidationFailures and sets HasErrors
 * from it. The grouped error and warning views and ExpandWarnings are computed lazily from
 * ValidationFailures on first read, so they should be read only after loading has finished.
 */
using CDACommon.Document;
using CDACommon.Extensions;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.UI;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Xml;
using System.Xml.XPath;
using VCUI = RENSAVIO.Common.UI;

namespace CDACommon.Validation
{
	public class ValidationReport : ViewModelBase, IDisposable
	{
		#region Fields

		private string _documentName;
		private string _documentType;
		private string _documentVersion;

		/// <summary>
		/// Cached grouped view of errors; it stays null until ErrorsGroupedByID is first read, and
		/// Dispose clears it.
		/// </summary>
		private ICollectionView _errorsGroupedByID;

		/// <summary>
		/// Null means not yet decided; ExpandWarnings fills it on first read unless a value was set
		/// before that.
		/// </summary>
		private Nullable<bool> _expandWarnings;

		private bool _hasErrors;

		private bool _isFullyValid;

		private bool _isValidationSkipped;

		private ValidationItem _selectedItem;

		/// <summary>
		/// Starts empty so the constructors and FromMdhtJson can add to it directly; Dispose sets
		/// it to null.
		/// </summary>
		private ObservableCollection<ValidationItem> _validationFailures = new ObservableCollection<ValidationItem>();

		private ICollectionView _warningsGroupedByID;

		#endregion Fields

		#region Properties

		public string DocumentName
		{
			get
			{
				return _documentName;
			}

			set
			{
				_documentName = value;
				NotifyPropertyChanged("DocumentName");
			}
		}

		public string DocumentType
		{
			get
			{
				return _documentType;
			}

			set
			{
				_documentType = value;
				NotifyPropertyChanged("DocumentType");
			}
		}

		public string DocumentVersion
		{
			get
			{
				return _documentVersion;
			}

			set
			{
				_documentVersion = value;
				NotifyPropertyChanged("DocumentVersion");
			}
		}

		public ICollectionView ErrorsGroupedByID
		{
			get
			{
				if (_errorsGroupedByID != null)
					return _errorsGroupedByID;

				// Built once and cached, so failures added after the first read are not shown.
				// Errors are grouped by ID, and each group's label comes from its first item: ID
				// "a" with rule text "b" gives "a - b". An item whose ID equals its text, as from
				// the string-list constructor, shows just the ID.
				_errorsGroupedByID = CollectionViewSource.GetDefaultView(ValidationFailures
					.Where(x => x.ResultLevel == ValidationResultLevel.Error)
					.GroupBy(x => x.ID)
					.Select(x => new
					{
						Type = x.First().ID == x.First().RuleText ? x.First().ID : x.First().ID + " - " + x.First().RuleText,
						Items = x
					}));

				return _errorsGroupedByID;
			}
		}

		public Boolean ExpandWarnings
		{
			get
			{
				// Defaults to expanding warnings only when there are warnings and no errors; the
				// default is fixed at first read, and an explicit set overrides it.
				if (!_expandWarnings.HasValue)
					_expandWarnings = this.HasWarnings && !HasErrors;
				return _expandWarnings.Value;
			}

			set
			{
				_expandWarnings = value;
			}
		}

		public bool HasErrors
		{
			get
			{
				return _hasErrors;
			}

			set
			{
				_hasErrors = value;
				NotifyPropertyChanged("HasErrors");
			}
		}

		public bool HasWarnings
		{
			get
			{
				// Recomputed on every read and never raised through change notification.
				return ValidationFailures.Any(x => x.ResultLevel == ValidationResultLevel.Warning);
			}
		}

		public bool IsFullyValid
		{
			get
			{
				return _isFullyValid;
			}

			set
			{
				_isFullyValid = value;
				NotifyPropertyChanged("IsFullyValid");
			}
		}

		public bool IsValidationSkipped
		{
			get
			{
				return _isValidationSkipped;
			}

			set
			{
				_isValidationSkipped = value;
				NotifyPropertyChanged("IsValidationSkipped");
			}
		}

		public ValidationItem SelectedItem
		{
			get
			{
				return _selectedItem;
			}

			set
			{
				_selectedItem = value;
				NotifyPropertyChanged("SelectedItem");
			}
		}

		public ObservableCollection<ValidationItem> ValidationFailures
		{
			get
			{
				return _validationFailures;
			}

			set
			{
				_validationFailures = value;
				NotifyPropertyChanged("ValidationFailures");
			}
		}

		public ICollectionView WarningsGroupedByID
		{
			get
			{
				if (_warningsGroupedByID != null)
					return _warningsGroupedByID;

				// Same grouping and labelling as ErrorsGroupedByID, applied to warnings, and
				// likewise cached on first read.
				_warningsGroupedByID = CollectionViewSource.GetDefaultView(ValidationFailures
					.Where(x => x.ResultLevel == ValidationResultLevel.Warning)
					.GroupBy(x => x.ID)
					.Select(x => new
					{
						Type = x.First().ID == x.First().RuleText ? x.First().ID : x.First().ID + " - " + x.First().RuleText,
						Items = x
					}));

				return _warningsGroupedByID;
			}
		}

		#endregion Properties

		#region Constructors

		public ValidationReport(ICdaDocument doc, SchematronResult result)
		{
			DocumentName = doc.Source;
			DocumentType = doc.Class;
			DocumentVersion = doc.DocumentVersion;

			// Document properties are set before loading so a skipped result still reports which
			// document it concerns.
			LoadResults(doc, result);
		}

		/// <summary>
		/// Used by FromMdhtJson, which fills the properties itself through an initializer.
		/// </summary>
		private ValidationReport()
		{

		}

		public ValidationReport(ICdaDocument doc, List<String> errors, List<String> warnings)
		{
			DocumentName = doc.Source;
			DocumentType = doc.Class;
			DocumentVersion = doc.DocumentVersion;

			// Each message serves as both ID and rule text, so the grouped views label it by the
			// message alone.
			ValidationFailures.AddRange(errors.Select(x => new ValidationItem(x, string.Empty, string.Empty, x, string.Empty, ValidationResultLevel.Error)));
			ValidationFailures.AddRange(warnings.Select(x => new ValidationItem(x, string.Empty, string.Empty, x, string.Empty, ValidationResultLevel.Warning)));
			HasErrors = ValidationFailures.Any(x => x.ResultLevel == ValidationResultLevel.Error);
		}

		#endregion Constructors

		#region Methods

		private List<IDisposable> ChildDisposables = new List<IDisposable>();

		public void Dispose()
		{
			// Exceptions from a child are swallowed so every remaining child is still disposed.
			foreach (IDisposable i in ChildDisposables ?? Enumerable.Empty<IDisposable>())
			{
				try
				{
					i.Dispose();
				}
				catch { }
			}
			// After this, ValidationFailures is null, and HasWarnings and the grouped views read
			// from it.
			ChildDisposables = null;
			SelectedItem = null;
			ValidationFailures = null;
			_errorsGroupedByID = null;
			_warningsGroupedByID = null;
		}

		public static ValidationReport FromMdhtJson(ICdaDocument doc, string json)
		{
			var report = new ValidationReport()
			{
				DocumentName = doc.Source,
				DocumentType = doc.Class,
				DocumentVersion = doc.DocumentVersion,
			};

			// Dynamic access expects a ccdaValidationResults array whose items carry type,
			// description and xPath.
			dynamic jObject = JToken.Parse(json);

			// The source XML and an xsi namespace manager are built once and shared by every item,
			// and each item also receives its result's xPath.
			var xd = new FlatXml(doc.SourceXml);
			var xnsm = new XmlNamespaceManager(xd.NameTable);
			xnsm.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");

			foreach (var jItem in jObject.ccdaValidationResults)
			{
				string type = jItem.type.ToString();
				string description = jItem.description.ToString();
				string xPath = jItem.xPath.ToString();
				// Strips a leading "Consol " so the description reads as the rule text alone.
				if (description.StartsWith("Consol "))
					description = description.Substring("Consol ".Length);

				// Error is tested first, so a type mentioning both words counts as an error; types
				// matching neither word are dropped.
				if (type.ContainsI("Error")) // Kind of word mushy and guessing at the datapoints we're getting back form MDHT
					report.ValidationFailures.Add(new ValidationItem(description, xPath, "", description, ValidationResultLevel.Error, xd, xnsm));
				else if (type.ContainsI("Warning")) // Kind of word mushy and guessing at the datapoints we're getting back form MDHT
					report.ValidationFailures.Add(new ValidationItem(description, xPath, "", description, ValidationResultLevel.Warning, xd, xnsm));
			}

			report.HasErrors = report.ValidationFailures.Any(x => x.ResultLevel == ValidationResultLevel.Error);
			return report;
		}

		public static ValidationReport GetNonValidatableReport(ICdaDocument doc)
		{
			// A null result already makes LoadResults mark validation as skipped; the initializer
			// sets the flag again regardless.
			return new ValidationReport(doc, null)
			{
				IsValidationSkipped = true,
			};
		}

		private void LoadResults(ICdaDocument doc, SchematronResult result)
		{
			// Skipped or absent results leave ValidationFailures empty and HasErrors false.
			if (result == null || result.ValidationWasSkipped)
			{
				IsValidationSkipped = true;
				return;
			}
			// The SVRL output is searched for failed asserts, and the source document gets its own
			// manager with cda and xsi prefixes for the items to use.
			XmlDocument resultDoc = new XmlDocument();
			resultDoc.LoadXml(result.SvrlDocument);
			XmlNamespaceManager resultNsm = new XmlNamespaceManager(resultDoc.NameTable);
			resultNsm.AddNamespace("svrl", "http://purl.oclc.org/dsdl/svrl");
			resultNsm.AddNamespace("cda", "urn:hl7-org:v3");

			XmlDocument sourceDoc = new XmlDocument();
			sourceDoc.LoadXml(doc.SourceXml);
			XmlNamespaceManager sourceNsm = new XmlNamespaceManager(sourceDoc.NameTable);
			sourceNsm.AddNamespace("cda", "urn:hl7-org:v3");
			sourceNsm.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");

			foreach (XmlNode node in resultDoc.SelectNodes("/svrl:schematron-output/svrl:failed-assert", resultNsm))
			{
				var id = node.Attr("id");
				var location = node.Attr("location");
				var test = node.Attr("test");
				var text = node.Child("svrl:text").InnerText;
				// SVRL lists each active-pattern before the asserts it produced, so the nearest
				// preceding active-pattern is the pattern whose id decides between error and
				// warning.
				var sibling = node.PreviousSibling;
				while (sibling != null && !sibling.LocalName.Equals("active-pattern"))
					sibling = sibling.PreviousSibling;
				string patternId = sibling.Attr("id");
				// IsErrorID decides per pattern: every failed assert under a pattern it accepts
				// becomes an Error, and all others become Warnings.
				ValidationResultLevel resultLevel = result.IsErrorID(patternId) ? ValidationResultLevel.Error : ValidationResultLevel.Warning;

				ValidationItem item = new ValidationItem(id, location, test, text, resultLevel, sourceDoc, sourceNsm);

				ValidationFailures.Add(item);
			}
			HasErrors = ValidationFailures.Any(x => x.ResultLevel == ValidationResultLevel.Error);
		}

		#endregion Methods
	}
}
