public static class PhotonRelay
{
    public static void Start(int port) { throw new System.NotImplementedException(); }
}
