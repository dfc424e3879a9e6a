using System;

/// <summary>
/// Carries only a message; no constructor takes an inner exception.
/// </summary>
internal class InvalidEntityException : Exception
{
    public InvalidEntityException(string message)
        : base(message)
    {
    }
}
