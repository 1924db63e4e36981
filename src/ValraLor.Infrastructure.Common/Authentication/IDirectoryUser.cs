namespace ValraLor.Infrastructure.Common.Authentication
{
    /// <summary>
    /// A user of the directory.
    /// </summary>
    public interface IDirectoryUser
    {
        string UserName { get; }

        string Email { get; }

        string DisplayName { get; }
    }
}
