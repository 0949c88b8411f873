/*
 * Registers a list of IPopupLocator entries and closes popups; IRibbonKeyboardHost extends it.
 */
using System.Collections.Generic;

internal interface IPopupManager
{
    void RegisterPopups(List<IPopupLocator> popups);

    void ClosePopups();
}
