namespace Ixberex
{
    /// <summary>
    /// The credit user kept on the device: the balance in hundredths (as text) and the profile.
    /// </summary>
    public class CreditLocalData : DataDirtyHandler
    {
        public string strPt = "0";
        public string userId;
        public string nickname;
        public string wxnickname;
        public string headImgurl;

        public void AddPt(int hundredths)
        {
            strPt = (long.Parse(strPt) + hundredths).ToString();
            SetDataDirty();
        }

        public void SetUser(string id, string name, string imgUrl)
        {
            userId = id;
            nickname = name;
            headImgurl = imgUrl;
            SetDataDirty();
        }
    }
}
