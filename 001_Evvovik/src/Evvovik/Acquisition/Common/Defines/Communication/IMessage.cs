/*
 * Message contract: a settable Command and Data, a generic typed getter and a read-only ClientId.
 */
namespace Evvovik.Acquisition.Common.Defines.Communication
{
  public interface IMessage
  {
    Command   Command   { get; set; }
    object    Data      { get; set; }
    T         GetTypedData <T>();
    string    ClientId  { get; }
  }
}
