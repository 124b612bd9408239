/*
 * Plain pair of a bar code and a chain scheme name.
 */
namespace SyraZo.Entities
{
    public class ChainOp
    {
        public string sBarCode { get; set; }
        public string sChainScheme { get; set; }
    }
}
