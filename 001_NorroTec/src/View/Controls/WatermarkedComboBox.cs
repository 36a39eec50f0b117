/*
 * A combo box that keeps a DisplayingWatermark flag for a style or template to bind to, so
 * placeholder text can be shown. The flag turns on when the selection empties or when Text becomes
 * null or empty. Otherwise it takes the value of PermanentWatermark, so a permanent watermark
 * stays even after an item is chosen. All four dependency properties are registered once in the
 * static constructor, which also sets the default style key to this class so WPF looks up a style
 * keyed to it.
 */
using System.Windows;
using System.Windows.Controls;

namespace NorroTec.View.Controls
{
    public class WatermarkedComboBox : ComboBox
    {
        #region Fields
        public static readonly DependencyProperty DisplayingWatermarkProperty;
        public static readonly DependencyProperty PermanentWatermarkProperty;
        public static readonly DependencyProperty TextProperty;
        public static readonly DependencyProperty WatermarkTextProperty;
        #endregion

        #region Constructors
        static WatermarkedComboBox()
        {
            // Starts as true because nothing is selected when the control is created.
            DisplayingWatermarkProperty = DependencyProperty.Register("DisplayingWatermark", typeof(bool), typeof(WatermarkedComboBox), new PropertyMetadata(true));
            PermanentWatermarkProperty = DependencyProperty.Register("PermanentWatermark", typeof(bool), typeof(WatermarkedComboBox), new PropertyMetadata(false));
            // Registered apart from ComboBox's own Text, so setting it does not change the
            // editable text, and only changes to this property reach _onTextChanged.
            TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(WatermarkedComboBox), new PropertyMetadata("No Item Selected", _onTextChanged));
            WatermarkTextProperty = DependencyProperty.Register("WatermarkText", typeof(string), typeof(WatermarkedComboBox), new PropertyMetadata("No Item Selected"));
            // Without this, the control would use the plain ComboBox style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WatermarkedComboBox), new FrameworkPropertyMetadata(typeof(WatermarkedComboBox)));
        }


        #endregion

        #region Public Properties
        public bool DisplayingWatermark
        {
            get
            {
                return (bool)GetValue(DisplayingWatermarkProperty);
            }
            set
            {
                SetValue(DisplayingWatermarkProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the combobox should always display a watermark or not, default is false
        /// 
        /// Note:  If PermanentWatermark is set to be false this can be overridden by setting SelectedIndex back to -1.
        /// </summary>
        public bool PermanentWatermark
        {
            get
            {
                return (bool)GetValue(PermanentWatermarkProperty);
            }
            set
            {
                SetValue(PermanentWatermarkProperty, value);
            }
        }

        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        public string WatermarkText
        {
            get
            {
                return (string)GetValue(WatermarkTextProperty);
            }
            set
            {
                SetValue(WatermarkTextProperty, value);
            }
        }
        #endregion

        #region Protected Methods
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // The base runs first, so selection state is current before the flag is set.
            base.OnSelectionChanged(e);
            // No added items means the selection was cleared, for example by setting SelectedIndex
            // back to -1.
            if (e.AddedItems.Count == 0)
                DisplayingWatermark = true;
            else
                DisplayingWatermark = PermanentWatermark;
        }
        #endregion

        #region Private Methods
        private static void _handleTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs only when Text actually changes, so the non-empty default never calls it; the flag
        /// keeps its own default of true until Text is set.
        /// </summary>
        private static void _onTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = ((WatermarkedComboBox)d);
            // Null and empty are treated alike; any other text shows the watermark only while
            // PermanentWatermark is on.
            if (string.IsNullOrEmpty(e.NewValue as string))
                item.DisplayingWatermark = true;
            else
                item.DisplayingWatermark = item.PermanentWatermark;
        }
        #endregion
    }
}
