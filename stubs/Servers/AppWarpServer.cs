public static class AppWarpServer
{
    public static void Start(int port) { throw new System.NotImplementedException(); }
}
