// Stand-in for Unity IAP's generated GooglePlayTangle and AppleTangle: they hold no key.

public static class GooglePlayTangle
{
    public static byte[] Data()
    {
        return new byte[0];
    }
}

public static class AppleTangle
{
    public static byte[] Data()
    {
        return new byte[0];
    }
}
