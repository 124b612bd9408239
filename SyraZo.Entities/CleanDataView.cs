/*
 * Plain row holding a table name, its record count, and four space figures kept as strings.
 */
namespace SyraZo.Entities
{
    public class CleanDataView
    {
        public string TableName { get; set; }
        public int RecordCount { get; set; }
        public string SpaceUsed { get; set; }
        public string Used { get; set; }
        public string IndexUsed { get; set; }
        public string UnUsed { get; set; }
        

    }
}
