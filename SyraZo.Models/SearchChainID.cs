/*
 * Wraps a single string SerialID, which is null until set.
 */
namespace SyraZo.Models
{
    public class SearchChainID
    {
        /// <summary>
        /// ID号
        /// </summary>
        public string SerialID { get; set; }
    }
}
