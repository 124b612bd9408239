/*
 * Holds rule options as a list of named, typed values that SchemeController serializes to JSON and
 * reads back by Name.
 */
using System.Collections.Generic;
using SyraZo.Entities;


namespace SyraZo.Controllers
{
   public class ChainOption
    {
       public List<OptionParameter> ChainOpt { get; set; }
    }

    public class OptionParameter
    {
        public string Name { get; set; }
        public string DataType { get; set; }
        public object Value { get; set; }

    }
}
