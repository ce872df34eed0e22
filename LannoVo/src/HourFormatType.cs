/*
 * Enumerates named hour-format choices: 24-hour, 12-hour and three AM/PM variants.
 */
namespace LannoVo
{
  public enum HourFormatType
  {
    Hours24,
    Hours12,
    AMPM0,
    AMPM1,
    AMPMOnce
  }
}
