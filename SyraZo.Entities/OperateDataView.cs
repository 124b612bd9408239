/*
 * Plain row holding a table name and its creation time as text.
 */
namespace SyraZo.Entities
{
    public class OperateDataView
    {
        public string TableName { get; set; }
        public string CreateTime { get; set; }
    }
}
