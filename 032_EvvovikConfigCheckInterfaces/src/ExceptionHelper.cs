using System;

namespace Evvovik.ConfigCheck.Interfaces
{
  /// <summary>
  /// Flattens exceptions into plain text, one message per line; a null argument yields an empty
  /// string rather than throwing.
  /// </summary>
  public static class ExceptionHelper
  {
    /// <summary>
    /// Gets the exception text from an AggregateException.
    /// </summary>
    /// <param name="aggregateException">The aggregate exception.</param>
    /// <returns>
    /// The complete exception text.
    /// </returns>
    public static string GetExceptionText(AggregateException aggregateException)
    {
      var completeText = string.Empty;
      // An empty group also yields an empty string.
      if (aggregateException != null && aggregateException.InnerExceptions != null)
      {
        var i = 0;
        var stringBuilder = new System.Text.StringBuilder();
        foreach (var innerException in aggregateException.InnerExceptions)
        {
          i++;
          // Numbering starts at 1, and each inner exception is expanded with its own inner chain,
          // so one entry may span several lines.
          var text = string.Format("Exception [{0}]: {1}", i, GetExceptionText(innerException));
          stringBuilder.AppendLine(text);
        }

        completeText = stringBuilder.ToString();
      }

      return completeText;
    }

    /// <summary>
    /// Gets the complete exception text out of an <see cref="Exception"/>.
    /// </summary>
    /// <param name="exception">The exception.</param>
    public static string GetExceptionText(Exception exception)
    {
      var completeText = string.Empty;
      if (exception != null)
      {
        var stringBuilder = new System.Text.StringBuilder();
        // Walks the InnerException chain outermost first, e.g. a wrapper with one cause gives two
        // lines.
        for (var currentEx = exception; currentEx != null; currentEx = currentEx.InnerException)
        {
          var text = string.Format(@"{0}", currentEx.Message);
          stringBuilder.AppendLine(text);
        }

        completeText = stringBuilder.ToString();
      }

      return completeText;
    }
  }
}
