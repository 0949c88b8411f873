/*
 * Tooltip element that raises ToolTipRequested with ElementToolTipEventArgs.
 */
using System;

internal interface IElementToolTipSource : C1.Framework.IToolTipElement
{
    event EventHandler<C1.Win.Ribbon.ElementToolTipEventArgs> ToolTipRequested;
}
