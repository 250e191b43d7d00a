using static PISODNM100_CSharp.DNM100;

static class TestBoard
{
    const byte Poll = (byte)ConType.ConType_Poll;

    // Activates board 0 with an empty scan list; the stand-in keeps its state between tests.
    public static void Open()
    {
        Assert.Equal(DNMXS_NoError, DNM100_ActiveBoard(0));
        Assert.Equal(DNMXS_NoError, DNM100_ClearAllConfig(0));
    }

    public static void AddPolledDevice(byte macId, ushort inputLen, ushort outputLen)
    {
        Assert.Equal(DNMXS_NoError, DNM100_AddDevice(0, macId, 100));
        Assert.Equal(DNMXS_NoError, DNM100_AddIOConnection(0, macId, Poll, inputLen, outputLen, 10));
    }
}
