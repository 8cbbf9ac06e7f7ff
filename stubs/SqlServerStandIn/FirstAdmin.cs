// Part of the SQL Server stand-in: on an empty database, after the schema, the application row, the role
// ServiceAdmin and a first user in it, name and password from the appSettings FirstAdminName and FirstAdminPassword.
using System;
using System.Configuration;
using Npgsql;

namespace SqlServerStandIn
{
    static class FirstAdmin
    {
        public static void Create(NpgsqlConnection c)
        {
            Guid app = Guid.NewGuid(), role = Guid.NewGuid(), user = Guid.NewGuid();
            string name = ConfigurationManager.AppSettings["FirstAdminName"], password = ConfigurationManager.AppSettings["FirstAdminPassword"];
            string salt = StandInMembershipProvider.NewSalt();
            using (NpgsqlCommand cmd = new NpgsqlCommand(
                "INSERT INTO \"dbo\".\"aspnet_Applications\"(\"ApplicationName\", \"LoweredApplicationName\", \"ApplicationId\", \"Description\") VALUES ('/', '/', @app, NULL);" +
                "INSERT INTO \"dbo\".\"aspnet_Roles\"(\"ApplicationId\", \"RoleId\", \"RoleName\", \"LoweredRoleName\", \"Description\") VALUES (@app, @role, 'ServiceAdmin', 'serviceadmin', 'ServiceAdmin');" +
                "INSERT INTO \"dbo\".\"aspnet_Users\"(\"ApplicationId\", \"UserId\", \"UserName\", \"LoweredUserName\", \"IsAnonymous\", \"LastActivityDate\", \"FIO\") VALUES (@app, @user, @name, lower(@name), false, now(), @name);" +
                "INSERT INTO \"dbo\".\"aspnet_Membership\"(\"ApplicationId\", \"UserId\", \"Password\", \"PasswordFormat\", \"PasswordSalt\", \"IsApproved\", \"IsLockedOut\", \"CreateDate\", \"LastLoginDate\") VALUES (@app, @user, @hash, 1, @salt, true, false, now(), now());" +
                "INSERT INTO \"dbo\".\"aspnet_UsersInRoles\"(\"UserId\", \"RoleId\") VALUES (@user, @role);", c))
            {
                cmd.Parameters.AddWithValue("app", app);
                cmd.Parameters.AddWithValue("role", role);
                cmd.Parameters.AddWithValue("user", user);
                cmd.Parameters.AddWithValue("name", name);
                cmd.Parameters.AddWithValue("salt", salt);
                cmd.Parameters.AddWithValue("hash", StandInMembershipProvider.Hash(salt, password));
                cmd.ExecuteNonQuery();
            }
        }
    }
}
