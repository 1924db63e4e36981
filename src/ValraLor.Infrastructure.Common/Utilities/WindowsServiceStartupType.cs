namespace ValraLor.Infrastructure.Common.Utilities
{
    /// <summary>
    /// A Windows service's start type; the values are those of the service's "Start" registry value.
    /// </summary>
    public enum WindowsServiceStartupType
    {
        Boot = 0,
        System = 1,
        Auto = 2,
        Manual = 3,
        Disabled = 4
    }
}
