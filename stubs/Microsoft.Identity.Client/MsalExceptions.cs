// Stand-in for Microsoft.Identity.Client: the exceptions the app catches or is handed.
namespace Microsoft.Identity.Client;

public class MsalException : Exception
{
    public MsalException(string message) : base(message) { }
}

/// <summary>A failure on the device, such as a refused sign-in.</summary>
public class MsalClientException : MsalException
{
    public MsalClientException(string message) : base(message) { }
}

public class MsalServiceException : MsalException
{
    public MsalServiceException(string message) : base(message) { }
}

/// <summary>No token can be given silently: the user has to sign in interactively.</summary>
public class MsalUiRequiredException : MsalServiceException
{
    public MsalUiRequiredException(string message) : base(message) { }
}
