/*
 * File and directory change kinds; Changed is 0, so an unset value reads as Changed.
 */
namespace RaltaZa.Runners.CanvasToScript.Domain
{
    public enum FileChangeStatus
    {
        Changed,
        Added,
        Removed,
        Not_Changed,
        Directory_Changed,
        Directory_Added,
        Directory_Removed
    }
}
