/*
 * Implements a ribbon toggle button whose pressed, can-depress and group-name values live on a
 * shared RibbonRadioButtonItem, so every synchronized element of one item reads the same state.
 * GetGroupButtons finds the related buttons. Inside a RibbonToggleGroup these are all of its
 * toggle buttons; otherwise they are the buttons with the same ToggleGroupName in the owner's
 * collection, widened to the toolbar's owner for buttons on a toolbar. Setting Pressed to true
 * releases the other pressed members, then raises PressedChanged on each changed button and
 * PressedButtonChanged on the hosting group and on every member. When a designer is attached,
 * changes to other buttons go through its change notifications. XML load and save persist these
 * values and the pressed icon set.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using C1.Framework;
using C1.Win.Accessibility.Items;
using C1.Win.Ribbon.Localization;
using System.Xml;
using System.Windows.Automation;
using System.Windows.Automation.Provider;

namespace C1.Win.Ribbon
{
  /// <summary>
  /// Represents a button that can be pressed (checked) or not.
  /// </summary>
  public class RibbonToggleButton : RibbonButton, IUiaToggleButton, IToggleProvider
  {
    /// <summary>
    /// Descriptors are cached once per type so the designer can be notified when other buttons in
    /// the group are changed.
    /// </summary>
    static PropertyDescriptor _SD_CanDepress;
    static PropertyDescriptor _SD_Pressed;
    static RibbonToggleButton()
    {
      PropertyDescriptorCollection pdc=TypeDescriptor.GetProperties(typeof(RibbonToggleButton));
      _SD_CanDepress=pdc.Find("CanDepress", false);
      _SD_Pressed=pdc.Find("Pressed", false);
    }

    /// <summary>
    /// Initializes a new instance of the RibbonToggleButton class with default values.
    /// </summary>
    public RibbonToggleButton() : base()
    {
    }

    /// <summary>
    /// Initializes a new instance of the RibbonToggleButton class with default values.
    /// </summary>
    /// <param name="smallImage">The small image to display on this pane item.</param>
    public RibbonToggleButton(Image smallImage) : base(string.Empty, smallImage, null)
    {
    }

    /// <summary>
    /// Create client object and attach to object model.
    /// </summary>
    internal override void CreateXRibbonElement()
    {
      this.XRibbonElement=new XRibbonToggleButton(this);
    }

    /// <summary>
    /// Creates RibbonItem object to be used as shared object.
    /// </summary>
    internal override void CreateSharedItem()
    {
      // Every state accessor casts SharedItem to RibbonRadioButtonItem through SharedButton, so
      // the shared item must be of this type.
      this.SharedItem=new RibbonRadioButtonItem(this.XToggleButtonElement);
    }

    /// <summary>
    /// Help method for better designer support.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void InitializeNew(RibbonItemCollection collection)
    {
      Text=Strings.MiscStrings.ToggleButton;
    }

    /// <summary>
    /// Native Item Type Code.
    /// </summary>
    internal override RibbonItemTypeCode GetItemTypeCode()
    {
      return RibbonItemTypeCode.ToggleButton;
    }

    /// <summary>
    /// Load the state from XmlNode.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Load(XmlNode node, ISupportDeserialization rc)
    {
      ((RibbonItem)this).LoadImpl(node);
      // The attribute defaults to false when absent; setting true here can release other grouped
      // buttons and raise events during load.
      this.Pressed=XmlUtil.Read(node, "pressed", false);
      // canDepress is saved only when it is false, so a missing attribute means the default, and
      // ResetCanDepress restores true; bool.Parse throws on text other than True or False.
      string s=XmlUtil.Read(node, "canDepress", string.Empty);
      if(s.Length > 0)
      {
        this.CanDepress=bool.Parse(s);
      }
      else
      {
        this.ResetCanDepress();
      }
      // This assignment comes after CanDepress, and the setter may then align this button's
      // canDepress with the group it joins.
      this.ToggleGroupName=XmlUtil.Read(node, "toggleGroupName", string.Empty);
      base.LoadImpl(node);

      this.LoadFromXmlNode(node);
      this.LoadPressedIconSet(node);
    }

    /// <summary>
    /// Save the state into writer.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Save(XmlWriter writer)
    {
      // The element name "toggleButton" must match what the loader expects for this type.
      writer.WriteStartElement("toggleButton");
      ((RibbonItem)this).SaveImpl(writer);
      XmlUtil.Write(writer, "pressed", this.Pressed, false);
      if(this.ShouldSerializeCanDepress())
        writer.WriteAttributeString("canDepress", this.CanDepress.ToString());
      if(this.ShouldSerializeToggleGroupName())
        writer.WriteAttributeString("toggleGroupName", this.ToggleGroupName);
      this.SaveImpl(writer);
      this.WriteXmlAttributes(writer);
      // The pressed icons are written under the "Pressed" name, and LoadPressedIconSet reads them
      // back from the iconSetPressed node.
      this.PressedIconSet.WriteXml(writer, "Pressed");
      writer.WriteEndElement();
    }

    /// <summary>
    /// Rebuilds PressedIconSet from a 16x16 icon and a 32x32 icon taken from attributes, then
    /// applies any nested iconSetPressed element.
    /// </summary>
    internal void LoadPressedIconSet(XmlNode res)
    {
      // Clearing first keeps a repeated load from piling up icons.
      this.PressedIconSet.Clear();
      C1BitmapIcon icon=new C1BitmapIcon()
      {
        ImageIndex=XmlUtil.Read(res, "smallPressedImageIndex", -1),
        ImageKey=XmlUtil.Read(res, "smallPressedImageKey", string.Empty),
        Source=XmlUtil.ReadImage(res, "pressedImage"),
        Size=new Size(16, 16)
      };
      // An index other than -1 or a non-empty key refers to an image list entry, and this needs
      // Ribbon to be non-null to reach SmallImageList.
      bool b=(icon.ImageIndex != -1 || !string.IsNullOrEmpty(icon.ImageKey));
      if(b)
      {
        icon.ImageList= this.Ribbon.SmallImageList;
      }
      // An icon is added only when it refers to a list entry or carries an image of its own.
      if(b || icon.Source != null)
      {
        this.PressedIconSet.Add(icon);
      }
      C1BitmapIcon icon2=new C1BitmapIcon()
      {
        ImageIndex=XmlUtil.Read(res, "largePressedImageIndex", -1),
        ImageKey=XmlUtil.Read(res, "largePressedImageKey", string.Empty),
        Source=XmlUtil.ReadImage(res, "largePressedImage"),
        Size=new Size(32, 32)
      };
      b=(icon2.ImageIndex != -1 || !string.IsNullOrEmpty(icon2.ImageKey));
      if(b)
      {
        icon2.ImageList= this.Ribbon.LargeImageList;
      }
      if(b || icon2.Source != null)
      {
        this.PressedIconSet.Add(icon2);
      }
      // The nested element is read last, so it goes on top of the icons built from the attributes.
      XmlNode node=res.SelectSingleNode("iconSetPressed");
      if(node != null)
        this.PressedIconSet.ReadXml(node);
    }

    /// <summary>
    /// Icon set for the Pressed state.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("RibbonToggleButton.PressedIconSet", "Gets the icon set for the Pressed state.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Editor("C1.Win.Ribbon.Design.IconSetEditor", typeof(System.Drawing.Design.UITypeEditor))]
    public IconSet PressedIconSet
    {
      get { return SharedButton.PressedIconSet; }
    }

    /// <summary>
    /// Indicates whether the button is pressed.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("RibbonToggleButton.Pressed", "Indicates whether the button is pressed.")]
    [DefaultValue(false)]
    public bool Pressed
    {
      get {return SharedButton.pressed;}
      set
      {
        // Assigning the current value does nothing, so no events are raised.
        if(SharedButton.pressed != value)
        {
          SharedButton.pressed=value;
          // The group is computed after the new value is stored, so this button is already pressed
          // when the others are scanned.
          ArrayList al=GetGroupButtons();
          ArrayList changedButtons=new ArrayList();
          changedButtons.Add(this);
          // Only pressing makes the group exclusive; releasing a button leaves the others alone,
          // and a group holding only this button needs no scan.
          if(value && al.Count > 1)
          {
            IRibbonClientDesigner rd=null;
            if(RibbonControl != null)
            {
              rd=RibbonControl.ClientDesigner;
            }
            // Without a designer the other buttons are released directly, with no veto and no
            // notification.
            if(rd == null)
            {
              for(int i=0; i < al.Count; i++)
              {
                RibbonToggleButton itm=(RibbonToggleButton)al[i];
                // Comparing SharedItem skips this button's own synchronized copies, which share
                // its state.
                if(itm.SharedItem != SharedItem && itm.SharedButton.pressed==true)
                {
                  itm.SharedButton.pressed=false;
                  changedButtons.Add(itm);
                }
              }
            }
            else
            {
              for(int i=0; i < al.Count; i++)
              {
                RibbonToggleButton itm=(RibbonToggleButton)al[i];
                if(itm.SharedItem != SharedItem && itm.SharedButton.pressed==true)
                {
                  // The designer can refuse the change, and in that case that button stays
                  // pressed.
                  if(rd.Changing(itm, _SD_Pressed))
                  {
                    itm.SharedButton.pressed=false;
                    rd.ChangeService.OnComponentChanged(itm, _SD_Pressed, true, false);
                    changedButtons.Add(itm);
                  }
                }
              }
            }
          }
          // PressedChanged is raised only after all state is updated, so handlers see the group in
          // its final state.
          for(int i=0; i < changedButtons.Count; i++)
          {
            ((RibbonToggleButton)changedButtons[i]).RaisePressedChanged();
          }
          RibbonToggleGroup g=GetToggleGroup();
          if(g != null)
          {
            g.RaisePressedButtonChanged();
          }
          // Every member, this one included, gets PressedButtonChanged. For example, with A, B, C
          // and B pressed, pressing A releases B, raises PressedChanged on A then B, fires the
          // group event, then raises PressedButtonChanged on A, B and C.
          for(int i=0; i < al.Count; i++)
          {
            ((RibbonToggleButton)al[i]).RaisePressedButtonChanged();
          }
        }
      }
    }

    /// <summary>
    /// Indicates whether the second click depresses the button.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("RibbonToggleButton.CanDepress", "Indicates whether the second click depresses the button.")]
    public virtual bool CanDepress
    {
      get
      {
        // A hosting toggle group overrides the button's own value with AllowAllButtonsUp.
        RibbonToggleGroup g=GetToggleGroup();
        if(g != null)
        {
          return g.AllowAllButtonsUp;
        }
        return this.SharedButton.canDepress;
      }
      set
      {
        // The assignment is ignored inside a toggle group; otherwise the new value is copied to
        // every member of the named group.
        if(HostedInToggleGroup == false && this.SharedButton.canDepress != value)
        {
          this.SharedButton.canDepress=value;
          ArrayList al=GetGroupButtons();
          if(al.Count > 1)
          {
            IRibbonClientDesigner rd=null;
            if(RibbonControl != null)
            {
              rd=RibbonControl.ClientDesigner;
            }
            if(rd == null)
            {
              for(int i=0; i < al.Count; i++)
              {
                RibbonToggleButton itm=(RibbonToggleButton)al[i];
                if(itm.SharedItem != SharedItem)
                {
                  itm.SharedButton.canDepress=value;
                }
              }
            }
            else
            {
              for(int i=0; i < al.Count; i++)
              {
                RibbonToggleButton itm=(RibbonToggleButton)al[i];
                // In the designer branch this button is skipped because its value was already
                // stored above.
                if(itm.SharedButton.canDepress != value)
                {
                  if(rd.Changing(itm, _SD_CanDepress))
                  {
                    itm.SharedButton.canDepress=value;
                    // The old value passed is !value because the shared value was different before
                    // this setter ran.
                    rd.ChangeService.OnComponentChanged(itm, _SD_CanDepress, !value, value);
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Sets a value indicating whether the CanDepress should be serialized.
    /// </summary>
    protected bool ShouldSerializeCanDepress()
    {
      // Only a false value outside a toggle group is serialized, since true is the default.
      return HostedInToggleGroup == false && this.SharedButton.canDepress == false;
    }

    /// <summary>
    /// Sets a default value for the CanDepress property.
    /// </summary>
    protected void ResetCanDepress()
    {
      // This goes through the setter, so it has no effect inside a toggle group.
      this.CanDepress=true;
    }

    /// <summary>
    /// Allows to create a toggle group.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("RibbonToggleButton.ToggleGroupName", "Allows to create a group of mutually exclusive toggle buttons.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public string ToggleGroupName
    {
      get
      {
        // A hosting toggle group's Name stands in for the stored group name.
        RibbonToggleGroup p=GetToggleGroup();
        if(p != null) return p.Name;
        return SharedButton.groupName;
      }
      set
      {
        // Null becomes empty so the comparison below and the Length check in
        // ShouldSerializeToggleGroupName both work.
        if(value == null) value=string.Empty;
        if(HostedInToggleGroup == false && this.SharedButton.groupName != value)
        {
          this.SharedButton.groupName=value;
          ArrayList al=GetGroupButtons();
          if(al.Count > 1)
          {
            // This finds whether any member's canDepress differs from this button's; on the first
            // mismatch the value is flipped, so this button takes the group's value. For example,
            // if this is true and a member is false, this becomes false.
            bool v=this.SharedButton.canDepress;
            bool fnd=false;
            int cnt=al.Count;
            for(int i=0; i < cnt; i++)
            {
              if(((RibbonToggleButton)al[i]).SharedButton.canDepress != v)
              {
                v=!v;
                fnd=true;
                break;
              }
            }
            if(fnd)
            {
              IRibbonClientDesigner rd=null;
              if(RibbonControl != null)
              {
                rd=RibbonControl.ClientDesigner;
              }
              if(rd == null)
              {
                // Only this button is changed; the rest of the group keeps its existing value.
                this.SharedButton.canDepress=v;
              }
              else
              {
                if(rd.Changing(this, _SD_CanDepress))
                {
                  this.SharedButton.canDepress=v;
                  rd.ChangeService.OnComponentChanged(this, _SD_CanDepress, !v, v);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Sets a value indicating whether the ToggleGroupName should be serialized.
    /// </summary>
    protected virtual bool ShouldSerializeToggleGroupName()
    {
      // The name is saved only when it is non-empty and the button is not inside a toggle group.
      return HostedInToggleGroup == false && this.SharedButton.groupName.Length > 0;
    }

    /// <summary>
    /// Sets a default value for the ToggleGroupName property.
    /// </summary>
    protected virtual void ResetToggleGroupName()
    {
      this.ToggleGroupName=string.Empty;
    }

    /// <summary>
    /// Gets or sets the pressed button if several buttons are synchronized.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public RibbonToggleButton PressedButton
    {
      set
      {
        // A non-null value is pressed through its own Pressed setter, which releases the others;
        // null releases whichever group member is currently pressed.
        if(value != null)
        {
          value.Pressed=true;
        }
        else
        {
          RibbonToggleButton b=PressedButton;
          if(b != null)
          {
            b.Pressed=false;
          }
        }
      }
      get
      {
        // The first pressed member in group order is returned, or null when none is pressed.
        ArrayList al=GetGroupButtons();
        for(int i=0; i < al.Count; i++)
        {
          if(((RibbonToggleButton)al[i]).Pressed)
          {
            return (RibbonToggleButton)al[i];
          }
        }
        return null;
      }
    }

    /// <summary>
    /// Gets or sets the repeat press delay in milliseconds.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override int RepeatPressDelay
    {
      // Auto-repeat is switched off for toggle buttons, and assignments are discarded.
      get { return 0; }
      set { }
    }

    /// <summary>
    /// Gets or sets the repeat press interval in milliseconds.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override int RepeatPressInterval
    {
      // A fixed value is returned and assignments are discarded.
      get { return 150; }
      set { }
    }

    /// <summary>
    /// Occurs whenever the Pressed property valued is changed.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("RibbonToggleButton.PressedChanged", "Occurs whenever the Pressed property is changed.")]
    public event EventHandler PressedChanged
    {
      // Handlers are stored on the shared item, so all synchronized copies of the button share
      // them.
      add { SharedButton.PressedChanged+=value; }
      remove { if(SharedButton != null) SharedButton.PressedChanged-=value; }
    }

    /// <summary>
    /// Fires the PressedChanged event.
    /// </summary>
    protected virtual void OnPressedChanged(EventArgs e)
    {
      // The handler list is read from the shared item, but the sender is this instance.
      EventHandler eh=SharedButton.PressedChanged;
      if(eh != null)
      {
        eh(this, e);
      }
    }

    internal void RaisePressedChanged()
    {
      // A disposed button raises neither the .NET event nor the ribbon event.
      if(!this.IsDisposed)
      {
        this.OnPressedChanged(EventArgs.Empty);
        this.PerformRibbonEvent(RibbonEventType.PressedChanged);
      }
    }

    /// <summary>
    /// Occurs whenever the Pressed property is valued changed for the button which belongs to the same toggle group.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("RibbonToggleButton.PressedButtonChanged", "Occurs when the Pressed property is changed for some button that belongs to the same toggle group.")]
    public event EventHandler PressedButtonChanged
    {
      add { SharedButton.PressedButtonChanged+=value; }
      remove { if(SharedButton != null) SharedButton.PressedButtonChanged-=value; }
    }

    /// <summary>
    /// Fires the PressedButtonChanged event.
    /// </summary>
    protected virtual void OnPressedButtonChanged(EventArgs e)
    {
      EventHandler eh=SharedButton.PressedButtonChanged;
      if(eh != null)
      {
        eh(this, e);
      }
    }

    internal void RaisePressedButtonChanged()
    {
      if(!this.IsDisposed)
      {
        this.OnPressedButtonChanged(EventArgs.Empty);
        this.PerformRibbonEvent(RibbonEventType.PressedButtonChanged);
      }
    }

    /// <summary>
    /// Occurs when the user clicks on the button.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event EventHandler DoubleClick
    {
      // DoubleClick is hidden and any handler added to it is ignored.
      add {}
      remove {}
    }

    internal XRibbonToggleButton XToggleButtonElement
    {
      get { return (XRibbonToggleButton)this.XRibbonElement; }
    }

    internal RibbonRadioButtonItem SharedButton
    {
      get { return (RibbonRadioButtonItem)this.SharedItem; }
    }

    /// <summary>
    /// Gets a value indicating whether the RibbonToggleButton is hosted in the RibbonToggleGroup.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool HostedInToggleGroup
    {
      get
      {
        // The result is true when any attached synchronized element belongs to a RibbonToggleGroup
        // owner.
        bool fnd=false;
        foreach(XRibbonElement e in this.SharedItem.SyncElements)
        {
          if(e.Parent != null)
          {
            if(e.RibbonItem.Owner is RibbonToggleGroup)
            {
              fnd=true;
              break;
            }
          }
        }
        return fnd;
      }
    }

    /// <summary>
    /// The first attached element whose owner is not the QAT decides the result, so the method
    /// returns null when that owner is not a toggle group, even if a later element is in one.
    /// </summary>
    internal RibbonToggleGroup GetToggleGroup()
    {
      RibbonToggleGroup g=null;
      foreach(XRibbonElement e in this.SharedItem.SyncElements)
      {
        IRibbonItem item=e.RibbonItem.Owner;
        if(e.Parent != null)
        {
          if(item != null)
          {
            if(!(item is RibbonQat))
            {
              g=item as RibbonToggleGroup;
              break;
            }
          }
        }
      }
      return g;
    }

    internal ArrayList GetGroupButtons()
    {
      // The button's placement is taken from an attached element outside the QAT when there is
      // one; otherwise from any element that has an owner.
      IRibbonItem item=null;
      bool fnd=false;
      foreach(XRibbonElement e in this.SharedItem.SyncElements)
      {
        item=e.RibbonItem;
        if(e.Parent != null)
        {
          if(item.Owner != null)
          {
            if(!(item.Owner is RibbonQat))
            {
              fnd=true;
              break;
            }
          }
        }
      }
      if(!fnd)
      {
        foreach(XRibbonElement e in this.SharedItem.SyncElements)
        {
          item=e.RibbonItem;
          if(item.Owner != null)
          {
            fnd=true;
            break;
          }
        }
      }
      ArrayList al=new ArrayList();
      if(fnd)
      {
        IRibbonItem itemOwner=item.Owner;
        // The owner's Items, ExtraItems and RightPaneItems lists are tried in turn to find the one
        // holding the item; itms ends as null if none does.
        RibbonItemCollectionBase itms=itemOwner.GetItems(ItemListType.Items);
        RibbonToggleButton itm=(RibbonToggleButton)item;
        if(itms == null || !itms.Contains(itm))
        {
          itms=itemOwner.GetItems(ItemListType.ExtraItems);
          if(itms == null || !itms.Contains(itm))
          {
            itms=itemOwner.GetItems(ItemListType.RightPaneItems);
            if(itms != null)
            {
              if(!itms.Contains(itm))
              {
                itms=null;
              }
            }
          }
        }
        if(itms != null)
        {
          // Every toggle button in a toggle group is a member, whatever its name.
          if(itemOwner is RibbonToggleGroup)
          {
            ArrayList groupItems=itms.GetInnerList();
            for(int i=0; i < groupItems.Count; i++)
            {
              itm=groupItems[i] as RibbonToggleButton;
              if(itm != null && !FindItem(al, itm))
              {
                al.Add(itm);
              }
            }
          }
          else
          {
            // Buttons on a toolbar are grouped across the toolbar owner's whole item list, so
            // sibling toolbars can share a group; with no owner, the toolbar's own list is used.
            if(itemOwner is RibbonToolBar)
            {
              if(itemOwner.Owner != null)
              {
                itms=itemOwner.Owner.GetItems(ItemListType.Items);
              }
            }
            string name=itm.SharedButton.groupName;
            // An empty name groups nothing, except that a radio button still collects the other
            // buttons with an empty name.
            if(name.Length > 0 || this is RibbonRadioButton)
            {
              foreach(RibbonItem itx in itms)
              {
                itm=itx as RibbonToggleButton;
                if(itm != null)
                {
                  if(itm.ToggleGroupName == name && !FindItem(al, itm))
                  {
                    al.Add(itm);
                  }
                }
                else
                {
                  // Toolbars nested in the collection are searched one level deep for matching
                  // buttons.
                  if(itx is RibbonToolBar)
                  {
                    foreach(RibbonItem it in itx.GetItems(ItemListType.Items))
                    {
                      itm=it as RibbonToggleButton;
                      if(itm != null)
                      {
                        if(itm.ToggleGroupName == name && !FindItem(al, itm))
                        {
                          al.Add(itm);
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
      // When nothing is found the list holds just this button, so callers always get at least one
      // entry.
      if(al.Count == 0)
      {
        al.Add(this);
      }
      return al;
    }

    /// <summary>
    /// Entries are compared by SharedItem so that synchronized copies of one button are counted
    /// once.
    /// </summary>
    private static bool FindItem(ArrayList al, RibbonToggleButton p)
    {
      bool fnd=false;
      foreach(RibbonToggleButton i in al)
      {
        if(i.SharedItem == p.SharedItem)
        {
          fnd=true;
          break;
        }
      }
      return fnd;
    }

    /// <summary>
    /// UI Automation sees Pressed as On or Off.
    /// </summary>
    ToggleState IToggleProvider.ToggleState
    {
      get
      {
        return this.Pressed ? ToggleState.On : ToggleState.Off;
      }
    }

    /// <summary>
    /// The toggle goes through the Pressed setter, so group exclusivity and events apply.
    /// </summary>
    void IToggleProvider.Toggle()
    {
      this.Pressed = !this.Pressed;
    }

    string IUiaToggleButton.AcceleratorKey
    {
      // The button's KeyTip serves as its UI Automation accelerator key.
      get { return this.KeyTip; }
    }
  }
}
