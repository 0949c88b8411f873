using C1.Win.Chart;

// key prefixes
// FlexChart
//   AxisX
//     Base
//     Group
//     Title
//     MajorGrid
//     MinorGrid
//   AxisY
//     same as axisX
class AxisSerializer : ChartSerializerBase
{
  // default strings
  const string k_axisX = "C1Chart\\FlexChart\\Styles\\AxisX\\";
  const string k_axisY = "C1Chart\\FlexChart\\Styles\\AxisY\\";

  // Style strings
  const string k_Base = @"Base\";
  const string k_Group = @"Group\";
  const string k_Title = @"Title\";
  const string k_MajorGrid = @"MajorGrid\";
  const string k_MinorGrid = @"MinorGrid\";


  // deserialize
  // all
  internal void LoadAxes(ChartSettings settings, C1.Win.Chart.FlexChart chart)
  {
    // The calls are bracketed by BeginUpdate/EndUpdate so the chart sees all loaded values as one
    // change.
    chart.BeginUpdate();

    // do all the rest
    base.Deserialize(settings, chart);

    // and deal with all attached styles
    // AxisX, AxisY
    Deserialize(settings, chart.AxisX, k_axisX);
    Deserialize(settings, chart.AxisY, k_axisY);

    chart.EndUpdate();
  }

  static void Deserialize(ChartSettings settings, C1.Win.Chart.Axis axis, string prefixName)
  {
    // Whether the tick length was set explicitly is read before the default changes. An unset
    // value is then reset, so it follows the loaded default.
    bool isSet = axis.ShouldSerializeTickLength();
    axis.DefaultTickLength = settings.GetInt(prefixName + "TickLength", C1.Win.Chart.Axis.DefaultTickLengthValue);
    if (isSet == false)
      axis.ResetTickLength();

    Deserialize(settings, axis.Style,      prefixName + k_Base);
    Deserialize(settings, axis.GroupStyle, prefixName + k_Group);
    Deserialize(settings, axis.TitleStyle, prefixName + k_Title);
    Deserialize(settings, axis.MajorGridStyle, prefixName + k_MajorGrid);
    Deserialize(settings, axis.MinorGridStyle, prefixName + k_MinorGrid);
  }

  // reset to the defaults
  // all
  internal void ResetAxes(C1.Win.Chart.FlexChart chart)
  {
    chart.BeginUpdate();
    base.ResetChartColors(chart);

    // and all attached styles
    // AxisX, AxisY
    ResetAxis(chart.AxisX);
    ResetAxis(chart.AxisY);

    chart.EndUpdate();
  }

  static void ResetAxis(C1.Win.Chart.Axis axis)
  {
    // Only an axis with no explicit tick length has its default restored.
    if (axis.ShouldSerializeTickLength() == false)
    {
      axis.DefaultTickLength = C1.Win.Chart.Axis.DefaultTickLengthValue;
      axis.ResetTickLength();
    }

    ResetStyle(axis.Style);
    ResetStyle(axis.GroupStyle);
    ResetStyle(axis.TitleStyle);
    ResetStyle(axis.MajorGridStyle);
    ResetStyle(axis.MinorGridStyle);
  }
}
