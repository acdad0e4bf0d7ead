using System.Runtime.Serialization;

namespace GarreRex.Exceptions;

public class BusinessLayerException : Exception
{
    /// <summary>
    /// Only the int constructor sets this, so every other constructor leaves Code at 0.
    /// </summary>
    private readonly int _code;
    public int Code => _code;
    public string? Caption { get; set; }

    // Constructor, który przyjmuje tylko wiadomość
    public BusinessLayerException(string message) : base(message)
    {
    }

    // Constructor, który przyjmuje wiadomość i caption
    public BusinessLayerException(string message, string caption) : base(message)
    {
        Caption = caption;
    }

    // Constructor, który przyjmuje wiadomość, caption i inner exception
    public BusinessLayerException(string message, string caption, Exception inner) : base(message, inner)
    {
        Caption = caption;
    }

    // Constructor, który przyjmuje wiadomość i inner exception
    public BusinessLayerException(string message, Exception inner) : base(message, inner)
    {
    }

    // Constructor, wymagany do prawidłowej serializacji
    protected BusinessLayerException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    /// <summary>
    /// With this constructor Caption stays null, and Message is the default text from the base
    /// Exception.
    /// </summary>
    public BusinessLayerException(int code)
    {
        _code = code;
    }
}
