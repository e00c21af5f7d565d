/*
 * Exception type that carries only a message, so callers can catch connection failures apart from
 * other exceptions.
 */
namespace IxreZo.Core.Exceptions;

public class ConnectException : Exception
{
    public ConnectException(string message) : base(message)
    {
    }
}
