using System.Collections.Generic;

namespace SyraZo.Common
{
    /// <summary>
    /// One query condition on a mapped property: Value for the comparisons, Values for In, LowValue and
    /// HighValue for Between.
    /// </summary>
    public class Parameter
    {
        public string Name { get; set; }
        public ConditionType Operator { get; set; }
        public object Value { get; set; }
        public List<object> Values { get; set; }
        public object LowValue { get; set; }
        public object HighValue { get; set; }
    }

    public class SortOrder
    {
        public string Name { get; set; }
        public bool Descending { get; set; }
    }
}
