using System;

namespace TorbeRo.Base.Exceptions
{
    /// <summary>The storage has no such item (HTTP 404).</summary>
    public class Status404Exception : Exception
    {
        public Status404Exception(string message) : base(message) { }
    }

    /// <summary>Access to the storage or the sign-in was refused (HTTP 403).</summary>
    public class Status403Exception : Exception
    {
        public Status403Exception(string message) : base(message) { }
    }
}
