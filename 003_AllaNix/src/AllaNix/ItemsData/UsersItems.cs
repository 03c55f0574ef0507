using SQLite;

namespace AllaNix.ItemsData
{
    /// <summary>
    /// Staff member; the password is sent to the server to sign in, RoleID above 2 has no settings.
    /// </summary>
    [Table("Users")]
    public class UsersItems
    {
        [PrimaryKey]
        [Column("ID")]
        public int ID { get; set; }
        public string DisplayName { get; set; }
        public int RoleID { get; set; }
        public string Password { get; set; }
    }
}
