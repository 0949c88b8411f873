using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using C1.Framework;
using C1.Win.Ribbon.Localization;
using System.Xml;

namespace C1.Win.Ribbon
{
  /// <summary>
  /// Represents a container for QAT items which appears on the left of the ribbon.
  /// </summary>
  public class RibbonTopToolBar : RibbonItemContainer
  {
    /// <summary>
    /// Initializes a new instance of the RibbonTopToolBar class.
    /// </summary>
    public RibbonTopToolBar() : base()
    {
    }

    /// <summary>
    /// Create client object and attach to object model.
    /// </summary>
    internal override void CreateXRibbonElement()
    {
      this.XRibbonElement=new QuickAccessElement(this);
    }

    /// <summary>
    /// Gets or sets whether RibbonTopToolBar is visible.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("RibbonTopToolBar.Visible", "Gets or sets whether RibbonTopToolBar is visible.")]
    public override bool Visible
    {
      get
      {
        return base.Visible;
      }
      set
      {
        if(Visible != value)
        {
          base.Visible=value;
          // The ribbon layout update is skipped while _bRibbonSuspended is set.
          if(!_bRibbonSuspended)
          {
            this.Ribbon.UpdateState(true, true);
          }
        }
      }
    }

    /// <summary>
    /// Native Item Type Code.
    /// </summary>
    internal override RibbonItemTypeCode GetItemTypeCode()
    {
      return RibbonItemTypeCode.TopToolBar;
    }

    internal override string GetEditorCaption(ItemListType listType)
    {
      switch(listType)
      {
        case ItemListType.Items:
          return Strings.MiscStrings.TopToolBarItemsCE;
      }
      // Only the Items list has an editor caption. Other lists get null.
      return null;
    }

    /// <summary>
    /// Load the state from XmlNode.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Load(XmlNode node, ISupportDeserialization rc)
    {
      // The id is read into Name before the container loads its items.
      this.Name=XmlUtil.Read(node, "id", string.Empty);
      base.Load(node, rc);
    }

    /// <summary>
    /// Save the state into writer.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Save(XmlWriter writer)
    {
      writer.WriteStartElement("topToolBar");
      base.Save(writer);
      writer.WriteEndElement();
    }

    /// <summary>
    /// A toolbar that is empty or has only hidden children counts as not docked.
    /// </summary>
    internal bool IsDocked
    {
      get { return ((QuickAccessElement)this.XRibbonElement).HasVisibleChildren; }
    }
  }
}
