using C1.Framework;

/// <exclude/>
internal class SizingGripPanel : RowPanel
{
	internal SizingGripPanel()
	{
	}
}
