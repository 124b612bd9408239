/*
 * Plain row holding date-time text and integer fee and time.
 */
using System;

namespace SyraZo.Entities
{
    public class ConsumeItem
    {
        public string DateTime { get; set; }
        public int Fee { get; set; }
        public int Time { get; set; }
    }
}
