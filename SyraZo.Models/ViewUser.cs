namespace SyraZo.Models
{
    /// <summary>
    /// A user as the user page sends it; Menu holds the ticked menu ids as "[1,2]".
    /// </summary>
    public class ViewUser
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public string Card { get; set; }
        public string Role { get; set; }
        public string Menu { get; set; }
    }
}
