/*
 * Hosts a Windows Forms control in a ribbon element through a HostPanelElement child created in
 * Initialize. The HostedControl setter moves a ParentChanged handler to the new control, so its
 * tooltip is registered again with whichever XView hosts it. Heights are applied at once or
 * deferred: ApplyHeight without forceUpdate stores the height and invalidates, and the next Layout
 * applies it. ApplyStyleCore shrinks the host to the medium item height in the QAT when not in
 * compact mode, and stores the previous size so a later pass restores it.
 */
using System;
using System.Drawing;
using System.ComponentModel.Design;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

/// <summary>
/// To support other controls
/// </summary>
internal class ControlHostContainer : XRibbonElement
{
	private HostPanelElement _hostPanel;
	/// <summary>
	/// XView that currently holds this control's tooltip, kept so the registration can be cleared
	/// when the host or text changes.
	/// </summary>
	private XView _tooltipView;
    /// <summary>
    /// Set by a deferred ApplyHeight; _defH holds the height Layout should apply.
    /// </summary>
    private bool _lazyUpdateAutoHeight;
    private int _defH;
    /// <summary>
    /// QAT state: _storedWidth says a width was saved, _storedHeight is -1 when no height is saved,
    /// and _storedDefWidth is -1 when the width was automatic.
    /// </summary>
    private bool _storedWidth = false;
    private int _storedHeight = -1;
    private int _storedDefWidth = -1;

	internal ControlHostContainer(IRibbonItem ri)
		: base(ri)
	{
        _isLayoutPanel = true;
		SetClientFlags(StyleFlags.OuterSortOnChanged, false);
	}

	protected override void Initialize()
	{
		base.Initialize();
		_hostPanel = new HostPanelElement(this);
		Children.Add(_hostPanel);
	}

	internal override void Dispose()
	{
		// The hosted control is detached, unparented and disposed, and the panel released, only
		// when a control exists.
		var c = HostedControl;
		if (c != null)
		{
			LogicalOwner.DetachControl(c);
			HostedControl = null;
			c.Parent = null;
			c.Dispose();
			_hostPanel.ReleasePanel();
		}

		base.Dispose();
	}

	public override bool IsDraggable
	{
		get { return false; }
	}

	internal override bool HasFixedWidth
	{
		get
        { return true; }
	}

    protected override AccessibleObject AccObject
    {
        get
        {
            return _hostPanel.Control.AccessibilityObject;
        }
    }

    internal ControlHostElement HostElement
	{
		get
        { return _hostPanel; }
    }

	internal Control HostedControl
	{
        set
        {
            // The handler is moved from the old control to the new one, so only the current
            // control triggers tooltip re-registration.
            Control c = _hostPanel.Control;
            if (c != null)
            {
                c.ParentChanged -= Control_ParentChanged;
            }

            _hostPanel.Control = value;

            if (value != null)
            {
                value.ParentChanged += Control_ParentChanged;
            }
        }
        get
        {
            return _hostPanel.Control;
        }
	}

	internal override string ToolTip
	{
		get
		{
			return base.ToolTip;
		}
		set
		{
			if (base.ToolTip != value)
			{
				base.ToolTip = value;

				// The old XView registration is cleared when the host changed; the new one is kept
				// only for non-empty text, so an empty tooltip leaves no view tracked.
				var xv = HostControl as XView;
				if (xv != _tooltipView && _tooltipView != null)
				{
					// remove value from previous control
					_tooltipView.EffectiveTooltip.SetToolTipInt(HostedControl, null);
					_tooltipView = null;
				}
				if (xv != null)
				{
					xv.EffectiveTooltip.SetToolTipInt(HostedControl, value);
					if (!string.IsNullOrEmpty(value))
						_tooltipView = xv;
					else
						_tooltipView = null;
				}
			}
		}
	}

    public override void Layout(Graphics g)
    {
        // Applies a pending deferred height before base layout, so sizes are final when children
        // are arranged.
        if (_lazyUpdateAutoHeight)
        {
            ApplyHeight(_defH, true);
            _lazyUpdateAutoHeight = false;
        }

        base.Layout(g);
    }

    /// <summary>
    /// AutoHeight computation
    /// </summary>
    /// <param name="dh">By default use control height</param>
    internal void ApplyHeight(int dh = -1, bool forceUpdate = false)
	{
		// Forced: with AutoSize, the panel is sized to the control; then dh, if not -1, overrides
		// the height. Example: ApplyHeight(40) stores 40 and invalidates; Layout then calls
		// ApplyHeight(40, true).
		if (forceUpdate)
		{
			if (_hostPanel.AutoSize)
			{
				var r = _hostPanel.ContentBounds;
				// Keeps the content position and takes the hosted control's current size.
				r.Size = HostedControl.Size;
				if (_hostPanel.AutoHeight)
					_hostPanel.SetHeight(r.Height);
				if (_hostPanel.AutoWidth)
					_hostPanel.SetWidth(r.Width);
			}
			if (dh != -1)
			{
				if (_hostPanel.AutoHeight)
					_hostPanel.SetHeight(dh);
                else
					_hostPanel.Height = dh;
			}

			_lazyUpdateAutoHeight = false;
		}
		else
		{ 
			// - lazy update 
			// - store update parameters
			_lazyUpdateAutoHeight = true;
			_defH = dh;
			Invalidate();
		}
	}

    #region RibbonElement methods

    internal override void ApplyStyleCore(XStyleSet ss)
	{
		RibbonStyle rs = ss.CurrentRibbonStyle;
		Style = ss[XCommonStyles.SpreadContents];
		Height = -1;
        if(_storedWidth)
        {
            Width = _storedDefWidth;
        }

		if (CanShowOnPanel || DesignMode)
		{
			// In the QAT without compact mode, the height is reduced to the medium item height
			// minus twice the padding; for example 22 - 2*2 = 18 device pixels.
			if (CompactMode == false && IsQat == true)
			{
				// Stored only on the first pass, so repeated style passes keep the height from
				// before QAT sizing.
				if (_storedHeight == -1)
					_storedHeight = _hostPanel.AutoHeight ? _hostPanel.Height : HostedControl.Size.Height;
				Height = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.MediumItemHeight]) - 2 * RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.SimplifiedEditPadding]);

				if (IsDropDown == false)
				{
					_storedWidth = true;
					// An automatic width is stored as -1, so restoring it sets Width back to
					// automatic.
					_storedDefWidth = AutoWidth ? -1 : Width;
					Width = 0;
				}

				ApplyHeight(-1, true);
				
				return;

			}
		}
		// Outside QAT sizing, a saved height is reapplied once and then forgotten.
		if (_storedHeight != -1)
			ApplyHeight(_storedHeight, true);
		_storedHeight = -1;
	}

    protected override void RescaleConstantsForDpi(int oldDpi, int newDpi)
    {
        base.RescaleConstantsForDpi(oldDpi, newDpi);
        var rch = RibbonItem as C1.Win.Ribbon.RibbonControlHost;

        if ((rch != null) && (HostElement != null))
        {
            // Only positive logical sizes from the RibbonControlHost are rescaled; zero or
            // negative leaves the host size unchanged.
            if (rch.Width > 0)
                HostElement.Width = RibbonItem.LogicalToDeviceUnits(rch.Width);
            if (rch.Height > 0)
                HostElement.Height = RibbonItem.LogicalToDeviceUnits(rch.Height);
        }
    }

    #endregion

    public override void OnGotFocus(EventArgs e)
	{
		// Focus is forwarded to the hosted control before base handling.
		HostedControl.Focus();
		base.OnGotFocus(e);
	}

	void Control_ParentChanged(object sender, EventArgs e)
	{
		// Re-registers a non-empty tooltip with the new host XView after the control is moved.
		if (ToolTip.Length > 0)
		{
			if (_tooltipView != null)
			{
				_tooltipView.EffectiveTooltip.SetToolTipInt(HostedControl, null);
				_tooltipView = null;
			}

			var xv = HostControl as XView;
			if (xv != null)
			{
				xv.EffectiveTooltip.SetToolTipInt(HostedControl, ToolTip);
				_tooltipView = xv;
			}
		}
	}

    private RibbonControlHost LogicalOwner
    {
        get { return (RibbonControlHost)RibbonItem; }
    }

	#region HostPanelElement

    /// <summary>
    /// Child element holding the hosted control; it follows the owner's enabled state on each
    /// ApplyStyle.
    /// </summary>
    private class HostPanelElement : ControlHostElement
	{
		private Control _host;
		private readonly ControlHostContainer _owner;

		public HostPanelElement(ControlHostContainer owner)
		{
			_owner = owner;
		}

		public override void ApplyStyle()
		{
			if (Control != null)
				Control.Enabled = IsEnabled;
		}

		public void ReleasePanel()
		{
			if (_host != null)
			{
				_host.Parent = null;
				_host.Dispose();
			}
		}

		/// <summary>
		/// Creates a wrapper Panel lazily, and only when the item belongs to a RibbonGallery;
		/// otherwise it returns null.
		/// </summary>
		protected override Control HostPanel
		{
			get
			{
				if ((_owner.RibbonItem.Owner is RibbonGallery) && (_host == null))
					_host = new Panel { Tag = this, Margin = Padding.Empty };

				return _host;
			}
		}
	}

	#endregion
}
