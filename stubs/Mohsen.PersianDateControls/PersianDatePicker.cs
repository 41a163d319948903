/*
 * Stand-in for the Persian date picker control (the library is not served here). A text box for a
 * day in the Persian calendar: Text and SelectedDate follow each other, typed text such as
 * "1403/5/7" becomes the SelectedDate (null when the text is not a day) and a SelectedDate set in
 * code shows as yyyy/MM/dd. No calendar pop-up.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Mohsen.PersianDateControls
{
    public class PersianDatePicker : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(PersianDatePicker), new PropertyMetadata("", OnTextChanged));

        public static readonly DependencyProperty SelectedDateProperty = DependencyProperty.Register(
            nameof(SelectedDate), typeof(PersianDate), typeof(PersianDatePicker), new PropertyMetadata(null, OnSelectedDateChanged));

        // Set while one property is being updated from the other, so the change does not come back.
        private bool syncing;

        public PersianDatePicker()
        {
            var box = new TextBox();
            box.SetBinding(TextBox.TextProperty, new Binding(nameof(Text)) { Source = this, Mode = BindingMode.TwoWay });
            Content = box;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public PersianDate SelectedDate
        {
            get => (PersianDate)GetValue(SelectedDateProperty);
            set => SetValue(SelectedDateProperty, value);
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (PersianDatePicker)d;
            if (picker.syncing) return;
            picker.syncing = true;
            picker.SelectedDate = PersianDate.TryParse((string)e.NewValue, out var date) ? date : null;
            picker.syncing = false;
        }

        private static void OnSelectedDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (PersianDatePicker)d;
            if (picker.syncing) return;
            picker.syncing = true;
            picker.Text = ((PersianDate)e.NewValue)?.ToString() ?? "";
            picker.syncing = false;
        }
    }
}
