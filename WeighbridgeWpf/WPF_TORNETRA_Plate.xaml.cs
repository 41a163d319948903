/*
 * Builds a plate from four boxes: two digits, a letter, three digits and a region. Digit keys
 * become Persian digits in code and letter keys become plate letters. Each digit box's TextChanged
 * handler moves focus on once the box is full, and the letter box's key handler does the same, so
 * focus runs One, Tow, There, For and back to One. Each of these marks its slot in _allcheangTxt,
 * and Cheangtext raises AnyTextChanged once all four slots are marked. PlateText reads and writes
 * the whole plate as one string and pushes each write onto that box's dispatcher.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MethodInvoker = System.Windows.Forms.MethodInvoker;

namespace WeighbridgeWpf;

/// <summary>
/// Interaction logic for WPF_TORNETRA_Plate.xaml
/// </summary>
public partial class WPF_TORNETRA_Plate
{
    public WPF_TORNETRA_Plate()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Raised only by Cheangtext, and only when all four fields are marked complete and
    /// ControlPlate.ControlPleat accepts the joined text, not on every keystroke.
    /// </summary>
    public event EventHandler AnyTextChanged;


    /// <summary>
    /// Digit mode for the letter field, toggled by Btn_Check. When it is false, digit keys pressed
    /// in PleatPartTow are ignored.
    /// </summary>
    private bool IsInputDigit = false;

    private bool _readOnly;

    /// <summary>
    /// Applies to all four boxes together; TextBoxes_KeyPress reads each box's IsReadOnly because
    /// it writes Text in code, which IsReadOnly alone does not block.
    /// </summary>
    public bool ReadOnly
    {
        get { return _readOnly; }
        set
        {
            _readOnly = value;
            PleatPartOne.IsReadOnly =
                PleatPartTow.IsReadOnly =
                    PleatPartThere.IsReadOnly =
                        PleatPartFor.IsReadOnly = _readOnly;
        }
    }

    /// <summary>
    /// One completion flag per field, in order One, Tow, There, For. Slot 1 is set only by
    /// platepart_Tow_KeyPress, so assigning PlateText alone never raises the event unless a letter
    /// key was pressed earlier.
    /// </summary>
    private bool[] _allcheangTxt = new bool[4];

    public string PlateText
    {
        get
        {
            // Swaps the three-character "الف" for the single "ا" so the result keeps a fixed
            // layout of 2 + 1 + 3 + 2 = 8 characters, which is the layout the setter slices.
            return PleatPartTow.Text == "الف"
                ? $"{PleatPartOne.Text}{"ا"}{PleatPartThere.Text}{PleatPartFor.Text}"
                : $"{PleatPartOne.Text}{PleatPartTow.Text}{PleatPartThere.Text}{PleatPartFor.Text}";
        }
        set
        {
            // Null becomes empty, so short input falls through to the defaults below and never
            // reaches Substring.
            var plate = value;
            plate = string.IsNullOrEmpty(plate) ? string.Empty : plate;
            // Each slice is taken only if the string is long enough. For example "12ب34567" gives
            // "12", "ب", "345", "67" before conversion, while "12ب" keeps its first two parts and
            // gets the zero defaults for parts three and four.
            var part_1 = plate.Length >= 2 ? ControlPlate.ToFaNumber(plate.Substring(0, 2)) : "۰۰";
            var part_2 = plate.Length >= 3 ? ControlPlate.ToFaNumber(plate.Substring(2, 1)) : "?";
            var part_3 = plate.Length >= 6 ? ControlPlate.ToFaNumber(plate.Substring(3, 3)) : "۰۰۰";
            var part_4 = plate.Length >= 8 ? ControlPlate.ToFaNumber(plate.Substring(6, 2)) : "۰۰";
            // Called from another thread, the assignment is sent to the UI thread with
            // Dispatcher.Invoke, which waits for it to finish; the WinForms MethodInvoker only
            // serves as the delegate type.
            if (!PleatPartOne.Dispatcher.CheckAccess()) // other thread
            {
                PleatPartOne.Dispatcher.Invoke(new MethodInvoker(() => { PleatPartOne.Text = part_1; }));
            }
            else
            {
                PleatPartOne.Text = part_1;
            }

            if (!PleatPartTow.Dispatcher.CheckAccess()) // other thread
            {
                PleatPartTow.Dispatcher.Invoke(new MethodInvoker(() =>
                {
                    // Reverses the getter's shortening, so a plate read from PlateText and written
                    // back shows "الف" again.
                    if (part_2 == "ا")
                        PleatPartTow.Text = "الف";
                    else
                        PleatPartTow.Text = part_2;
                }));
            }
            else
            {
                if (part_2 == "ا")
                    PleatPartTow.Text = "الف";
                else
                    PleatPartTow.Text = part_2;
            }

            if (!PleatPartThere.Dispatcher.CheckAccess()) // other thread
            {
                PleatPartThere.Dispatcher.Invoke(new MethodInvoker(() => { PleatPartThere.Text = part_3; }));
            }
            else
            {
                PleatPartThere.Text = part_3;
            }

            if (!PleatPartFor.Dispatcher.CheckAccess()) // other thread
            {
                PleatPartFor.Dispatcher.Invoke(new MethodInvoker(() => { PleatPartFor.Text = part_4; }));
            }
            else
            {
                PleatPartFor.Text = part_4;
            }

            // Each Text assignment above has already fired that box's TextChanged handler, which
            // may have marked slots and moved focus before this check runs. The check reads the
            // boxes, so it runs on their thread too.
            if (!PleatPartFor.Dispatcher.CheckAccess()) // other thread
            {
                PleatPartFor.Dispatcher.Invoke(new MethodInvoker(Cheangtext));
            }
            else
            {
                Cheangtext();
            }
        }
    }

    /// <summary>
    /// Joins the four boxes as shown, so a "الف" letter stays in its three-character form here,
    /// unlike in PlateText.
    /// </summary>
    private void Cheangtext()
    {
        var text = PleatPartOne?.Text + PleatPartTow?.Text + PleatPartThere?.Text + PleatPartFor?.Text;
        var codPlate = ControlPlate.CodPlaetConvert(text);
        if (ControlPlate.ControlPleat(text) && !_allcheangTxt.Contains(false))
        {
            // Clears all flags so that every field must be completed again before the next event.
            _allcheangTxt = new bool[4];
            AnyTextChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// In digit mode, a letter entered into this field turns the mode off once
    /// ControlPlate.ToEnglishNumber's result holds no digit; Btn_Check's colour is not updated
    /// here.
    /// </summary>
    private void PleatPartTow_TextChanged(object sender, TextChangedEventArgs e)
    {
        var c = ControlPlate.ToEnglishNumber(PleatPartTow?.Text);
        if (IsInputDigit)
        {
            IsInputDigit = c.Any(char.IsDigit);
        }
    }

    /// <summary>
    /// Puts focus back on a digit box whose length is wrong (2, 3 or 2 characters). If
    /// ControlPlate.ToEnglishNumber throws on the box's text, it resets that box to converted
    /// zeros and selects it for retyping.
    /// </summary>
    private void Validated(object sender)
    {
        var textBox = (TextBox)sender;
        if (textBox == PleatPartFor || textBox == PleatPartOne)
            if (textBox.Text.Length != 2)
            {
                textBox.Focus();
            }

        if (textBox == PleatPartThere)
            if (textBox.Text.Length != 3)
            {
                textBox.Focus();
            }

        try
        {
            _ = ControlPlate.ToEnglishNumber(textBox.Text);
        }
        catch
        {
            // PleatPartTow has no default here; it only gets focus and selection.
            if (textBox == PleatPartOne)
            {
                textBox.Text = ControlPlate.ToFaNumber("00");
            }
            else if (textBox == PleatPartThere)
            {
                textBox.Text = ControlPlate.ToFaNumber("000");
            }
            else if (textBox == PleatPartFor)
            {
                textBox.Text = ControlPlate.ToFaNumber("00");
            }

            textBox.Focus();
            textBox.SelectAll();
        }
    }

    private void PleatPartThere_TextChanged(object sender, TextChangedEventArgs e)
    {
        // A field counts as complete only when full and free of any zero, Persian or ASCII. For
        // example "۱۲۳" moves on to the region box, while "۱۰۳" keeps focus here.
        if (PleatPartThere.Text.Length >= 3 && (!PleatPartThere.Text.Contains("۰") && !PleatPartThere.Text.Contains("0")))
        {
            PleatPartFor?.Focus();
            PleatPartFor?.SelectAll();
            _allcheangTxt[2] = true;
            Cheangtext();
        }
    }

    private void PleatPartFor_TextChanged(object sender, TextChangedEventArgs e)
    {
        // A region code may end in zero, as 10 or 20 do, but never starts with one.
        if (PleatPartFor.Text.Length >= 2 && (!PleatPartFor.Text.StartsWith("۰") && !PleatPartFor.Text.StartsWith("0")))
        {
            // The region box wraps focus back to the first box instead of leaving the control.
            PleatPartOne.Focus();
            PleatPartOne.SelectAll();
            _allcheangTxt[3] = true;
            Cheangtext();
        }
    }

    private void PleatPartOne_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Same completion rule as the other digit boxes: "۲۳" moves to the letter box, "۲۰" does
        // not.
        if (PleatPartOne.Text.Length >= 2 && (!PleatPartOne.Text.Contains("۰") && !PleatPartOne.Text.Contains("0")))
        {
            PleatPartTow?.Focus();
            PleatPartTow?.SelectAll();
            _allcheangTxt[0] = true;
            Cheangtext();
        }
    }

    /// <summary>
    /// Maps top-row and keypad digit keys to Persian digits. '@' marks every other key, and callers
    /// treat it as a key to swallow or to look up as a letter.
    /// </summary>
    private char KeyCarKebord(Key key)
    {
        switch (key)
        {
            case Key.D0: //0
            case Key.NumPad0: //0
                return '۰';
            case Key.D1: //1
            case Key.NumPad1: //1
                return '۱';
            case Key.D2: //2
            case Key.NumPad2: //2
                return '۲';
            case Key.D3: //3
            case Key.NumPad3: //3
                return '۳';
            case Key.D4: //4
            case Key.NumPad4: //4
                return '۴';
            case Key.D5: //5
            case Key.NumPad5: //5
                return '۵';
            case Key.D6: //6
            case Key.NumPad6: //6
                return '۶';
            case Key.D7: //7
            case Key.NumPad7: //7
                return '۷';
            case Key.D8: //8
            case Key.NumPad8: //8
                return '۸';
            case Key.D9: //9
            case Key.NumPad9: //9
                return '۹';
            default:
                return '@';
        }
    }

    /// <summary>
    /// Preview handler for the three digit boxes. Every key is marked handled, so the TextBox never
    /// inserts text itself, and the only edit possible is typing a digit, including Backspace and
    /// arrow keys, which are swallowed.
    /// </summary>
    private void TextBoxes_KeyPress(object sender, KeyEventArgs e)
    {
        var c = KeyCarKebord(e.Key);
        if (c == '@')
        {
            e.Handled = true;
            return;
        }

        var txt = (TextBox)sender;
        if (txt.IsReadOnly)
        {
            e.Handled = true;
            return;
        }

        var i = txt.SelectionStart;
        // With a selection, the digit replaces it even when the box is full. For example "۱۲۳"
        // with "۲" selected at index 1, pressing 5, gives "۱۳" then "۱۵۳", with the caret at 2.
        if (!string.IsNullOrEmpty(txt.SelectedText))
        {
            txt.Text = txt.Text.Remove(i, txt.SelectedText.Length);
            txt.Text = txt.Text.Insert(i, c.ToString());
            txt.SelectedText = string.Empty;
        }
        else
        {
            // Without a selection, a full box refuses the key, so MaxLength is kept even though
            // Text is set in code.
            if (txt.Text.Length == txt.MaxLength)
            {
                e.Handled = true;
                return;
            }

            txt.Text = txt.Text.Insert(i, c.ToString());
        }

        txt.SelectionStart = i + 1;
        e.Handled = true;
    }

    /// <summary>
    /// Marks the key handled first, so the letter box shows only what this method writes, never the
    /// raw key.
    /// </summary>
    private void platepart_Tow_KeyPress(object sender, KeyEventArgs e)
    {
        e.Handled = true;

        var c = KeyCarKebord(e.Key);
        // A digit key outside digit mode leaves the field, colours and flags untouched.
        if (c != '@' && !IsInputDigit)
        {
            return;
        }

        if (c != '@')
        {
            PleatPartTow.Text = c.ToString();
        }
        else
        {
            // Looks up the key's virtual-key code, cast to a char; for letter keys this is the
            // upper-case Latin letter, so the H key gives "الف" and the D key gives "ی".
            var key = (char)KeyInterop.VirtualKeyFromKey(e.Key);
            switch (key)
            {
                case 'H':
                case 'h':
                case 'ا':
                    PleatPartTow.Text = "الف";
                    break;
                case 'F':
                case 'f':
                case 'ب':
                    PleatPartTow.Text = "ب";
                    break;
                case 'M':
                case 'm':
                case 'Ü':
                case 'پ':
                    PleatPartTow.Text = "پ";
                    break;
                case 'J':
                case 'j':
                case 'ت':
                    PleatPartTow.Text = "ت";
                    break;
                case '[':
                case '{':
                case 'Û':
                case 'ج':
                    PleatPartTow.Text = "ج";
                    break;
                case 'N':
                case 'n':
                case 'د':
                    PleatPartTow.Text = "د";
                    break;
                case 'س':
                    PleatPartTow.Text = "س";
                    break;
                case 'S':
                case 's':
                    PleatPartTow.Text = "س";
                    break;
                case 'D':
                case 'd':
                    PleatPartTow.Text = "ی";
                    break;
                case 'W':
                case 'w':
                case 'ص':
                    PleatPartTow.Text = "ص";
                    break;
                case 'X':
                case 'x':
                case 'ط':
                    PleatPartTow.Text = "ط";
                    break;
                case 'U':
                case 'u':
                case 'ع':
                    PleatPartTow.Text = "ع";
                    break;
                case 'R':
                case 'r':
                case 'ق':
                    PleatPartTow.Text = "ق";
                    break;
                case ':':
                case ';':
                case 'º':
                case 'ک':
                    PleatPartTow.Text = "ک";
                    break;
                case 'G':
                case 'g':
                case 'ل':
                    PleatPartTow.Text = "ل";
                    break;
                case 'L':
                case 'l':
                case 'م':
                    PleatPartTow.Text = "م";
                    break;
                case 'K':
                case 'k':
                case 'ن':
                    PleatPartTow.Text = "ن";
                    break;
                case ',':
                case '<':
                case '¼':
                case 'و':
                    PleatPartTow.Text = "و";
                    break;
                case 'I':
                case 'i':
                case 'ه':
                    PleatPartTow.Text = "ﻫ";
                    break;
                case 'ی':
                    PleatPartTow.Text = "ی";
                    break;
                case 'C' when Keyboard.Modifiers.HasFlag(ModifierKeys.Shift):
                case 'ژ':
                    PleatPartTow.Text = "ژ";
                    break;
                case 'E':
                case 'e':
                case 'ث':
                    PleatPartTow.Text = "ث";
                    break;
                case 'C':
                case 'ز':
                    PleatPartTow.Text = "ز";
                    break;
                case 'T':
                case 't':
                case 'ف':
                    PleatPartTow.Text = "ف";
                    break;
                case 'A':
                case 'a':
                case 'ش':
                    PleatPartTow.Text = "ش";
                    break;
                case 'Þ':
                case 'گ':
                    PleatPartTow.Text = "گ";
                    break;
                // An unmapped key keeps the current letter and selects it again, returning before
                // recolouring and before marking the field complete.
                default:
                    PleatPartTow.Focus();
                    PleatPartTow.SelectAll();
                    return;
            }
        }

        // Recolours the whole control by letter: "پ" and "ث" share one colour with white text,
        // "الف" has its own with white text, "ت", "ع", "ش" and "ک" share another with black text,
        // and "ز" and "ف" share a fourth. Any other letter or a digit gives white with black text.
        // Every target receives the same brush instance through the chained assignment.
        switch (PleatPartTow.Text)
        {
            case "پ":
            case "ث":
                {
                    PleatPartOne.Background = PleatPartOne.BorderBrush = PleatPartTow.BorderBrush = PleatPartFor.BorderBrush = PleatPartThere.BorderBrush = Main_Stack.Background = PleatPartTow.Background = PleatPartThere.Background = PleatPartFor.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 83, 41));
                    PleatPartOne.Foreground = PleatPartTow.Foreground = PleatPartThere.Foreground = PleatPartFor.Foreground = Brushes.White;
                    break;
                }
            case "الف":
                {
                    PleatPartOne.Background = PleatPartOne.BorderBrush = PleatPartTow.BorderBrush = PleatPartFor.BorderBrush = PleatPartThere.BorderBrush = Main_Stack.Background = PleatPartTow.Background = PleatPartThere.Background = PleatPartFor.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(237, 28, 36));
                    PleatPartOne.Foreground = PleatPartTow.Foreground = PleatPartThere.Foreground = PleatPartFor.Foreground = Brushes.White;
                    break;
                }
            case "ت":
                {
                    PleatPartOne.Background = PleatPartOne.BorderBrush = PleatPartTow.BorderBrush = PleatPartFor.BorderBrush = PleatPartThere.BorderBrush = Main_Stack.Background = PleatPartTow.Background = PleatPartThere.Background = PleatPartFor.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 201, 19));
                    PleatPartOne.Foreground = PleatPartTow.Foreground = PleatPartThere.Foreground = PleatPartFor.Foreground = Brushes.Black;
                    break;
                }
            case "ع":
            case "ش":
            case "ک":
                {
                    PleatPartOne.Background = PleatPartOne.BorderBrush = PleatPartTow.BorderBrush = PleatPartFor.BorderBrush = PleatPartThere.BorderBrush = Main_Stack.Background = PleatPartTow.Background = PleatPartThere.Background = PleatPartFor.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 201, 19));
                    PleatPartOne.Foreground = PleatPartTow.Foreground = PleatPartThere.Foreground = PleatPartFor.Foreground = Brushes.Black;
                    break;
                }
            case "ز":
            case "ف":
            case "S":
            case "D":
                {
                    PleatPartOne.Background = PleatPartOne.BorderBrush = PleatPartTow.BorderBrush = PleatPartFor.BorderBrush = PleatPartThere.BorderBrush = Main_Stack.Background = PleatPartTow.Background = PleatPartThere.Background = PleatPartFor.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(10, 107, 158));
                    PleatPartOne.Foreground = PleatPartTow.Foreground = PleatPartThere.Foreground = PleatPartFor.Foreground = Brushes.Black;
                    break;
                }
            default:
                {
                    PleatPartOne.Background = PleatPartOne.BorderBrush = PleatPartTow.BorderBrush = PleatPartFor.BorderBrush = PleatPartThere.BorderBrush = Main_Stack.Background = PleatPartTow.Background = PleatPartThere.Background = PleatPartFor.Background = Brushes.White;
                    PleatPartOne.Foreground = PleatPartTow.Foreground = PleatPartThere.Foreground = PleatPartFor.Foreground = Brushes.Black;
                    break;
                }
        }

        // Focus moves to the three-digit box only after a letter or an accepted digit has been
        // written; only then is slot 1 marked complete.
        PleatPartThere.Focus();
        PleatPartThere.SelectAll();
        _allcheangTxt[1] = true;
        Cheangtext();
    }

    /// <summary>
    /// DarkRed shows digit mode on and Navy shows it off, matching the Navy set in the markup at
    /// start.
    /// </summary>
    private void Btn_Check_Click(object sender, RoutedEventArgs e)
    {
        IsInputDigit = !IsInputDigit;
        Btn_Check.Background = IsInputDigit ? Brushes.DarkRed : Brushes.Navy;
    }

    /// <summary>
    /// Shows the third field's text in a Windows Forms message box.
    /// </summary>
    private void TextBoxes_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        System.Windows.Forms.MessageBox.Show(PleatPartThere.Text);
    }
}
