/*
 * Serves a mobile client over HTTP. A GET that carries an RQ parameter calls
 * WSServer.WriteToClients with a fixed text. A POST is routed by the last segment of the URL path
 * to the public method of this class that has the same name. Each routed method receives the raw
 * body as a JSON string plus the context, deserializes its own request type, and answers through
 * WriteSuccResponceonPOSTRequest, which always sets status 200 and writes a JSON RespData, so
 * outcomes are carried in IsDone and Message rather than in the status code.
 */
using NORDEVIK.MService;
using System;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Security;

namespace NORDEVIK.handlers
{
    /// <summary>
    /// Сводное описание для MobileHandler
    /// </summary>
    public class MobileHandler : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {

            if (context.Request.HttpMethod == "GET")
            {
                // A GET without RQ gets a 404; with RQ, the response body is empty.
                if (context.Request["RQ"] == null)
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                
                WSServer.WriteToClients("Message from server");

                context.Response.Write("");

                return;
            }

            // POST запрос

            String Raw = "";

            // The body is read whole before routing so that the chosen method gets it as one JSON
            // string.
            using (var inSt = new System.IO.StreamReader(context.Request.InputStream))
            {
                Raw = inSt.ReadToEnd();
                inSt.Dispose();
            }
            
            String MethodName = "";
            // For a path such as /handlers/MobileHandler.ashx/GetToken the method name becomes
            // GetToken; a path ending in a slash gives an empty last segment and a 404.
            if (!ValidatePostMethod(context.Request.Path, ref MethodName))
            {
                context.Response.StatusCode = 404;
                return;
            }

            // GetMethod with only a name matches public methods case-sensitively; an unknown name
            // is answered with a 200 JSON error rather than a 404.
            var mi = this.GetType().GetMethod(MethodName);
            if (mi == null)
            {
                WriteSuccResponceonPOSTRequest(context, new RespData()
                {
                    Message = "Неверный формат запроса",
                    IsDone = false,
                });
                return;
            }

            // A routed method must take a string and an HttpContext in that order, since these two
            // arguments are passed positionally.
            mi.Invoke(this, new object[] { Raw, context });
            

        }

        private void WriteSuccResponceonPOSTRequest(HttpContext context, Object WriteData)
        {
            context.Response.StatusCode = 200;
            context.Response.ContentType = "application/json; charset=utf-8";
            JavaScriptSerializer oJSSerializer = new JavaScriptSerializer();
            context.Response.Write(oJSSerializer.Serialize(WriteData));

        }

        public bool IsReusable
        {
            get;
            set;
        }


        #region Методы

        /// <summary>
        /// Takes the text after the last '/' as the method name; an empty last segment returns
        /// false and leaves MethodName unchanged.
        /// </summary>
        private bool ValidatePostMethod(String URLPath, ref String MethodName)
        {

            String[] Splt = URLPath.Split('/');
            if (Splt.Length == 0)
                return false;

            if (Splt[Splt.Length - 1].Length == 0)
                return false;

            MethodName = Splt[Splt.Length - 1];
            return true;
        }

        /// <summary>
        /// Авторизация пользователя
        /// IN: имя пользователя и пароль
        /// OUT: Идентификатор пользователя
        /// </summary>
        public void GetToken(String JSON, HttpContext context)
        {
            _Dev_UserData Request;
            // A body that is not valid JSON for _Dev_UserData is reported as a data format error
            // with IsDone false.
            try
            {

                Request = new JavaScriptSerializer().Deserialize<_Dev_UserData>(JSON);
                    
            }
            catch
            {
                WriteSuccResponceonPOSTRequest(context, new RespData()
                {
                    IsDone = false,
                    Message = "Ошибка в формате данных"
                });
                return;
            }

            var Resp = new RespData();
            // On valid credentials the user id is looked up by the lowercased name in aspnet_Users
            // and sent back as the Message text; First throws if no such row exists.
            if (Membership.ValidateUser(Request.UserName, Request.Pass))
            {
                String UName = Request.UserName.ToLower();

                using (var Model = new NORDEVIKEntities())
                {
                    var UserData = Model.aspnet_Users.First(x => x.LoweredUserName == UName);
                    Resp.IsDone = true;
                    Resp.Message = UserData.UserId.ToString();
                }
            }
            else
            {
                Resp.IsDone = false;
                Resp.Message = "Неправильное имя пользователя или пароль";

            }

            WriteSuccResponceonPOSTRequest(context, Resp);

            return;
        }


        /// <summary>
        /// Получить список сообщений с состоянием "Новое"
        /// </summary>
        public void GetRequestStatus(String JSON, HttpContext context)
        {

            _MessageByToken incomingData;
            try
            {

                incomingData = new JavaScriptSerializer().Deserialize<_MessageByToken>(JSON);

            }
            catch
            {
                WriteSuccResponceonPOSTRequest(context, new RespData()
                {
                    IsDone = false,
                    Message = "Ошибка в формате данных"
                });
                return;
            }

            using (var Model = new NORDEVIKEntities())
            {

                // Only messages with Status 0 for the given token qualify. The first one returned
                // is switched to Status 1 with the send time and saved before its text is written
                // back, so repeated calls hand out the pending messages one at a time. When none
                // are pending, the reply has IsDone false and an empty Message.
                var Matches = Model.TPMessages.Where(x => x.Status == 0 && x.TokenID == incomingData.Token).ToList();
                if (Matches.Count > 0)
                {
                    var First = Matches.First();
                    First.Status = 1;
                    First.DateSendMessage = DateTime.Now;
                    Model.SaveChanges();

                    WriteSuccResponceonPOSTRequest(context, new RespData()
                    {
                        IsDone = true,
                        Message = Matches[0].MessageText
                    });
                }
                else
                {
                    WriteSuccResponceonPOSTRequest(context, new RespData()
                    {
                        IsDone = false,
                        Message = ""
                    });
                }
            }


        }

        #endregion


    }

    /// <summary>
    /// Request body for GetToken, filled from JSON by property name.
    /// </summary>
    public class _Dev_UserData
    {
        public String UserName { get; set; }
        public String Pass { get; set; }
    }

    /// <summary>
    /// Request body for GetRequestStatus; Token is compared with TPMessages.TokenID.
    /// </summary>
    public class _MessageByToken
    {
        public String Token { get; set; }
    }
}
