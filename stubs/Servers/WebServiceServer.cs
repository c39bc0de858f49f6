public static class WebServiceServer
{
    public static void Start(string url, string dataFile) { throw new System.NotImplementedException(); }
}
