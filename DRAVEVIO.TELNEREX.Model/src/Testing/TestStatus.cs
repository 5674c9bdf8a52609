/*
 * Test outcomes marked as flags, with implicit values NotRun 0, Fail 1, Success 2.
 */
using System;

namespace DRAVEVIO.TELNEREX.Model.Testing
{
  [Flags]
  public enum TestStatus
  {
    NotRun,
    Fail,
    Success
  }
}
