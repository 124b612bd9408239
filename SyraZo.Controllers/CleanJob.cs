/*
 * Declares an internal class holding only an empty public constructor.
 */
namespace SyraZo.Controllers
{
    class CleanJob
    {
        public CleanJob()
        {
        }
    }
}
