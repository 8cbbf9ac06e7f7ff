/*
 * Accepts authenticated WebSocket connections and relays text messages to every open socket.
 * ProcessRequest checks that an optional ID query value matches the signed-in user's aspnet_Users
 * row and rejects unauthenticated callers, then hands the socket to WebSocketRequest. That method
 * tags the connection as Driver or ConfApp, adds it to the static Clients list, and loops
 * receiving frames and resending each one to all open clients. WriteToClients and WriteToClient
 * let other code push a UTF-8 string to everyone or only to clients whose ClientToken matches.
 * Each pass over Clients holds Locker and upgrades to a write lock to drop sockets that throw
 * ObjectDisposedException.
 */
namespace NORDEVIK.MService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    
    using System.Net.WebSockets;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Web.WebSockets;
    

    /// <summary>
    /// IsReusable is false, so ASP.NET creates a fresh handler per request; all shared state lives
    /// in the static members.
    /// </summary>
    public class WSServer : IHttpHandler
    {
        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            if (context.IsWebSocketRequest)
            {
                if (context.Request["ID"] != null)
                {
                    // Guid.Parse throws FormatException for a malformed ID, and that exception
                    // leaves ProcessRequest.
                    Guid UserId = Guid.Parse(context.Request["ID"]);
                    using (NORDEVIKEntities db = new NORDEVIKEntities())
                    {
                        if (context.Request["ID"] != null)
                        {
                           // The ID must belong to the currently signed-in user name; otherwise
                           // the request ends with 403 and no socket is accepted.
                           if(db.aspnet_Users.Where(x => x.UserId == UserId && x.UserName == context.User.Identity.Name).Count()==0)
                            {
                                context.Response.StatusCode = 403;
                                return;
                            }
                        }
                    }
                }

                // Reached with or without an ID; an unauthenticated request gets 404 and the
                // response is ended.
                if (HttpContext.Current.User.Identity.IsAuthenticated==false)
                {
                    HttpContext.Current.Response.StatusCode = 404;
                    HttpContext.Current.Response.End();
                    return;
                }
                // WebSocketRequest runs only after the handshake completes, on the accepted
                // socket.
                context.AcceptWebSocketRequest(WebSocketRequest);
            }
        }

        /// <summary>
        /// Shared by all connections and the static send methods; the loops over it and changes to
        /// it run under Locker.
        /// </summary>
        public static readonly List<BambinoSocketContainer> Clients = new List<BambinoSocketContainer>();
        /// <summary>
        /// Upgradeable read mode lets a send loop take the write lock to remove a dead client
        /// without letting go first; only one thread holds that mode at a time.
        /// </summary>
        private static readonly ReaderWriterLockSlim Locker = new ReaderWriterLockSlim();
        private async Task WebSocketRequest(AspNetWebSocketContext context)
        {
            BambinoSocketContainer BAMBINOSC = new BambinoSocketContainer();
            BAMBINOSC.Socket = context.WebSocket;

            // The write lock is held across the database lookup, so other sends and registrations
            // wait until this client is added.
            Locker.EnterWriteLock();
            try
            {
                string UserName = HttpContext.Current.User.Identity.Name;
                // Without an ID the type comes from the user's roles; with an ID the connection is
                // a Driver keyed by that raw ID string.
                if (HttpContext.Current.Request["ID"] == null)
                {
                    using (NORDEVIKEntities db = new NORDEVIKEntities())
                    {
                        List<aspnet_Users> usr = db.aspnet_Users.Include("aspnet_Roles").Where(x => x.UserName == UserName).ToList();
                        // An unknown user returns before Clients.Add, so the socket is never
                        // registered; finally still releases the lock.
                        if (usr.Count == 0)
                        {
                            db.Dispose();
                            return;
                        }
                        // Only the first role is read: no roles makes First throw, and a first
                        // role matching neither name leaves ClientType and ClientToken null but
                        // the client is still added.
                        if (usr[0].aspnet_Roles.First().RoleName == "jalsavel_driver")
                        {
                            BAMBINOSC.ClientType = "Driver";
                            BAMBINOSC.ClientToken = usr[0].UserId.ToString();
                        }
                        if (usr[0].aspnet_Roles.First().RoleName == "jalsavel_disp")
                        {
                            BAMBINOSC.ClientType = "ConfApp";
                            BAMBINOSC.ClientToken = usr[0].UserId.ToString();
                        }
                        db.Dispose();
                    }
                }
                else
                {
                    BAMBINOSC.ClientType = "Driver";
                    BAMBINOSC.ClientToken = HttpContext.Current.Request["ID"];
                }
               
                Clients.Add(BAMBINOSC);
            }
            finally
            {
                Locker.ExitWriteLock();
            }
            // Each pass waits for one frame from this client, then sends the 3072-byte buffer as
            // text to every open client, the sender included.
            while (true)
            {
                ArraySegment<byte> buffer = new ArraySegment<byte>(new byte[1024 * 3]);
                await BAMBINOSC.Socket.ReceiveAsync(buffer, CancellationToken.None);
                Locker.EnterUpgradeableReadLock();
                try
                {
                for (int i = 0; i < Clients.Count; i++)
                {
                    try
                    {
                        if (Clients[i].Socket.State == WebSocketState.Open)
                        {
                            // Blocking on each send while holding the upgradeable lock means at
                            // most one send runs at a time across all three loops.
                            Clients[i].Socket.SendAsync(buffer, WebSocketMessageType.Text,
                                true, CancellationToken.None).GetAwaiter().GetResult();
                        }
                    }
                    catch (ObjectDisposedException)
                    {
                        // ReaderWriterLockSlim permits this because the thread already holds the
                        // upgradeable read lock.
                        Locker.EnterWriteLock();
                        try
                        {
                            Clients.Remove(Clients[i]);
                            // Stepping back one index keeps the loop from skipping the client that
                            // slides into position i after the removal.
                            i--;
                        }
                        finally
                        {
                            Locker.ExitWriteLock();
                        }
                    }
                }
                }
                finally
                {
                    Locker.ExitUpgradeableReadLock();
                }
            }
        }

        /// <summary>
        /// Encodes the string once and sends the same segment to each open client; returns early
        /// when the list is empty.
        /// </summary>
        public static void WriteToClients(string SendData)
        {
            if (Clients == null) { return; }
            byte[] result = System.Text.Encoding.UTF8.GetBytes(SendData);
            ArraySegment<byte> message = new ArraySegment<byte>(result);
            if (Clients.Count == 0) { return; }
            Locker.EnterUpgradeableReadLock();
            try
            {
            for (int i = 0; i < Clients.Count; i++)
            {
                try
                {
                    if (Clients[i].Socket.State == WebSocketState.Open)
                    {
                        Clients[i].Socket.SendAsync(message, WebSocketMessageType.Text,
                            true, CancellationToken.None).GetAwaiter().GetResult();
                    }
                }
                catch (ObjectDisposedException)
                {
                    Locker.EnterWriteLock();
                    try
                    {
                        Clients.Remove(Clients[i]);
                        i--;
                    }
                    finally
                    {
                        Locker.ExitWriteLock();
                    }
                }
            }
            }
            finally
            {
                Locker.ExitUpgradeableReadLock();
            }
        }
        /// <summary>
        /// Same loop as WriteToClients but sends only where ClientToken equals USERID by exact,
        /// case-sensitive string compare; several connections sharing one token all receive it.
        /// </summary>
        public static void WriteToClient(string SendData,string USERID)
        {
            if (Clients == null) { return; }
            byte[] result = System.Text.Encoding.UTF8.GetBytes(SendData);
            ArraySegment<byte> message = new ArraySegment<byte>(result);
            if (Clients.Count == 0) { return; }
            Locker.EnterUpgradeableReadLock();
            try
            {
            for (int i = 0; i < Clients.Count; i++)
            {
                try
                {
                    if (Clients[i].Socket.State == WebSocketState.Open)
                    {
                        // Closed sockets are skipped before the token test, so they are neither
                        // sent to nor removed here.
                        if (Clients[i].ClientToken != USERID)
                        {
                            continue;
                        }
                        Clients[i].Socket.SendAsync(message, WebSocketMessageType.Text,
                            true, CancellationToken.None).GetAwaiter().GetResult();
                    }
                }
                catch (ObjectDisposedException)
                {
                    Locker.EnterWriteLock();
                    try
                    {
                        Clients.Remove(Clients[i]);
                        i--;
                    }
                    finally
                    {
                        Locker.ExitWriteLock();
                    }
                }
            }
            }
            finally
            {
                Locker.ExitUpgradeableReadLock();
            }
        }
    }

    /// <summary>
    /// Pairs a socket with the type and token that WriteToClient uses to pick recipients.
    /// </summary>
    public class BambinoSocketContainer : IDisposable
    {
        public string ClientType { get; set; }
        public string ClientToken { get; set; }
        public WebSocket Socket { get; set; }

        /// <summary>
        /// Disposes the socket if set and clears both identity strings; nothing in WSServer calls
        /// this, the send loops only remove the entry.
        /// </summary>
        public void Dispose()
        {
            if (Socket != null)
            {
                Socket.Dispose();
            }
            this.ClientType = null;
            this.ClientToken = null;
        }
    }
}
