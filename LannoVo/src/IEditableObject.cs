/*
 * Declares a begin, end and cancel trio for editing an object.
 */
namespace LannoVo
{
  public interface IEditableObject
  {
    void BeginEdit();
    void EndEdit();
    void CancelEdit();
  }
}
