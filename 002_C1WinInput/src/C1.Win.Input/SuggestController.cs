using System;
using System.Windows.Forms;

namespace C1.Win.Input
{
    /// <summary>
    /// Completes the text typed into a combo box from its items: appends the rest of the first item that
    /// starts with it (AutoCompleteMode Append) and opens the list filtered to the matching items (Suggest).
    /// </summary>
    internal class SuggestController
    {
        private readonly C1ComboBox _comboBox;
        private string _lastText = string.Empty;
        private bool _filtered;

        public SuggestController(C1ComboBox comboBox)
        {
            _comboBox = comboBox;
        }

        private IAutoCompleteHost Host => _comboBox;

        /// <summary>Gets whether the controller itself is changing the text or the list.</summary>
        public bool IsSuggesting { get; private set; }

        public void NotifyTextChanged()
        {
            string text = _comboBox.Text ?? string.Empty;
            bool grew = text.Length > _lastText.Length && text.StartsWith(_lastText, StringComparison.CurrentCultureIgnoreCase);
            _lastText = text;
            AutoCompleteMode mode = _comboBox.AutoCompleteMode;
            // the text of an item picked (by the arrow keys, the list or the wheel) is not typed
            if (IsSuggesting || mode == AutoCompleteMode.None || Host.IsImeCharComposition || !grew || text == _comboBox.SelectedItem?.DisplayText)
                return;
            IsSuggesting = true;
            try
            {
                if (mode != AutoCompleteMode.Suggest)
                    Append(text);
                if (mode != AutoCompleteMode.Append)
                {
                    _comboBox.DroppedDown = true; // the list is filled as it opens, then filtered
                    Host.SetItems(_comboBox.AutoSuggestMode, text);
                    _filtered = true;
                }
            }
            finally
            {
                IsSuggesting = false;
            }
        }

        public void NotifySelectedIndexChanged()
        {
            if (_comboBox.SelectedIndex > -1) // a typed text that names no item unselects it before its TextChanged is told
                _lastText = _comboBox.Text ?? string.Empty;
        }

        public void NotifyDropDownClosed()
        {
            if (!_filtered)
                return;
            _filtered = false;
            Host.SetItems(_comboBox.AutoSuggestMode, null);
        }

        private void Append(string text)
        {
            for (int i = 0; i < Host.TotalItemsCount; i++)
            {
                string item = Host.GetDisplayText(i);
                if (item != null && item.Length > text.Length && item.StartsWith(text, StringComparison.CurrentCultureIgnoreCase))
                {
                    // the typed text now names the item: pick it (its index counts in Items unless a custom source lists)
                    if (_comboBox.AutoCompleteSource != AutoCompleteSource.CustomSource)
                        _comboBox.SelectedIndex = i;
                    Host.SetText(text + item.Substring(text.Length));
                    _lastText = text; // the typed text: a next letter typed over the appended part grows it
                    _comboBox.Select(text.Length, item.Length - text.Length);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Finds the item of a drop-down list combo box whose text starts with the keys typed in a row;
    /// a pause of a second starts a new search.
    /// </summary>
    internal class KeySearch : IDisposable
    {
        private readonly C1ComboBox _comboBox;
        private readonly Timer _timer = new Timer { Interval = 1000 };
        private string _prefix = string.Empty;

        public KeySearch(C1ComboBox comboBox)
        {
            _comboBox = comboBox;
            _timer.Tick += (s, e) => { _timer.Stop(); _prefix = string.Empty; };
        }

        public ComboBoxItem GetMatchingItem(Keys key)
        {
            char c = KeyToChar(key);
            if (c == '\0')
                return null;
            _timer.Stop();
            _timer.Start();
            // the same key again steps through the items that start with it
            string prefix = _prefix.Length == 1 && _prefix[0] == c ? _prefix : _prefix + c;
            _prefix = prefix;
            var items = _comboBox.Items;
            int start = prefix.Length == 1 ? _comboBox.SelectedIndex + 1 : Math.Max(0, _comboBox.SelectedIndex);
            for (int i = 0; i < items.Count; i++)
            {
                ComboBoxItem item = items[(start + i) % items.Count];
                if ((item.DisplayText ?? string.Empty).StartsWith(prefix, StringComparison.CurrentCultureIgnoreCase))
                    return item;
            }
            return null;
        }

        private static char KeyToChar(Keys key)
        {
            if (key >= Keys.A && key <= Keys.Z || key >= Keys.D0 && key <= Keys.D9 || key == Keys.Space)
                return (char)key;
            if (key >= Keys.NumPad0 && key <= Keys.NumPad9)
                return (char)('0' + (key - Keys.NumPad0));
            return '\0';
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
