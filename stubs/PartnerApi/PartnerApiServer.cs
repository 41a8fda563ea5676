// STAND-IN: a small working replacement for the partner's member API, which can't be had here. It
// answers the plug-in's basic profile, full profile and redemption calls from the member accounts
// in members.json, and keeps each redemption's new balance for the rest of the run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace PartnerApi
{
    public class PartnerApiServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string authToken;
        private readonly Dictionary<string, Dictionary<string, object>> members = new Dictionary<string, Dictionary<string, object>>();
        private readonly JavaScriptSerializer serializer = new JavaScriptSerializer();
        private Thread worker;

        /// <param name="prefix">Loopback prefix ending in "/"; the routes below it are basic/{id}/, full/{id}/ and redeem/{id}/</param>
        /// <param name="authToken">The token that every request must carry in its authToken header</param>
        /// <param name="membersFile">The member accounts, as members.json holds them</param>
        public PartnerApiServer(string prefix, string authToken, string membersFile)
        {
            this.authToken = authToken;
            foreach (Dictionary<string, object> member in serializer.Deserialize<List<Dictionary<string, object>>>(File.ReadAllText(membersFile)))
            {
                members[(string)member["membershipID"]] = member;
            }
            listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            listener.Start();
            worker = new Thread(Serve) { IsBackground = true };
            worker.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("partner stand-in: " + ex.Message);
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            if (context.Request.Headers["authToken"] != authToken)
            {
                context.Response.StatusCode = 401;
                return;
            }
            // The path below the prefix is {operation}/{membershipID}/
            string[] route = context.Request.Url.AbsolutePath.TrimEnd('/').Split('/');
            string operation = route.Length >= 2 ? route[route.Length - 2] : string.Empty;
            if (context.Request.HttpMethod != "POST" || (operation != "basic" && operation != "full" && operation != "redeem"))
            {
                context.Response.StatusCode = 404;
                return;
            }

            Dictionary<string, object> request = null;
            try
            {
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.GetEncoding("iso-8859-1")))
                {
                    request = serializer.Deserialize<Dictionary<string, object>>(reader.ReadToEnd());
                }
            }
            catch (Exception)
            {
            }

            // One worker answers the requests in turn, so a redemption's new balance is seen by
            // every later call.
            object answer = request == null ? Error("400", "The request body could not be read") : Answer(operation, route[route.Length - 1], request);

            byte[] body = Encoding.UTF8.GetBytes(serializer.Serialize(answer));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        private object Answer(string operation, string membershipID, Dictionary<string, object> request)
        {
            Dictionary<string, object> member;
            if (!members.TryGetValue(membershipID, out member))
            {
                return Error("237", "No member holds membership ID " + membershipID);
            }
            string surname = Text(request, "surname");
            Dictionary<string, object> customer = (Dictionary<string, object>)member["customer"];
            if (!string.IsNullOrEmpty(surname) && !string.Equals(surname, (string)((Dictionary<string, object>)customer["personName"])["surname"], StringComparison.OrdinalIgnoreCase))
            {
                return Error("367", "The surname does not match membership ID " + membershipID);
            }
            if (operation != "basic" && Text(request, "pin") != (string)member["pin"])
            {
                return Error("407", "The PIN is not valid for membership ID " + membershipID);
            }
            return operation == "redeem" ? Redeem(member, request) : Profile(member, customer);
        }

        private object Redeem(Dictionary<string, object> member, Dictionary<string, object> request)
        {
            ArrayList lineItems = request.ContainsKey("lineItems") ? request["lineItems"] as ArrayList : null;
            int total = request.ContainsKey("redeemedPointsTotal") ? Convert.ToInt32(request["redeemedPointsTotal"]) : 0;
            int balance = Convert.ToInt32(member["pointsBalance"]);
            if (lineItems == null || lineItems.Count == 0)
            {
                return Error("297", "The order has no line items");
            }
            if (total <= 0)
            {
                return Error("321", "The redeemed points total must be positive");
            }
            if (total > balance)
            {
                return Error("710", string.Format("The redemption needs {0} points but the balance is {1}", total, balance));
            }
            member["pointsBalance"] = balance - total;
            return new
            {
                success = new { success = true },
                purchaseItemInfo = new
                {
                    paymentInformation = new
                    {
                        loyaltyRedemption = new { redemptionQuantity = lineItems.Count, certificateNumber = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant() }
                    }
                }
            };
        }

        private object Profile(Dictionary<string, object> member, Dictionary<string, object> customer)
        {
            customer["custLoyalty"] = new[] { new { membershipID = member["membershipID"], loyalLevel = member["memberType"] } };
            customer["tpaExtensions"] = new[]
            {
                string.Format("<MemberShip xmlns=\"http://www.opentravel.org/OTA/2003/05\" MemberType=\"{0}\" PointsBalance=\"{1}\" PointsNextLevel=\"{2}\" />",
                    member["memberType"], member["pointsBalance"], member["pointsNextLevel"])
            };
            return new
            {
                success = new { success = true },
                profiles = new { profileInfo = new[] { new { profile = new { customer = customer } } } }
            };
        }

        private static object Error(string code, string shortText)
        {
            return new { errors = new { error = new[] { new { type = "3", code = code, shortText = shortText } } } };
        }

        private static string Text(Dictionary<string, object> request, string name)
        {
            return request.ContainsKey(name) ? Convert.ToString(request[name]) : null;
        }
    }
}
