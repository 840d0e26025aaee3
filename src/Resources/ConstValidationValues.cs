/*
 * Holds shared numeric limits as static fields: minimum and maximum bounds for input and output
 * settings, a QAM payload ratio and three output load levels.
 */
namespace TDXGui.Resources
{
  /// <summary>
  /// Each setting has a Min and Max pair; the fields are static but not readonly, so code can
  /// change them at run time.
  /// </summary>
  public static class ConstValidationValues
  {
    public static int Inputs_DVBS_Frequency_Min = 3400;
    public static int Inputs_DVBS_Frequency_Max = 12750;

    public static int Inputs_DVBT_Frequency_Min = 50500;
    public static int Inputs_DVBT_Frequency_Max = 858000;

    public static int Inputs_Symbolrate_Min = 0;
    public static int Inputs_Symbolrate_Max = 9999999;

    public static int Outputs_Frequency_Min = 47000;
    public static int Outputs_Frequency_Max = 862000;

    public static int Outputs_Symbolrate_Min = 3150;
    public static int Outputs_Symbolrate_Max = 7200;

    /// <summary>
    /// The subtitle offset range is symmetric around zero.
    /// </summary>
    public static int Outputs_SubtitleOffset_Min = -576;
    public static int Outputs_SubtitleOffset_Max = 576;
  }

  public static class ConstValues
  {
    /// <summary>
    /// The share of the QAM bit rate that carries payload: 235/255, about 0.9216.
    /// </summary>
    public static double Outputs_QAM_PayloadRatio = 235.0 / 255.0;
    /// <summary>
    /// Load levels in ascending order: 80, 90 and 95.
    /// </summary>
    public static double Outputs_eightyPercentLoad = 80.0;
    public static double Outputs_ninetyPercentLoad = 90.0;
    public static double Outputs_ninetyfivePercentLoad = 95.0;
  }


}
