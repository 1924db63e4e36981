using System;

namespace RaltaZa.IoC
{
    /// <summary>
    /// Mark a class with this attribute to prevent auto registration into container
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DoNotRegisterInContainerAttribute : Attribute
    {
    }
}
