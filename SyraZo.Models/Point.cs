/*
 * Carries two plain integers that default to zero, with no logic attached.
 */
namespace SyraZo.Models
{
    public class Point
    {
        public int pointType { get; set; }
        public int pointMode { get; set; }
    }
}
