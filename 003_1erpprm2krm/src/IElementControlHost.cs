/*
 * Hosts a WinForms control for an element through attach, bind, detach and refresh steps.
 */
using System.Windows.Forms;

internal interface IElementControlHost
{
    void Attach();

    void Bind(C1.Framework.Element element);

    void Detach();

    void Refresh();

    Control GetControl();
}
