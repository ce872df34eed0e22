/*
 * Declares a three-step edit contract: begin, then commit or cancel changes.
 */
namespace VallaNix
{
  public interface IEditableObject
  {
    void BeginEdit();
    void EndEdit();
    void CancelEdit();
  }
}
