/*
 * Declares a RowPanel subtype that adds only an internal constructor.
 */
using C1.Framework;

internal class EmptyRowPanel : RowPanel
{
	internal EmptyRowPanel()
	{
	}
}
