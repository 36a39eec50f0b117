/*
 * Implements a templated number box that keeps three forms of one number in step: NumericValue,
 * the coerced RawText string, and the Text of the template's txtRawNumber TextBox. When the user
 * types, TextChanged coerces the text, stores it in RawText, and _writeTextToValue parses and
 * clamps it into NumericValue. When NumericValue is set from outside, its handler calls
 * _writeValueToText, and _setText puts the formatted number into RawText and the TextBox. The
 * _noReenter flag is raised around each write one side makes to the other, so the matching handler
 * returns early instead of echoing the write back. Until OnApplyTemplate has found the template
 * parts, most handlers do nothing or only write RawText.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using RENSAVIO.Common.Util;

namespace RENSAVIO.Common.UI.Controls
{
	/// <summary>
	/// A control that's similar to NumericUpDown but doesn't have a fixed range.
	/// A FloatBox can accommodate positive and negative values within System.Double's range.
	/// It's also capable of restricting the number of decimal places that it allows.
	/// </summary>
	[TemplatePart(Name="txtRawNumber",Type=typeof(TextBox))]
	[TemplatePart(Name="btnUp",Type=typeof(Button))]
	[TemplatePart(Name="btnDown",Type=typeof(Button))]
	public class FloatBox:Control
	{
		public static readonly DependencyProperty ArrowButtonWidthProperty=
			DependencyProperty.Register("ArrowButtonWidth",typeof(double),typeof(FloatBox),new PropertyMetadata(18.0));

		public static readonly DependencyProperty ArrowFontSizeProperty=
			DependencyProperty.Register("ArrowFontSize",typeof(double),typeof(FloatBox),new PropertyMetadata(6.0));

		public static readonly DependencyProperty DecimalPlacesProperty=
			DependencyProperty.Register("DecimalPlaces",typeof(int),typeof(FloatBox),
				new PropertyMetadata(0,_handleDecimalPlacesChanged,_coerceDecimalPlaces));

		public static readonly DependencyProperty IncrementValueProperty=
			DependencyProperty.Register("IncrementValue",typeof(double),typeof(FloatBox),new PropertyMetadata(1.0));

		public static readonly DependencyProperty IsValidProperty=
			DependencyProperty.Register("IsValid",typeof(bool),typeof(FloatBox),new PropertyMetadata(true));

		public static readonly DependencyProperty MaxValueProperty=
			DependencyProperty.Register("MaxValue",typeof(double),typeof(FloatBox),
				new PropertyMetadata(double.MaxValue,_handleMinMaxValueChanged));

		public static readonly DependencyProperty MinValueProperty=
			DependencyProperty.Register("MinValue",typeof(double),typeof(FloatBox),
				new PropertyMetadata(double.MinValue,_handleMinMaxValueChanged));

		public static readonly DependencyProperty MouseWheelAdjustsValueProperty=
			DependencyProperty.Register("MouseWheelAdjustsValue",typeof(bool),typeof(FloatBox),new PropertyMetadata(false,_handleMouseWheelAdjustsValueChanged));

		/// <summary>
		/// Binds two-way by default and pushes to the source on every change. _writeTextToValue
		/// sets it on each accepted keystroke, so a bound source sees every intermediate number the
		/// user types.
		/// </summary>
		public static readonly DependencyProperty NumericValueProperty=
			DependencyProperty.Register("NumericValue",typeof(double),typeof(FloatBox),
				new FrameworkPropertyMetadata(0.0,_handleNumericValueChanged) {
					BindsTwoWayByDefault=true,
					DefaultUpdateSourceTrigger=UpdateSourceTrigger.PropertyChanged
				});

		public static readonly DependencyProperty RawTextProperty=
			DependencyProperty.Register("RawText",typeof(string),typeof(FloatBox),
				new PropertyMetadata("0",_handleRawTextChanged,_coerceRawText));

		public static readonly DependencyProperty ShowArrowButtonsProperty=
			DependencyProperty.Register("ShowArrowButtons",typeof(bool),typeof(FloatBox),new PropertyMetadata(true));

		public static readonly DependencyProperty ValidationMessageProperty=
			DependencyProperty.Register("ValidationMessage",typeof(string),typeof(FloatBox),new PropertyMetadata((PropertyChangedCallback)null));

		/// <summary>
		/// Editing and navigation keys that PreviewKeyDown passes through untouched. Digit keys are
		/// checked separately, and any other key not handled there, such as a letter or minus, is
		/// swallowed.
		/// </summary>
		private static readonly Key[] AllowedKeys={ Key.Left,Key.Right,Key.Delete,Key.Back,Key.End,Key.Home,Key.Tab,Key.Return,Key.Escape };

		private Button _btnDown;
		private Button _btnUp;

		//because we need to write and read changes to NumberProperty and TextProperty, let's keep
		//an eye on recursion happening between them by using this bool. We can set this to true 
		//whenever a property-change callback needs to set a property without reentering itself.
		private bool _noReenter;
		private TextBox _txtRawNumber;

		static FloatBox()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(FloatBox),
				new FrameworkPropertyMetadata(typeof(FloatBox)));
		}

		public double ArrowButtonWidth
		{
			get { return (double)GetValue(ArrowButtonWidthProperty); }
			set { SetValue(ArrowButtonWidthProperty,value); }
		}

		public double ArrowFontSize
		{
			get { return (double)GetValue(ArrowFontSizeProperty); }
			set { SetValue(ArrowFontSizeProperty,value); }
		}

		/// <summary>
		/// The number of decimal places to which we limit RawText and NumericValue. If this
		/// property is set to zero, no decimals are allowed. If set to a negative number, no decimals are allowed.
		/// If NumericValue has fewer decimals than this number, trailing zeroes will be added until the
		/// number of decimals matches this number.
		/// </summary>
		public int DecimalPlaces
		{
			get { return (int)GetValue(DecimalPlacesProperty); }
			set { SetValue(DecimalPlacesProperty,value); }
		}

		public string FormatString { get; private set; } = "0";

		/// <summary>
		/// Buttons and Up/Down arrows will increment the displayed value by this amount.
		/// </summary>
		public double IncrementValue
		{
			get { return (double)GetValue(IncrementValueProperty); }
			set { SetValue(IncrementValueProperty,value); }
		}

		public bool IsValid
		{
			get { return (bool)GetValue(IsValidProperty); }
			private set { SetValue(IsValidProperty,value); }
		}

		public double MaxValue
		{
			get { return (double)GetValue(MaxValueProperty); }
			set { SetValue(MaxValueProperty,value); }
		}

		public double MinValue
		{
			get { return (double)GetValue(MinValueProperty); }
			set { SetValue(MinValueProperty,value); }
		}

		public bool MouseWheelAdjustsValue
		{
			get { return (bool)GetValue(MouseWheelAdjustsValueProperty); }
			set { SetValue(MouseWheelAdjustsValueProperty,value); }
		}

		public double NumericValue
		{
			get { return (double)GetValue(NumericValueProperty); }
			set { SetValue(NumericValueProperty,value); }
		}

		public string RawText
		{
			get { return (string)GetValue(RawTextProperty); }
			set { SetValue(RawTextProperty,value); }
		}

		public bool ShowArrowButtons
		{
			get { return (bool)GetValue(ShowArrowButtonsProperty); }
			set { SetValue(ShowArrowButtonsProperty,value); }
		}

		/// <summary>
		/// Describes why this control is currently invalid,
		/// or null if the control is valid.
		/// </summary>
		public string ValidationMessage
		{
			get { return (string)GetValue(ValidationMessageProperty); }
			private set { SetValue(ValidationMessageProperty,value); }
		}

		/// <summary>
		/// Order matters. Handlers are removed from the previous template's parts before the
		/// references are replaced, then attached to the new parts. Only then is the current
		/// NumericValue written into the new TextBox and the button states set.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			_revokeHandlers();
			_loadReferences();
			_applyHandlers();
			_writeValueToText();
			_setButtonEnableStates();
		}

		/// <summary>
		/// Negative counts become 0, so the format and truncation code never see a negative number
		/// of places.
		/// </summary>
		private static object _coerceDecimalPlaces(DependencyObject d,object baseValue)
		{
			if(baseValue==null) return 0;
			int i=(int)baseValue;
			if(i<0) return 0;
			return i;
		}

		/// <summary>
		/// Turns any text into an acceptable RawText. Decimals past DecimalPlaces are cut, not
		/// rounded: with 2 places "4.2345" becomes "4.23", and with 0 places "4.7" becomes "4". A
		/// lone "." becomes "0.", and zero values such as "0.00" are kept as typed. A trailing
		/// period survives unless the number equals MaxValue, so "5." stays "5.". Other numbers are
		/// reformatted with FormatString, and unparsable text falls back to the default "0".
		/// </summary>
		private static object _coerceRawText(DependencyObject d,object baseValue)
		{
			var me=(FloatBox)d;
			string s=baseValue?.ToString()??"";

			// Enforce maximum allowed number of decimals
			int pos=s.IndexOf('.');
			if(pos!=-1) {
				int maxDecimals=me.DecimalPlaces;

				if(maxDecimals==0) s=s.Substring(0,pos);
				else {
					var num=s.Length-pos-1;
					var diff=num-maxDecimals;
					if(diff>0) s=s.Substring(0,pos+maxDecimals+1);
				}
			}

			// This first check is because TryParse() will return 0 for the string ".", and we don't want to return "0." if the user only typed a decimal.
			if(s==".") return "0.";
			double val;
			if(double.TryParse(s,NumberStyles.Float|NumberStyles.AllowThousands,CultureInfo.InvariantCulture,out val)) {
				if(val==0) return s; // Leaving single "0" and zeroes after a decimal to the user
				if(s.EndsWith(".")&&!Equals(val,me.MaxValue)) return val.ToString(me.FormatString,CultureInfo.InvariantCulture)+"."; // Restoring decimal after TryParse removed it, but not if maxvalue
				return val.ToString(me.FormatString,CultureInfo.InvariantCulture);
			}

			// não é um número
			return RawTextProperty.DefaultMetadata.DefaultValue;
		}

		private static void _handleDecimalPlacesChanged(DependencyObject d,DependencyPropertyChangedEventArgs e)
		{
			var me=(FloatBox)d;
			// The number of # marks sets how many decimals ToString may show, and no zeroes are
			// padded: 2 places gives "0.##", and the plain "0" format shows 2.6 as "3".
			int newVal=(int)e.NewValue;

			// Update display format string
			me.FormatString=newVal==0? "0" : "0."+new string('#',newVal); //max decimals displayed will be whatever number of #s we add here

			// Before the template is applied there is no TextBox to rewrite; the new format is
			// used the next time text is written.
			if(me._txtRawNumber!=null) me._writeValueToText();
		}

		private static void _handleMinMaxValueChanged(DependencyObject d,DependencyPropertyChangedEventArgs e)
		{
			var me=(FloatBox)d;
			me._setButtonEnableStates();
		}

		private static void _handleMouseWheelAdjustsValueChanged(DependencyObject d,DependencyPropertyChangedEventArgs e)
		{
			var me=(FloatBox)d;
			if(me._txtRawNumber==null) return;

			var b=(bool)e.NewValue;
			// _applyHandlers also attaches the wheel handler, and the handler checks
			// MouseWheelAdjustsValue itself, so wheel stepping happens only while the flag is
			// true.
			me._txtRawNumber.PreviewMouseWheel-=me._txtRawNumber_PreviewMouseWheel;
			if(b) me._txtRawNumber.PreviewMouseWheel+=me._txtRawNumber_PreviewMouseWheel;
		}

		private static void _handleNumericValueChanged(DependencyObject d,DependencyPropertyChangedEventArgs e)
		{
			var me=(FloatBox)d;
			// Before the template exists only RawText can hold the number, and _setText writes it
			// with reentry blocked.
			if(me._txtRawNumber==null) { //stringify and set directly to Text property
				if(e.NewValue!=null) {
					try {
						var val=(double)e.NewValue;
						me._setText(val.ToString(me.FormatString,CultureInfo.InvariantCulture));
					} catch { } //empty catch does nothing if cast fails (may happen during init)
				}
				return;
			}

			// A raised flag means this change came from parsing the user's text, and rewriting the
			// text now would reformat it under the caret.
			if(me._noReenter) return; //cancel if we don't intend to reenter this handler

			// clear out any leftover error states
			me._clearErrors();
			// set the text & enable states accordingly
			me._writeValueToText();
			me._setButtonEnableStates();
		}

		private static void _handleRawTextChanged(DependencyObject d,DependencyPropertyChangedEventArgs e)
		{
			var me=(FloatBox)d;
			// Acts only on RawText set from outside, such as through a binding, because internal
			// writes raise _noReenter first. The text is parsed into NumericValue and then copied
			// into the TextBox.
			if(me._txtRawNumber==null||me._noReenter) return; //don't do anything with the control until it's been instantiated

			//clear out any leftover error states
			me._clearErrors();
			//set the value & enable states accordingly
			me._writeTextToValue();
			me._txtRawNumber.Text=me.RawText;
			me._setButtonEnableStates();
		}

		private void _applyHandlers()
		{
			_btnUp.Click+=_btnUp_Click;
			_btnDown.Click+=_btnDown_Click;
			_txtRawNumber.PreviewKeyDown+=_txtRawNumber_PreviewKeyDown;
			_txtRawNumber.PreviewMouseWheel+=_txtRawNumber_PreviewMouseWheel;
			_txtRawNumber.MouseDoubleClick+=_txtRawNumber_MouseDoubleClick;
			_txtRawNumber.GotFocus+=_txtRawNumber_GotFocus;
			_txtRawNumber.PreviewMouseDown+=_txtRawNumber_PreviewMouseDown;
			_txtRawNumber.TextChanged+=_txtRawNumber_TextChanged;
		}

		private void _btnDown_Click(object sender,RoutedEventArgs e)
		{
			_decrementValue();
			_caretIndexToEndOfText();
			_setButtonEnableStates();
		}

		private void _btnUp_Click(object sender,RoutedEventArgs e)
		{
			_incrementValue();
			_caretIndexToEndOfText();
			_setButtonEnableStates();
		}

		private void _caretIndexToEndOfText() { _txtRawNumber.CaretIndex=_txtRawNumber.Text.Length+1; }

		/// <returns>False if we successfully clamped a value. True otherwise.</returns>
		private bool _clampValue(double input,out double output)
		{
			// Returns true when the input was outside the range and was replaced: with MaxValue
			// 10, an input of 12 gives 10 and true, and 5 gives 5 and false.
			if(input>MaxValue) output=MaxValue;
			else if(input<MinValue) output=MinValue;
			else {
				output=input;
				return false;
			}
			return true;
		}

		private void _clearErrors()
		{
			IsValid=true;
			ValidationMessage=null;
		}

		private void _decrementValue()
		{
			double valRaw=NumericValue;
			double valChange=IncrementValue;

			if(double.IsNaN(valRaw)) return; //abort on NaN

			try {
				// Steps stop at the bound instead of passing it: with MinValue 0, value 0.5 and
				// increment 1, the result is 0. Setting NumericValue already rewrites the text
				// through its change handler, and the call below writes it again in the current
				// format.
				if(valRaw-valChange<MinValue) NumericValue=MinValue; //constrain value to MIN
				else NumericValue-=valChange;
			} catch(ArithmeticException) {
				NumericValue=MinValue;
			}

			_writeValueToText();
		}

		private void _incrementValue()
		{
			double valRaw=NumericValue;
			double valChange=IncrementValue;

			if(double.IsNaN(valRaw)) return; //abort on NaN

			try {
				// Mirrors _decrementValue against MaxValue: with MaxValue 10, value 9.5 and
				// increment 1, the result is 10.
				if(valRaw+valChange>MaxValue) NumericValue=MaxValue; //constrain value to MAX
				else NumericValue+=valChange;
			} catch(ArithmeticException) {
				NumericValue=MaxValue;
			}

			_writeValueToText();
		}

		private void _loadReferences()
		{
			_btnUp=(Button)Template.FindName("btnUp",this);
			_btnDown=(Button)Template.FindName("btnDown",this);
			_txtRawNumber=(TextBox)Template.FindName("txtRawNumber",this);
		}

		private void _revokeHandlers()
		{
			if(_btnUp!=null) _btnUp.Click-=_btnUp_Click;
			if(_btnDown!=null) _btnDown.Click-=_btnDown_Click;
			if(_txtRawNumber!=null) {
				_txtRawNumber.PreviewKeyDown-=_txtRawNumber_PreviewKeyDown;
				_txtRawNumber.PreviewMouseWheel-=_txtRawNumber_PreviewMouseWheel;
				_txtRawNumber.MouseDoubleClick-=_txtRawNumber_MouseDoubleClick;
				_txtRawNumber.GotFocus-=_txtRawNumber_GotFocus;
				_txtRawNumber.PreviewMouseDown-=_txtRawNumber_PreviewMouseDown;
			}
		}

		private void _setButtonEnableStates()
		{
			if(_btnDown==null||_btnUp==null) return;
			// Values are compared after Math.Round, so a button disables within rounding distance
			// of its bound: with MinValue 0, a value of 0.4 rounds to 0 and disables Down.
			_btnDown.IsEnabled=!(Math.Round(NumericValue)==Math.Round(MinValue));
			_btnUp.IsEnabled=!(Math.Round(NumericValue)==Math.Round(MaxValue));
		}

		private void _setText(string value,bool selectAll=false)
		{
			//this method is called by the property handler for NumericValue, and it calls the property
			//handler for RawText (the setter).  We want to filter out unnecessary "Set" calls
			//in the RawText property handler without preventing the user from typing into the box.
			//This variable is used to limit the number of times we set RawText.
			try {
				// The raised flag makes both the RawText change handler and the TextBox's
				// TextChanged handler return early, so this write does not loop back into parsing.
				// RawText is coerced when set, while the TextBox receives value exactly as given.
				_noReenter=true;
				RawText=value;

				if(_txtRawNumber!=null) {
					// A caret that sat at the end before the write moves to the new end, so
					// further typing keeps appending.
					bool atEnd=_txtRawNumber.CaretIndex==(_txtRawNumber.Text??"").Length;
					_txtRawNumber.Text=value;
					if(selectAll) _txtRawNumber.SelectAll();
					else if(atEnd) _caretIndexToEndOfText();
				}
			} finally {
				_noReenter=false;
			}
		}

		private void _txtRawNumber_GotFocus(object sender,RoutedEventArgs e)
		{
			// Any gain of focus selects the whole number, so the next keystroke replaces it.
			_txtRawNumber.SelectAll();
			e.Handled=true; //we don't actually want the text box to handle this event
		}

		private void _txtRawNumber_MouseDoubleClick(object sender,MouseButtonEventArgs e)
		{
			_txtRawNumber.SelectAll();
		}

		private void _txtRawNumber_PreviewKeyDown(object sender,KeyEventArgs e)
		{
			if(((int)e.Key>=(int)Key.D0&&(int)e.Key<=(int)Key.D9)||((int)e.Key>=(int)Key.NumPad0&&(int)e.Key<=(int)Key.NumPad9)||AllowedKeys.Contains(e.Key)) e.Handled=false; //if we've used a number key or an allowed key, it's ok
			else if(e.Key==Key.A&&(Keyboard.IsKeyDown(Key.LeftCtrl)||Keyboard.IsKeyDown(Key.RightCtrl))) e.Handled=false; //we always want to allow CTRL+A (select all)
			else {
				switch(e.Key) {
					case Key.Up:
						_incrementValue();
						_caretIndexToEndOfText();
						e.Handled=true;
						break;
					case Key.Down:
						_decrementValue();
						_caretIndexToEndOfText();
						e.Handled=true;
						break;
					default:
						// A period is accepted only when RawText has none yet, or when the whole
						// text is selected and the keystroke will replace it.
						if((e.Key==Key.OemPeriod||e.Key==Key.Decimal)&&(!(RawText?.Contains(".")??false)||_txtRawNumber.SelectedText==_txtRawNumber.Text)) e.Handled=false;
						else e.Handled=true; //cancel everything else
						break;
				}
			}
		}

		private void _txtRawNumber_PreviewMouseDown(object sender,MouseButtonEventArgs e)
		{
			// The first click into an unfocused box focuses it with everything selected and
			// swallows the click, so caret placement does not clear the selection. Later clicks
			// behave normally.
			if(_txtRawNumber.IsFocused) return; //przepuszczać normalny event
			_txtRawNumber.SelectAll();
			_txtRawNumber.Focus();
			e.Handled=true; //anuluje event WPF
		}

		private void _txtRawNumber_PreviewMouseWheel(object sender,MouseWheelEventArgs e)
		{
			if(!MouseWheelAdjustsValue) return;

			// Scrolling down gives a negative Delta and steps down, and scrolling up steps up. The
			// event is marked handled so it does not bubble further.
			if(e.Delta<0) _decrementValue();
			else if(e.Delta>0) _incrementValue();

			_caretIndexToEndOfText();

			e.Handled=true;
		}

		/// <summary>
		/// This is a coercive event handler in that we are modifying the user's input here.
		/// If NOT coercing, this event would fire AFTER the TextProperty has already been changed in the textbox.
		/// </summary>
		private void _txtRawNumber_TextChanged(object sender,TextChangedEventArgs e)
		{
			if(_noReenter) return; //ignore weird stuff happening inside _setText()

			// Example with 2 decimal places: typing makes the text "4.2345", which coerces to
			// "4.23". The two differ, so _setText puts "4.23" into both RawText and the TextBox
			// before the value is parsed.
			string Val=(string)_coerceRawText(this,_txtRawNumber.Text);
			if(Val!=_txtRawNumber.Text) {
				_setText(Val);  //set control Text property to match TextProperty's new value, if something's been coerced
			} else {
				// Don't set NumericValue until we're done coercing the value. Otherwise we might set the value as "4.2345" before coercing it to "4.23"
				_noReenter=true;
				// Text already in coerced form goes into RawText with reentry blocked, so
				// _handleRawTextChanged does not write it back into the TextBox mid-edit.
				RawText=Val;
				_noReenter=false;
			}

			_writeTextToValue();
		}

		private void _writeTextToValue()
		{
			string text=RawText;
			bool txtCoerced=false;

			//truncate extra decimals
			int dec=text.IndexOf('.');
			// A trailing period, as in "5.", is left alone, and TryParse still reads the text as
			// 5.
			if(dec!=-1&&dec!=text.Length-1) {
				int decLen=text.Substring(dec+1).Length;
				int excess=decLen-DecimalPlaces;
				if(excess>0) {
					// The extra decimals are cut, not rounded, as in _coerceRawText: "1.239" with
					// 2 places becomes "1.23".
					text=text.Substring(0,dec+DecimalPlaces+1);
					txtCoerced=true;
				}
			}

			double val;
			if(double.TryParse(text,NumberStyles.Float|NumberStyles.AllowThousands,CultureInfo.InvariantCulture,out val)) {
				var clamped=_clampValue(val,out val);
				try {
					// NumericValue is set with reentry blocked so its change handler does not
					// reformat the text the user is still typing.
					try { _noReenter=true;
						NumericValue=val;
					} catch(Exception ex) {
						IsValid=false;
						ValidationMessage="Error writing text ('"+text+"') to value: "+ex.Message;
					}
				} finally {
					_noReenter=false;
				}
				// Reset the text if TryParse stripped leading zeroes
				if(clamped||text.StartsWith("0")&&text.Length!=1&&text[1]!='.') {
					_writeValueToText();
					if(clamped) _txtRawNumber.SelectAll();
					return;
				}
			} else {
				// The last good NumericValue is kept. IsValid and ValidationMessage report the
				// problem until the next change clears them.
				IsValid=false;
				ValidationMessage="Cannot parse text into number: '"+text+"'";
			}

			// Truncated text is replaced by the formatted stored value, so the box shows what was
			// actually stored.
			if(txtCoerced) _writeValueToText();
		}

		private void _writeValueToText()
		{
			double numVal=NumericValue;
			string rawVal=RawText;
			var cursorPosition=_txtRawNumber.CaretIndex;
			bool atEnd=cursorPosition==rawVal.Length;
			// For NaN the current RawText is written back unchanged instead of being formatted.
			if(!double.IsNaN(numVal)) try {
					rawVal=numVal.ToString(FormatString,CultureInfo.InvariantCulture);
				} catch(Exception ex) {
					IsValid=false;
					ValidationMessage=string.Format("Error stringifying value '{0}': {1}",numVal,ex.Message);
					return;
				}

			try {
				_noReenter=true;
				_setText(rawVal);
			} finally {
				_noReenter=false;
			}
		}
	}
}
