namespace Braranex.SDK.Security.Authentication
{
    /// <summary>
    /// Describes authentication credentials.
    /// </summary>
    public interface IAuthenticationCredentials
    {
        /// <summary>
        /// Both values are settable so credentials can be filled after creation.
        /// </summary>
        string Username { get; set; }
        string Password { get; set; }
    }
}
