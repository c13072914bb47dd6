/*
 * Adds an attached property that restricts a TextBox to digits and at most one decimal separator
 * of the current culture. Setting it to true subscribes static handlers for typed text, key
 * presses and paste, and setting it to false removes them. The handlers keep no state. Each one
 * reads the separator again, so a culture change takes effect on the next keystroke. Typing,
 * Backspace and Delete move the caret around an existing separator rather than letting it be
 * duplicated or erased.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvovik.DeviceManager.Common.Controls.Helpers
{
    public class TextBoxHelpers
    {
        #region AcceptsOnlyNumericInput

        // Using a DependencyProperty as the backing store for AcceptsOnlyNumericInput.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty AcceptsOnlyNumericInputProperty =
            DependencyProperty.RegisterAttached("AcceptsOnlyNumericInput", typeof(bool), typeof(TextBoxHelpers),
            new PropertyMetadata(false, OnAcceptsOnlyNumericInputChanged));

        public static bool GetAcceptsOnlyNumericInput(TextBox textBox)
        {
            return (bool)textBox.GetValue(AcceptsOnlyNumericInputProperty);
        }

        public static void SetAcceptsOnlyNumericInput(TextBox textBox, bool value)
        {
            textBox.SetValue(AcceptsOnlyNumericInputProperty, value);
        }

        /// <summary>
        /// This throws when the property is set on anything other than a TextBox, so misuse shows
        /// up as soon as it is applied in XAML.
        /// </summary>
        private static void OnAcceptsOnlyNumericInputChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as TextBox;
            if (textBox == null)
            {
                throw new InvalidOperationException("This property can only be applied to TextBox");
            }

            // The old value is unhooked before the new one is hooked. The callback only runs on a
            // real change, so a box never ends up holding two subscriptions.
            if ((bool)e.OldValue)
            {
                textBox.PreviewTextInput -= OnPreviewTextInput;
                textBox.PreviewKeyDown -= TextBoxOnPreviewKeyDown;
                DataObject.RemovePastingHandler(textBox, OnPaste);
            }

            if ((bool)e.NewValue)
            {
                textBox.PreviewTextInput += OnPreviewTextInput;
                textBox.PreviewKeyDown += TextBoxOnPreviewKeyDown;
                DataObject.AddPastingHandler(textBox, OnPaste);
            }
        }

        private static void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            // Data with no Unicode text returns without cancelling, so the TextBox's default paste
            // handling decides what happens to it.
            if (!e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true))
            {
                return;
            }

            var text = e.SourceDataObject.GetData(DataFormats.UnicodeText) as string;
            var textBox = sender as TextBox;
            var decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // This is only used to count separators, so the paste is appended at the end rather
            // than at the caret. For example, "1.5" plus a pasted "2.3" gives "1.52.3", which
            // holds two separators and is cancelled.
            var combined = (textBox == null ? string.Empty : textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength)) + text;
            double _;
            // The pasted text, surrounding white space aside, must be digits and separators that
            // parse as a double in the current culture, and the box may hold at most one separator
            // after the paste; otherwise the paste is cancelled.
            if (string.IsNullOrEmpty(text) || !double.TryParse(text, out _)
                || !text.Trim().Replace(decimalSeparator, string.Empty).All(char.IsDigit)
                || combined.Length - combined.Replace(decimalSeparator, string.Empty).Length > decimalSeparator.Length)
            {
                e.CancelCommand();
            }
        }

        private static void TextBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var textBox = sender as TextBox;

            if (textBox == null)
            {
                return;
            }

            // Space is blocked at key level so that whitespace cannot enter the box.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
                return;
            }

            // If the character before the caret is the separator, the caret moves in front of it,
            // so Backspace deletes the digit before it instead. For example, in "12.5" with the
            // caret at 3, the caret goes to 2 and Backspace leaves "1.5". Index 0 is excluded by
            // the > 0 test.
            if (e.Key == Key.Back)
            {
                var decimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                var newSelectionStart = textBox.SelectionStart - 1;
                if (newSelectionStart > 0 && textBox.Text.Substring(newSelectionStart, 1) == decimalSeparator)
                {
                    textBox.Select(newSelectionStart, 0);
                }
            }

            if (e.Key == Key.Delete)
            {
                HandleDeleteKey(textBox);
            }
        }

        /// <summary>
        /// This mirrors the Backspace case. In "12.5" with the caret at 2, the caret moves to 3,
        /// Delete removes "5", and the separator survives as "12.".
        /// </summary>
        private static void HandleDeleteKey(TextBox textBox)
        {
            var decimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            var newSelectionStart = textBox.SelectionStart;
            // When the caret is at the end there is nothing to delete, and Substring would throw.
            if (newSelectionStart >= textBox.Text.Length)
            {
                return;
            }

            if (textBox.Text.Substring(newSelectionStart, 1) == decimalSeparator)
            {
                textBox.Select(newSelectionStart + 1, 0);
            }
        }

        /// <summary>
        /// A typed separator with no selection is never inserted where the caret is. If the text
        /// has none, the separator is appended at the end. Otherwise the caret jumps past the
        /// existing one and the keystroke is dropped.
        /// </summary>
        static void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {

            var decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            if (e.Text.Equals(decimalSeparator))
            {
                var textBox = (TextBox)sender;
                if (textBox.SelectionLength == 0)
                {
                    var decimalPosition = DecimalCharPosition(textBox);
                    if (decimalPosition == -1)
                    {
                        textBox.AppendText(decimalSeparator);
                        // The separator has already been inserted, so the input is marked handled
                        // to stop the TextBox inserting it a second time.
                        textBox.Select(textBox.Text.Length + 1, 0);
                        e.Handled = true;
                        return;
                    }
                    var nextCharIndex = decimalPosition + 1;
                    if (nextCharIndex < textBox.Text.Length)
                    {
                        textBox.Select(nextCharIndex, 0);
                    }
                }
            }
            // Every non-digit text is rejected here, including a separator typed while text is
            // selected. Digits pass through to normal insertion.
            e.Handled = !e.Text.All(char.IsDigit);
        }

        private static int DecimalCharPosition(TextBox textBox)
        {
            var decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // The separator search uses culture-sensitive comparison. The result is either a
            // non-negative index or -1.
            var decimalSeparatorPosition = textBox.Text.IndexOf(decimalSeparator, StringComparison.CurrentCulture);
            if (decimalSeparatorPosition >= 0)
            {
                return decimalSeparatorPosition;
            }

            return -1;
        }

        #endregion // AcceptsOnlyNumericInput
    }
}
