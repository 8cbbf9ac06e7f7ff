// Stands in for System.Web.Security.SqlMembershipProvider, which needs SQL Server's aspnet_*
// stored procedures. This one works over the same aspnet_* tables that the entity classes map
// (schema "dbo" in PostgreSQL), with plain Npgsql, and has only the members the program calls.
// Password: PasswordFormat 1, base64(SHA256(UTF-8 bytes of PasswordSalt + password)).
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;
using System.Web.Security;
using Npgsql;

namespace SqlServerStandIn
{
    public class StandInMembershipProvider : MembershipProvider
    {
        string connectionString;

        public override string ApplicationName { get; set; }

        public override void Initialize(string name, NameValueCollection config)
        {
            if (string.IsNullOrEmpty(name)) name = "StandInMembershipProvider";
            base.Initialize(name, config);
            connectionString = ConfigurationManager.ConnectionStrings[config["connectionStringName"]].ConnectionString;
            ApplicationName = string.IsNullOrEmpty(config["applicationName"]) ? "/" : config["applicationName"];
        }

        NpgsqlConnection Open() { return Open(connectionString); }

        internal static NpgsqlConnection Open(string connectionString)
        {
            var conn = new NpgsqlConnection(connectionString);
            conn.Open();
            return conn;
        }

        internal static NpgsqlCommand Cmd(NpgsqlConnection conn, string sql, params object[] nameValues)
        {
            var cmd = new NpgsqlCommand(sql, conn);
            for (int i = 0; i < nameValues.Length; i += 2)
                cmd.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1] ?? DBNull.Value);
            return cmd;
        }

        internal static string NewSalt()
        {
            var saltBytes = new byte[16];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(saltBytes);
            return Convert.ToBase64String(saltBytes);
        }

        internal static string Hash(string salt, string password)
        {
            using (var sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(salt + password)));
        }

        object AppId(NpgsqlConnection conn)
        {
            return Cmd(conn, "SELECT \"ApplicationId\" FROM \"dbo\".\"aspnet_Applications\" WHERE \"LoweredApplicationName\" = @a",
                "a", ApplicationName.ToLowerInvariant()).ExecuteScalar();
        }

        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion,
            string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status)
        {
            if (string.IsNullOrWhiteSpace(username)) { status = MembershipCreateStatus.InvalidUserName; return null; }
            // Only an empty password is refused here, while SqlMembershipProvider also enforces
            // its configured minimum length, non-alphanumeric count and strength expression, and
            // checks email uniqueness when that setting is on.
            if (string.IsNullOrEmpty(password)) { status = MembershipCreateStatus.InvalidPassword; return null; }
            username = username.Trim();
            using (var conn = Open())
            using (var tx = conn.BeginTransaction())
            {
                object appId = AppId(conn);
                if (appId == null)
                {
                    appId = Guid.NewGuid();
                    Cmd(conn, "INSERT INTO \"dbo\".\"aspnet_Applications\" (\"ApplicationName\", \"LoweredApplicationName\", \"ApplicationId\") VALUES (@n, @l, @id)",
                        "n", ApplicationName, "l", ApplicationName.ToLowerInvariant(), "id", appId).ExecuteNonQuery();
                }
                object existing = Cmd(conn, "SELECT 1 FROM \"dbo\".\"aspnet_Users\" WHERE \"ApplicationId\" = @a AND \"LoweredUserName\" = @l",
                    "a", appId, "l", username.ToLowerInvariant()).ExecuteScalar();
                if (existing != null) { status = MembershipCreateStatus.DuplicateUserName; return null; }

                Guid userId = providerUserKey is Guid ? (Guid)providerUserKey : Guid.NewGuid();
                DateTime now = DateTime.UtcNow;
                string salt = NewSalt();

                Cmd(conn, "INSERT INTO \"dbo\".\"aspnet_Users\" (\"ApplicationId\", \"UserId\", \"UserName\", \"LoweredUserName\", \"IsAnonymous\", \"LastActivityDate\") " +
                    "VALUES (@a, @u, @n, @l, false, @d)",
                    "a", appId, "u", userId, "n", username, "l", username.ToLowerInvariant(), "d", now).ExecuteNonQuery();
                Cmd(conn, "INSERT INTO \"dbo\".\"aspnet_Membership\" (\"ApplicationId\", \"UserId\", \"Password\", \"PasswordFormat\", \"PasswordSalt\", \"Email\", " +
                    "\"IsApproved\", \"IsLockedOut\", \"CreateDate\", \"LastLoginDate\") VALUES (@a, @u, @p, 1, @s, @e, @ap, false, @d, @d)",
                    "a", appId, "u", userId, "p", Hash(salt, password), "s", salt, "e", email, "ap", isApproved, "d", now).ExecuteNonQuery();
                tx.Commit();
                status = MembershipCreateStatus.Success;
                return new MembershipUser(Name, username, userId, email, null, null, isApproved, false, now, now, now, now, DateTime.MinValue);
            }
        }

        public override bool ValidateUser(string username, string password)
        {
            if (string.IsNullOrEmpty(username) || password == null) return false;
            using (var conn = Open())
            {
                Guid userId; string hash, salt;
                using (var r = Cmd(conn, "SELECT m.\"UserId\", m.\"Password\", m.\"PasswordSalt\" FROM \"dbo\".\"aspnet_Membership\" m " +
                    "JOIN \"dbo\".\"aspnet_Users\" u ON u.\"UserId\" = m.\"UserId\" JOIN \"dbo\".\"aspnet_Applications\" a ON a.\"ApplicationId\" = u.\"ApplicationId\" " +
                    "WHERE a.\"LoweredApplicationName\" = @a AND u.\"LoweredUserName\" = @l AND m.\"IsApproved\" AND NOT m.\"IsLockedOut\"",
                    "a", ApplicationName.ToLowerInvariant(), "l", username.Trim().ToLowerInvariant()).ExecuteReader())
                {
                    if (!r.Read()) return false;
                    userId = r.GetGuid(0);
                    hash = r.IsDBNull(1) ? null : r.GetString(1);
                    salt = r.IsDBNull(2) ? "" : r.GetString(2);
                }
                // A wrong password just returns false without recording a failed attempt, so this
                // code never sets IsLockedOut, unlike SqlMembershipProvider, which counts failures
                // and locks the user after MaxInvalidPasswordAttempts within
                // PasswordAttemptWindow.
                if (hash != Hash(salt, password)) return false;
                DateTime now = DateTime.UtcNow;
                Cmd(conn, "UPDATE \"dbo\".\"aspnet_Membership\" SET \"LastLoginDate\" = @d WHERE \"UserId\" = @u", "d", now, "u", userId).ExecuteNonQuery();
                Cmd(conn, "UPDATE \"dbo\".\"aspnet_Users\" SET \"LastActivityDate\" = @d WHERE \"UserId\" = @u", "d", now, "u", userId).ExecuteNonQuery();
                return true;
            }
        }

        public override bool DeleteUser(string username, bool deleteAllRelatedData)
        {
            if (string.IsNullOrEmpty(username)) return false;
            using (var conn = Open())
            using (var tx = conn.BeginTransaction())
            {
                object userId = Cmd(conn, "SELECT u.\"UserId\" FROM \"dbo\".\"aspnet_Users\" u JOIN \"dbo\".\"aspnet_Applications\" a ON a.\"ApplicationId\" = u.\"ApplicationId\" " +
                    "WHERE a.\"LoweredApplicationName\" = @a AND u.\"LoweredUserName\" = @l",
                    "a", ApplicationName.ToLowerInvariant(), "l", username.Trim().ToLowerInvariant()).ExecuteScalar();
                if (userId == null) return false;
                // deleteAllRelatedData is ignored and role links are always removed, whereas
                // SqlMembershipProvider removes role and other related rows only when it is true.
                Cmd(conn, "DELETE FROM \"dbo\".\"aspnet_UsersInRoles\" WHERE \"UserId\" = @u", "u", userId).ExecuteNonQuery();
                Cmd(conn, "DELETE FROM \"dbo\".\"aspnet_Membership\" WHERE \"UserId\" = @u", "u", userId).ExecuteNonQuery();
                int n = Cmd(conn, "DELETE FROM \"dbo\".\"aspnet_Users\" WHERE \"UserId\" = @u", "u", userId).ExecuteNonQuery();
                tx.Commit();
                return n > 0;
            }
        }

        /// <summary>
        /// These fixed values replace settings that SqlMembershipProvider reads from its
        /// configuration; for instance, MaxInvalidPasswordAttempts is int.MaxValue and
        /// PasswordFormat is always Hashed here, whatever the config says.
        /// </summary>
        public override bool EnablePasswordRetrieval { get { return false; } }
        public override bool EnablePasswordReset { get { return false; } }
        public override bool RequiresQuestionAndAnswer { get { return false; } }
        public override int MaxInvalidPasswordAttempts { get { return int.MaxValue; } }
        public override int PasswordAttemptWindow { get { return 10; } }
        public override bool RequiresUniqueEmail { get { return false; } }
        public override MembershipPasswordFormat PasswordFormat { get { return MembershipPasswordFormat.Hashed; } }
        public override int MinRequiredPasswordLength { get { return 1; } }
        public override int MinRequiredNonAlphanumericCharacters { get { return 0; } }
        public override string PasswordStrengthRegularExpression { get { return ""; } }

        /// <summary>
        /// Every member from here to the end throws NotSupportedException, where
        /// SqlMembershipProvider implements each one, so a call to GetUser, ChangePassword or any
        /// other member below fails at run time.
        /// </summary>
        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer) { throw new NotSupportedException(); }
        public override string GetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override bool ChangePassword(string username, string oldPassword, string newPassword) { throw new NotSupportedException(); }
        public override string ResetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override void UpdateUser(MembershipUser user) { throw new NotSupportedException(); }
        public override bool UnlockUser(string userName) { throw new NotSupportedException(); }
        public override MembershipUser GetUser(string username, bool userIsOnline) { throw new NotSupportedException(); }
        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline) { throw new NotSupportedException(); }
        public override string GetUserNameByEmail(string email) { throw new NotSupportedException(); }
        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override int GetNumberOfUsersOnline() { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
    }
}
