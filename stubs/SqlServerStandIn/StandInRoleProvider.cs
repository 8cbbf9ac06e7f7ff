// Stands in for System.Web.Security.SqlRoleProvider, which needs SQL Server's aspnet_* stored
// procedures. This one works over the same aspnet_* tables that the entity classes map (schema
// "dbo" in PostgreSQL), with plain Npgsql, and has only the members the program calls.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Configuration.Provider;
using System.Web.Security;
using Npgsql;

namespace SqlServerStandIn
{
    public class StandInRoleProvider : RoleProvider
    {
        string connectionString;

        public override string ApplicationName { get; set; }

        public override void Initialize(string name, NameValueCollection config)
        {
            if (string.IsNullOrEmpty(name)) name = "StandInRoleProvider";
            base.Initialize(name, config);
            connectionString = ConfigurationManager.ConnectionStrings[config["connectionStringName"]].ConnectionString;
            ApplicationName = string.IsNullOrEmpty(config["applicationName"]) ? "/" : config["applicationName"];
        }

        NpgsqlConnection Open() { return StandInMembershipProvider.Open(connectionString); }

        NpgsqlCommand Cmd(NpgsqlConnection conn, string sql, params object[] nameValues)
        {
            var cmd = StandInMembershipProvider.Cmd(conn, sql, nameValues);
            cmd.Parameters.AddWithValue("app", ApplicationName.ToLowerInvariant());
            return cmd;
        }

        string[] Strings(NpgsqlCommand cmd)
        {
            var list = new List<string>();
            using (var r = cmd.ExecuteReader())
                while (r.Read()) list.Add(r.GetString(0));
            return list.ToArray();
        }

        const string AppIdQuery = "SELECT \"ApplicationId\" FROM \"dbo\".\"aspnet_Applications\" WHERE \"LoweredApplicationName\" = @app";

        /// <summary>
        /// In IsUserInRole and the two lookups below, a null name counts as empty and simply
        /// matches nothing; SqlRoleProvider throws ArgumentNullException for null instead.
        /// </summary>
        public override bool IsUserInRole(string username, string roleName)
        {
            using (var conn = Open())
                return Cmd(conn, "SELECT 1 FROM \"dbo\".\"aspnet_UsersInRoles\" ur " +
                    "JOIN \"dbo\".\"aspnet_Users\" u ON u.\"UserId\" = ur.\"UserId\" JOIN \"dbo\".\"aspnet_Roles\" r ON r.\"RoleId\" = ur.\"RoleId\" " +
                    "WHERE u.\"ApplicationId\" = (" + AppIdQuery + ") AND r.\"ApplicationId\" = u.\"ApplicationId\" AND u.\"LoweredUserName\" = @u AND r.\"LoweredRoleName\" = @r",
                    "u", (username ?? "").ToLowerInvariant(), "r", (roleName ?? "").ToLowerInvariant()).ExecuteScalar() != null;
        }

        public override string[] GetRolesForUser(string username)
        {
            using (var conn = Open())
                return Strings(Cmd(conn, "SELECT r.\"RoleName\" FROM \"dbo\".\"aspnet_UsersInRoles\" ur " +
                    "JOIN \"dbo\".\"aspnet_Users\" u ON u.\"UserId\" = ur.\"UserId\" JOIN \"dbo\".\"aspnet_Roles\" r ON r.\"RoleId\" = ur.\"RoleId\" " +
                    "WHERE u.\"ApplicationId\" = (" + AppIdQuery + ") AND u.\"LoweredUserName\" = @u ORDER BY r.\"RoleName\"",
                    "u", (username ?? "").ToLowerInvariant()));
        }

        public override string[] GetUsersInRole(string roleName)
        {
            using (var conn = Open())
                return Strings(Cmd(conn, "SELECT u.\"UserName\" FROM \"dbo\".\"aspnet_UsersInRoles\" ur " +
                    "JOIN \"dbo\".\"aspnet_Users\" u ON u.\"UserId\" = ur.\"UserId\" JOIN \"dbo\".\"aspnet_Roles\" r ON r.\"RoleId\" = ur.\"RoleId\" " +
                    "WHERE r.\"ApplicationId\" = (" + AppIdQuery + ") AND r.\"LoweredRoleName\" = @r ORDER BY u.\"UserName\"",
                    "r", (roleName ?? "").ToLowerInvariant()));
        }

        public override void AddUsersToRoles(string[] usernames, string[] roleNames)
        {
            using (var conn = Open())
            using (var tx = conn.BeginTransaction())
            {
                foreach (string roleName in roleNames)
                {
                    object roleId = Cmd(conn, "SELECT \"RoleId\" FROM \"dbo\".\"aspnet_Roles\" WHERE \"ApplicationId\" = (" + AppIdQuery + ") AND \"LoweredRoleName\" = @r",
                        "r", roleName.ToLowerInvariant()).ExecuteScalar();
                    if (roleId == null) throw new ProviderException("The role '" + roleName + "' was not found.");
                    foreach (string username in usernames)
                    {
                        object userId = Cmd(conn, "SELECT \"UserId\" FROM \"dbo\".\"aspnet_Users\" WHERE \"ApplicationId\" = (" + AppIdQuery + ") AND \"LoweredUserName\" = @u",
                            "u", username.ToLowerInvariant()).ExecuteScalar();
                        if (userId == null) throw new ProviderException("The user '" + username + "' was not found.");
                        object present = Cmd(conn, "SELECT 1 FROM \"dbo\".\"aspnet_UsersInRoles\" WHERE \"UserId\" = @u AND \"RoleId\" = @r",
                            "u", userId, "r", roleId).ExecuteScalar();
                        if (present != null) throw new ProviderException("The user '" + username + "' is already in role '" + roleName + "'.");
                        Cmd(conn, "INSERT INTO \"dbo\".\"aspnet_UsersInRoles\" (\"UserId\", \"RoleId\") VALUES (@u, @r)",
                            "u", userId, "r", roleId).ExecuteNonQuery();
                    }
                }
                tx.Commit();
            }
        }

        public override bool RoleExists(string roleName) { throw new NotSupportedException(); }
        public override void CreateRole(string roleName) { throw new NotSupportedException(); }
        public override string[] GetAllRoles() { throw new NotSupportedException(); }
        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole) { throw new NotSupportedException(); }
        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames) { throw new NotSupportedException(); }
        public override string[] FindUsersInRole(string roleName, string usernameToMatch) { throw new NotSupportedException(); }
    }
}
