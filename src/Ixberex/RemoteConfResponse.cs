namespace Ixberex
{
    // Answer of the credit server's remote config: {"success":true,"data":{"v":"..."}}.
    public class RemoteConfResponse
    {
        public bool success;
        public Data data;

        public class Data
        {
            public string v;
        }
    }
}
