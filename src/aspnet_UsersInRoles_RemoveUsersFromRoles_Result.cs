/*
 * Carries one result row of two strings, Column1 and Name.
 */
namespace NORDEVIK
{
    public partial class aspnet_UsersInRoles_RemoveUsersFromRoles_Result
    {
        public string Column1 { get; set; }
        public string Name { get; set; }
    }
}
