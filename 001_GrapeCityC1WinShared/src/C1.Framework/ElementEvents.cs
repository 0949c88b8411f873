using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace C1.Framework
{
    public partial class Element
    {
        /// <summary>Occurs when the element gets the focus of its host.</summary>
        public event EventHandler GotFocus;

        /// <summary>Occurs when the element loses the focus of its host.</summary>
        public event EventHandler LostFocus;

        /// <summary>Occurs when <see cref="Visible"/> changes.</summary>
        public event EventHandler VisibleChanged;

        /// <summary>Occurs when <see cref="Enabled"/> changes.</summary>
        public event EventHandler EnabledChanged;

        private void RaiseStateEvents(ElementFlags changed)
        {
            if ((changed & ElementFlags.Hidden) != 0)
                VisibleChanged?.Invoke(this, EventArgs.Empty);
            if ((changed & ElementFlags.Disabled) != 0)
                EnabledChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Converts a point of the host control's client area to screen coordinates.</summary>
        public Point PointToScreen(Point p)
        {
            return HostControl != null ? HostControl.PointToScreen(p) : p;
        }
    }

    public partial class Element
    {
        /// <summary>
        /// Finds the first visible, enabled mnemonic element under <paramref name="root"/> whose text (shown with a
        /// hotkey prefix) has <paramref name="c"/> as its mnemonic.
        /// </summary>
        public static IMnemonicElement FindMnemonic(Element root, char c)
        {
            foreach (IMnemonicElement m in FindMnemonics(root, c))
                return m;
            return null;
        }

        private static IEnumerable<IMnemonicElement> FindMnemonics(Element e, char c)
        {
            if (!e.IsVisible || !e.IsEnabled)
                yield break;
            if (e is ContentElement ce && ce.RenderStyle.HotkeyPrefix != HotkeyPrefix.None && ce.GetValue() is string text
                && Control.IsMnemonic(c, text) && ce.GetParentOfType(typeof(IMnemonicElement)) is IMnemonicElement m)
                yield return m;
            if (e.HasChildren)
                foreach (Element child in e.Children)
                    foreach (IMnemonicElement found in FindMnemonics(child, c))
                        yield return found;
        }
    }

    public partial class Style
    {
        /// <summary>Gets or sets whether an icon of the element is mirrored when its host lays out right to left.</summary>
        public bool ImageAllowFlip { get; set; }
    }
}
