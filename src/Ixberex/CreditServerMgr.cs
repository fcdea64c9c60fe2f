using System;
using LitJson;
using Proyecto26;

namespace Ixberex
{
    /// <summary>
    /// Client of the credit (cash-out) server at CREDIT_SERVER_URL: the guest user and the mission
    /// submissions that credit the balance. A failed request is logged and changes nothing.
    /// </summary>
    public class CreditServerMgr : TSingleton<CreditServerMgr>
    {
        private const string ChannelId = "all";

        /// <summary>
        /// Starts the credit module: the remote config handlers fetch their keys, then the guest user.
        /// </summary>
        public void Init()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("CREDIT_SERVER_URL")))
            {
                Log.e("CREDIT_SERVER_URL is not set: no credit server");
            }
            TSingleton<CreditRemoteConfMgr>.S.Init(ChannelId);
            Call(Request("user/guest"), d =>
            {
                DataClassHandler<CreditLocalData>.data.SetUser((string)d["id"], (string)d["nickname"], (string)d["headImgurl"]);
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditUserInfoFetched);
            });
        }

        /// <summary>
        /// Credits the server's answer (hundredths) and shows it in GetBonusPanel. a and b go to the server as they are.
        /// </summary>
        public void MissionSubmit(string missionId, int amount, int a, int b, bool showDouble)
        {
            var body = new JsonData();
            body["missionId"] = missionId;
            body["amount"] = amount;
            body["a"] = a;
            body["b"] = b;
            Call(Request("mission/submit", body), d =>
            {
                int pt = AddPt(d);
                TMonoSingleton<UIMgr>.S.OpenPanel(SydaTia.Game.UIID.GetBonusPanel, pt, missionId, (string)d["recordId"], showDouble);
            });
        }

        /// <summary>
        /// Asks for a record multiple times over; the server answers the extra, which is credited.
        /// </summary>
        public void MissionSubmitMultple(string missionId, string recordId, int multiple)
        {
            var body = new JsonData();
            body["missionId"] = missionId;
            body["recordId"] = recordId;
            body["multiple"] = multiple;
            Call(Request("mission/multiple", body), d => AddPt(d));
        }

        private int AddPt(JsonData d)
        {
            int pt = (int)d["amount"];
            DataClassHandler<CreditLocalData>.data.AddPt(pt);
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditPtUpdate);
            return pt;
        }

        /// <summary>
        /// A GET of the path, or a POST of the body, at CREDIT_SERVER_URL.
        /// </summary>
        public static RequestHelper Request(string path, JsonData body = null)
        {
            string url = Environment.GetEnvironmentVariable("CREDIT_SERVER_URL");
            if (url == null)
            {
                url = "";
            }
            return new RequestHelper
            {
                Uri = url.TrimEnd('/') + "/" + path,
                Method = body == null ? "GET" : "POST",
                BodyString = body == null ? null : body.ToJson(),
            };
        }

        /// <summary>
        /// Runs the request; a success answer hands its data on, anything else is logged.
        /// </summary>
        internal void Call(RequestHelper request, Action<JsonData> onData)
        {
            string what = "credit server " + request.Uri + ": ";
            RestClient.Request(request).Then(res =>
            {
                JsonData j = res.StatusCode == 200 && string.IsNullOrEmpty(res.Error) ? JsonMapper.ToObject(res.Text) : null;
                if (j != null && (bool)j["success"])
                {
                    onData(j["data"]);
                }
                else
                {
                    Log.e(what + res.StatusCode + " " + res.Error + " " + res.Text);
                }
            }, e => Log.e(what + e.Message)).Catch(e => Log.e(what + e.Message));
        }
    }
}
