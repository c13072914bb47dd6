/*
 * Scan modes numbered implicitly; dostandard is 0, the default, and dotemplate is 5.
 */
namespace Evvovik.Acquisition.Common.Defines
{
  public enum ScanMode
  {
    dostandard,
    dooem,
    doservice,
    doaccept,
    doconst,
    dotemplate
  }
}
