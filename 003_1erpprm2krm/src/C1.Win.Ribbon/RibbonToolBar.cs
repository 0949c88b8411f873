using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using C1.Framework;
using C1.Win.Ribbon.Localization;
using System.Xml;

namespace C1.Win.Ribbon
{
  /// <summary>
  /// Represents a toolbar container for ribbon items.
  /// </summary>
  public class RibbonToolBar : RibbonItemContainer
  {
    /// <summary>
    /// Initializes a new instance of the RibbonToolBar class.
    /// </summary>
    public RibbonToolBar() : base()
    {
    }

    /// <summary>
    /// Create client object and attach to object model.
    /// </summary>
    internal override void CreateXRibbonElement()
    {
      this.XRibbonElement=new ItemPanelElement(this);
    }

    /// <summary>
    /// Creates RibbonItem object to be used as shared object.
    /// </summary>
    internal override void CreateSharedItem()
    {
      // XRToolBar casts XRibbonElement, so this relies on CreateXRibbonElement having run first.
      this.SharedItem=new SharedToolBar(this.XRToolBar);
    }

    /// <summary>
    /// Native Item Type Code.
    /// </summary>
    internal override RibbonItemTypeCode GetItemTypeCode()
    {
      return RibbonItemTypeCode.ToolBar;
    }

    internal override string GetEditorCaption(ItemListType listType)
    {
      switch(listType)
      {
        case ItemListType.Items:
          return Strings.MiscStrings.ToolBarItemsCE;
      }
      // Other list types have no caption.
      return null;
    }

    /// <summary>
    /// Save the state into writer.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Save(XmlWriter writer)
    {
      // The "toolBar" element wraps the base class output and marks this item type in the saved
      // XML.
      writer.WriteStartElement("toolBar");
      base.Save(writer);
      writer.WriteEndElement();
    }

    internal override void ReadXmlSettings(XmlNode res)
    {
      // The defaults 5 and 3 must match WriteXmlSettings and the DefaultValue attributes so the
      // three stay consistent.
      this.MarginTop=XmlUtil.Read(res, "marginTop", 5);
      this.MarginBottom=XmlUtil.Read(res, "marginBottom", 3);
    }

    internal override void WriteXmlSettings(XmlWriter writer)
    {
      XmlUtil.Write(writer, "marginTop", this.MarginTop, 5);
      XmlUtil.Write(writer, "marginBottom", this.MarginBottom, 3);
    }

    /// <summary>
    /// Gets or sets the top margin for the RibbonToolBar.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("RibbonToolBar.MarginTop", "Gets or sets the top margin for the RibbonToolBar.")]
    [DefaultValue(5)]
    [Localizable(true)]
    public int MarginTop
    {
      // Margins are stored on the shared item, not on this object, and no range check is applied
      // here.
      get { return Sitem.marginTop; }
      set { Sitem.marginTop=value; }
    }

    /// <summary>
    /// Gets or sets the bottom margin for the RibbonToolBar.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("RibbonToolBar.MarginBottom", "Gets or sets the bottom margin for the RibbonToolBar.")]
    [DefaultValue(3)]
    [Localizable(true)]
    public int MarginBottom
    {
      get { return Sitem.marginBottom; }
      set { Sitem.marginBottom=value; }
    }

    private ItemPanelElement XRToolBar
    {
      get { return (ItemPanelElement)this.XRibbonElement; }
    }

    private SharedToolBar Sitem
    {
      get { return (SharedToolBar)this.SharedItem; }
    }
  }
}
