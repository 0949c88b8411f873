/*
 * Holds the state of one backstage tab that several BackstageTabItem elements display together:
 * text, key tip, selection flag and hosted control. AddElement copies the current state into a new
 * element before passing it to the base class. Each setter pushes a changed value to every element
 * in SyncElements and does nothing when the value is unchanged. The two mouse events are exposed
 * as raw delegates through their getters.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

// fields and method are shared with the ribbon item instances
internal class SelectableSharedItem : SharedItem
{
    #region fields

    // basic
    private string _text = string.Empty;
    /// <summary>
    /// Stored upper-cased and never null; elements show it as their ToolTipText.
    /// </summary>
    private string _keyTip = string.Empty;

    // misc
    private bool _checked;

    // binding
    private Control _comp;

    internal event EventHandler MouseEntered;
    internal event EventHandler MouseLeft;

    #endregion

    internal SelectableSharedItem(BackstageTabItem source) : base(source)
    {
    }

    /// <summary>
    /// The element must be a BackstageTabItem, or the cast throws. State is copied before
    /// base.AddElement, so the element already matches the shared values when it is handed over.
    /// </summary>
    internal override void AddElement(XRibbonElement xe)
    {
        var xt = (BackstageTabItem)xe;
        xt.IsSelectedTab = _checked;
        xt.Text = _text;
        xt.ToolTipText = _keyTip;
        xt.HostedControl = _comp;
        base.AddElement(xt);
    }

    /// <summary>
    /// Gets/sets tab text.
    /// </summary>
    internal string Text
    {
        get
        {
            return _text;
        }
        set
        {
            if (_text != value)
            {
                _text = value;

                // sync all
                foreach (XRibbonElement xe in SyncElements)
                {
                    ((BackstageTabItem)xe).Text = value;
                }
            }
        }
    }

    /// <summary>
    /// Gets/sets the upper-cased key tip.
    /// </summary>
    internal string KeyTip
    {
        get
        {
            return _keyTip;
        }
        set
        {
            // simplify calling code: implicit conversion to string.Empty.
            if (value != null)
            {
                // Upper-casing with the current culture happens before the comparison, so setting
                // "f" when "F" is stored counts as no change.
                value = value.ToUpper(CultureInfo.CurrentCulture);
            }
            else
            {
                value = string.Empty;
            }

            if (_keyTip != value)
            {
                _keyTip = value;

                // sync all
                foreach (XRibbonElement xe in SyncElements)
                {
                    ((BackstageTabItem)xe).ToolTipText = value;
                }
            }
        }
    }

    /// <summary>
    /// Gets/sets checked state
    /// </summary>
    internal bool Resizable
    {
        get
        {
            return _checked;
        }
        set
        {
            // Uses the same field that AddElement copies into IsSelectedTab; a change is pushed to
            // every synced element as IsSelectedTab.
            if (_checked != value)
            {
                _checked = value;

                // sync all
                foreach (XRibbonElement xe in SyncElements)
                {
                    ((BackstageTabItem)xe).IsSelectedTab = value;
                }
            }
        }
    }

    /// <summary>
    /// Gets/sets host control
    /// </summary>
    internal Control ImageRelation
    {
        get
        {
            return _comp;
        }
        set
        {
            // Compares references, so assigning the same control again does nothing. A different
            // control, or null, is pushed to every element as HostedControl.
            if (_comp != value)
            {
                _comp = value;

                // sync all
                foreach (XRibbonElement xe in SyncElements)
                {
                    ((BackstageTabItem)xe).HostedControl = _comp;
                }
            }
        }
    }

    /// <summary>
    /// Returns the subscribed delegate, which is null when nothing is subscribed, so callers must
    /// check before invoking it.
    /// </summary>
    internal EventHandler GetMouseEntered()
    {
        return MouseEntered;
    }

    internal EventHandler GetMouseLeft()
    {
        return MouseLeft;
    }
}
