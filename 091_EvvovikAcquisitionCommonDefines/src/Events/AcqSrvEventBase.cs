/*
 * Base for event payloads; it carries only the Guid of the order concerned.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines.Events
{
  public class AcqSrvEventBase
  {
    public Guid OrderId;
  }
}
