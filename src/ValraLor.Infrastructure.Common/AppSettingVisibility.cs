namespace ValraLor.Infrastructure.Common
{
    /// <summary>
    /// Whether a setting is listed in the documentation of configuration keys.
    /// <see cref="Hidden"/> is the default; hidden keys are listed only on request.
    /// </summary>
    public enum AppSettingVisibility
    {
        Hidden = 0,
        Visible = 1
    }
}
