using System;

namespace SyraZo.Controllers
{
    /// <summary>
    /// Marks an action that LoginAttribute lets through without a signed-in user.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public class NoLoginAttribute : Attribute
    {
    }
}
