/*
 * Raise methods for events fired when ribbon parts are read back: items, hosted controls from XML,
 * groups, tabs and contextual tab groups; IRibbonControl inherits it.
 */
using System.ComponentModel;

namespace C1.Win.Ribbon
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ISupportDeserialization
    {
        void RaiseItemDeserialized(ItemDeserializedEventArgs e);

        void RaiseControlHostFromXml(ControlHostFromXmlNodeEventArgs e);

        void RaiseGroupDeserialized(GroupDeserializedEventArgs e);

        void RaiseTabDeserialized(TabDeserializedEventArgs e);

        void RaiseTabGroupDeserialized(TabGroupDeserializedEventArgs e);
    }
}
