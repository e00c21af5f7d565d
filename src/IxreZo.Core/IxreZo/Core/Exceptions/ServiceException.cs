/*
 * Exception type that carries only a message, so callers can catch service failures apart from
 * other exceptions.
 */
namespace IxreZo.Core.Exceptions;

public class ServiceException : Exception
{
    public ServiceException(string message) : base(message)
    {
    }
}
