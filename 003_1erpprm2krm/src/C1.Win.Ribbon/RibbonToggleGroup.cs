using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using C1.Framework;
using C1.Win.Ribbon.Localization;
using System.Xml;

namespace C1.Win.Ribbon
{
  /// <summary>
  /// Represents a toggle buttons container.
  /// </summary>
  public class RibbonToggleGroup : RibbonItemContainer
  {
    /// <summary>
    /// Initializes a new instance of the RibbonToggleGroup class.
    /// </summary>
    public RibbonToggleGroup() : base()
    {
    }

    /// <summary>
    /// Create client object and attach to object model.
    /// </summary>
    internal override void CreateXRibbonElement()
    {
      this.XRibbonElement=new CollapsibleGroupElement(this);
    }

    /// <summary>
    /// Creates RibbonItem object to be used as shared object.
    /// </summary>
    internal override void CreateSharedItem()
    {
      // XRToggleGroup casts XRibbonElement, so this relies on CreateXRibbonElement having already
      // stored the CollapsibleGroupElement.
      this.SharedItem=new SharedToggleGroup(this.XRToggleGroup);
    }

    /// <summary>
    /// Native Item Type Code.
    /// </summary>
    internal override RibbonItemTypeCode GetItemTypeCode()
    {
      return RibbonItemTypeCode.ToggleGroup;
    }

    internal override Type[] GetEditorNewItemTypes(ItemListType listType)
    {
      switch(listType)
      {
        case ItemListType.Items:
          return new Type[]{typeof(RibbonToggleButton)};
      }
      return null;
    }

    internal override bool IsValidItem(IRibbonItem a, ItemListType listType)
    {
      switch(listType)
      {
        case ItemListType.Items:
          // Radio buttons are accepted as members, although the editor offers only
          // RibbonToggleButton for new items.
          if(a.TypeCode == RibbonItemTypeCode.ToggleButton ||
            a.TypeCode == RibbonItemTypeCode.RadioButton)
            return true;
          break;
      }
      return false;
    }

    internal override string GetEditorCaption(ItemListType listType)
    {
      switch(listType)
      {
        case ItemListType.Items:
          return Strings.MiscStrings.ToggleGroupItemsCE;
      }
      return null;
    }

    internal override void ReadXmlSettings(XmlNode res)
    {
      // The default true must stay in step with WriteXmlSettings and the DefaultValue attribute.
      this.AllowAllButtonsUp=XmlUtil.Read(res, "allowAllButtonsUp", true);
    }

    /// <summary>
    /// Save the state into writer.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Save(XmlWriter writer)
    {
      writer.WriteStartElement("toggleGroup");
      base.Save(writer);
      writer.WriteEndElement();
    }

    internal override void WriteXmlSettings(XmlWriter writer)
    {
      XmlUtil.Write(writer, "allowAllButtonsUp", this.AllowAllButtonsUp, true);
    }

    /// <summary>
    /// Gets or sets the value indicating whether the second click will depress the button in this toggle group.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("RibbonToggleGroup.AllowAllButtonsUp", "Gets or sets whether the second click will depress the button in this toggle group.")]
    [DefaultValue(true)]
    public bool AllowAllButtonsUp
    {
      // The flag lives on the shared item, not on this object.
      get { return Sitem.canDepress; }

      set { Sitem.canDepress=value; }
    }

    /// <summary>
    /// Gets or sets the pressed button of this toggle group.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public RibbonToggleButton PressedButton
    {
      set
      {
        // Only presses the given button; nothing checks that it is a member of this group.
        if(value != null)
        {
          value.Pressed=true;
        }
        else
        {
          // Null releases whichever button the getter reports as pressed; nothing happens if none
          // is pressed.
          RibbonToggleButton b=PressedButton;
          if(b != null)
          {
            b.Pressed=false;
          }
        }
      }
      get
      {
        int cnt=this.Items.Count;
        for(int i=0; i < cnt; i++)
        {
          // Items that are not RibbonToggleButton are skipped and the first pressed one wins; null
          // means no button is pressed or Items is empty.
          RibbonToggleButton b=this.Items[i] as RibbonToggleButton;
          if(b != null)
          {
            if(b.Pressed)
            {
              return b;
            }
          }
        }
        return null;
      }
    }

    /// <summary>
    /// Gets the collection of child items of this RibbonToggleGroup.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("RibbonToggleGroup.Items", "Gets the collection of child items of this RibbonToggleGroup.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public RibbonItemCollection Items
    {
      get { return this.RIC; }
    }

    /// <summary>
    /// Sets a value indicating whether the Items should be serialized.
    /// </summary>
    protected bool ShouldSerializeItems()
    {
      // Items are written out only when the group holds at least one item.
      return this.RIC.Count > 0;
    }

    /// <summary>
    /// Occurs whenever the Pressed property valued is changed.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("RibbonToggleGroup.PressedButtonChanged", "Occurs when the Pressed property is changed for some button.")]
    public event EventHandler PressedButtonChanged
    {
      add { Sitem.PressedButtonChanged+=value; }
      // Removing tolerates a missing shared item; adding assumes it exists.
      remove { if(Sitem != null) Sitem.PressedButtonChanged-=value; }
    }

    /// <summary>
    /// Fires the PressedButtonChanged event.
    /// </summary>
    protected virtual void OnPressedButtonChanged(EventArgs e)
    {
      // Copying the delegate to a local keeps the null check and the call on the same invocation
      // list.
      EventHandler eh=Sitem.PressedButtonChanged;
      if(eh != null)
      {
        eh(this, e);
      }
    }

    internal void RaisePressedButtonChanged()
    {
      // A disposed group raises nothing; otherwise handlers run before the ribbon-level event.
      if(!this.IsDisposed)
      {
        this.OnPressedButtonChanged(EventArgs.Empty);
        this.PerformRibbonEvent(RibbonEventType.PressedButtonChanged);
      }
    }

    private CollapsibleGroupElement XRToggleGroup
    {
      get { return (CollapsibleGroupElement)this.XRibbonElement; }
    }

    private SharedToggleGroup Sitem
    {
      get { return (SharedToggleGroup)this.SharedItem; }
    }
  }
}
