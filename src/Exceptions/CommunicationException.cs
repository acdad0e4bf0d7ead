/*
 * Exception for communication failures; constructors pair a message with an optional HTTP status
 * code and inner exception.
 */
namespace GarreRex.Exceptions;

public class CommunicationException : Exception
{
    /// <summary>
    /// Stays zero when a constructor without a status code is used.
    /// </summary>
    private int HttpCode
    {
        get; set;
    }

    public CommunicationException(string message) : base(message)
	{
	}

	public CommunicationException(string message, int http) : base(message)
	{
        HttpCode = http;
    }

    public CommunicationException(string message, Exception inner) : base(message, inner)
	{
	}

    public CommunicationException(string message, int http, Exception inner) : base(message, inner)
	{
        HttpCode = http;
    }
}
