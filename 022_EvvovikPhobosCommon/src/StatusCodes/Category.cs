/*
 * Outcome classes for status codes, stored as a byte; Success is 0.
 */
namespace Evvovik.Phobos.Common.StatusCodes
{
    public enum Category : byte
    {
        Success,
        TechnicalException,
        BusinessException
    }
}
