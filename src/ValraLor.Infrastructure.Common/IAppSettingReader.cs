namespace ValraLor.Infrastructure.Common
{
    /// <summary>
    /// Reads the raw value of an application setting by key; returns null when the key is not set.
    /// </summary>
    public interface IAppSettingReader
    {
        string ReadValue(string key);
    }
}
