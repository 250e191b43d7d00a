/*
 * Shared test helpers: ConType values as bytes, success assertions, buffered reads and a fresh
 * board 0.
 */
using static PISODNM100_CSharp.DNM100;

static class TestBoard
{
    public const byte Explicit = (byte)ConType.ConType_Explicit, Poll = (byte)ConType.ConType_Poll,
        BitStrobe = (byte)ConType.ConType_BitStrobe, COS = (byte)ConType.ConType_COS, Cyclic = (byte)ConType.ConType_Cyclic;

    public static void Ok(uint code) => Assert.Equal(DNMXS_NoError, code);

    /// <summary>
    /// Returns the whole buffer; callers slice it by the length the call reports.
    /// </summary>
    public static byte[] Read(Func<byte[], uint> call, int length)
    {
        var data = new byte[length];
        Ok(call(data));
        return data;
    }

    // Activates board 0 with an empty scan list; the stand-in keeps its state between tests.
    public static void Open()
    {
        Ok(DNM100_ActiveBoard(0));
        Ok(DNM100_ClearAllConfig(0));
    }

    public static void AddPolledDevice(byte macId, ushort inputLen, ushort outputLen)
    {
        // The device entry gets EPR 100 and its Poll connection EPR 10.
        Ok(DNM100_AddDevice(0, macId, 100));
        Ok(DNM100_AddIOConnection(0, macId, Poll, inputLen, outputLen, 10));
    }
}
