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
  internal void LoadAxes(ChartSettings t, C1.Win.Chart.FlexChart u)
  {
    u.BeginUpdate();

    // do all the rest
    base.Deserialize(t, u);

    // and deal with all attached styles
    // AxisX, AxisY
    Deserialize(t, u.AxisX, k_axisX);
    Deserialize(t, u.AxisY, k_axisY);

    u.EndUpdate();
  }

  static void Deserialize(ChartSettings t, C1.Win.Chart.Axis u, string prefixName)
  {
    bool isSet = u.ShouldSerializeTickLength();
    u.DefaultTickLength = t.GetInt(prefixName + "TickLength", C1.Win.Chart.Axis.DefaultTickLengthValue);
    if (isSet == false)
      u.ResetTickLength();

    Deserialize(t, u.Style,      prefixName + k_Base);
    Deserialize(t, u.GroupStyle, prefixName + k_Group);
    Deserialize(t, u.TitleStyle, prefixName + k_Title);
    Deserialize(t, u.MajorGridStyle, prefixName + k_MajorGrid);
    Deserialize(t, u.MinorGridStyle, prefixName + k_MinorGrid);
  }

  // serialize
  // all
  internal void ResetAxes(C1.Win.Chart.FlexChart t)
  {
    t.BeginUpdate();
    base.Serialize(t);

    // and all attached styles
    // AxisX, AxisY
    Serialize(t.AxisX);
    Serialize(t.AxisY);

    t.EndUpdate();
  }

  static void Serialize(C1.Win.Chart.Axis t)
  {
    if (t.ShouldSerializeTickLength() == false)
    {
      t.DefaultTickLength = C1.Win.Chart.Axis.DefaultTickLengthValue;
      t.ResetTickLength();
    }

    Serialize(t.Style);
    Serialize(t.GroupStyle);
    Serialize(t.TitleStyle);
    Serialize(t.MajorGridStyle);
    Serialize(t.MinorGridStyle);
  }
}
