/*
 * Bundles three entities into one object; each property stays null until assigned.
 */
using SyraZo.Entities;
namespace SyraZo.Models
{
    public class ExComputerLog
    {
        public BarInfo Bar { get; set; }

        public ComputerLog Log { get; set; }

        public AccountCenter Account { get; set; }
    }
}
