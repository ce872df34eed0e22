/*
 * Enumerates repeat frequencies from hourly to yearly, with None last.
 */
namespace LannoVo
{
  public enum RecurrencyFrequency
  {
    Hourly,
    Daily,
    Weekly,
    Monthly,
    Yearly,
    None
  }
}
