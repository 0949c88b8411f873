using C1.Framework;

partial class RibbonLayoutPanel
{
	// The tabs or the style changed: the panel and its children are measured again at the next layout.
	internal void UpdateCachedMeasurements()
	{
		SetDirty(true, true);
	}

	// The ribbon's DPI changed: the sizes of the style set are scaled anew and everything is measured again.
	internal void OnDpiChanged()
	{
		// The style sizes are rescaled before the panel is marked dirty, so the next measuring
		// uses them.
		ApplyCurrentStyle();
		UpdateCachedMeasurements();
	}
}
