/*
 * Checks attribute access on devices 3 and 5, which are added with no I/O connections. A value
 * written through a Set call or an explicit SetAttributeSingle message comes back from a later Get
 * for the same device and three-number path. Paths never set, other services and unknown devices
 * fail. The request call only reports whether it was accepted; the outcome comes from the matching
 * Is...OK call, and only then is the value fetched.
 */
using static PISODNM100_CSharp.DNM100;
using static TestBoard;

public class AttributeTests
{
    const byte GetAttributeSingle = 0x0E, SetAttributeSingle = 0x10;

    static void AddTwoDevices()
    {
        Open();
        Ok(DNM100_AddDevice(0, 3, 0));
        Ok(DNM100_AddDevice(0, 5, 0));
    }

    static byte[] AttributeValue(byte macId)
    {
        ushort length = 0;
        Ok(DNM100_IsGetAttributeOK(0, macId));
        // Read fills a 256-byte buffer and length then holds the count of value bytes, so the
        // slice drops the unused tail.
        return Read(d => DNM100_GetAttributeValue(0, macId, ref length, d), 256)[..length];
    }

    [Fact]
    public void SetsAndReadsBackAttributes()
    {
        AddTwoDevices();
        Ok(DNM100_SetAttribute(0, 3, 1, 1, 7, 2, new byte[] { 1, 2 }));
        Ok(DNM100_IsSetAttributeOK(0, 3));
        Ok(DNM100_SetAttributeW(0, 5, 300, 1, 7, 3, new byte[] { 4, 5, 6 }));
        Ok(DNM100_GetAttributeW(0, 5, 300, 1, 7));
        Assert.Equal(new byte[] { 4, 5, 6 }, AttributeValue(5));
        Ok(DNM100_GetAttributeW(0, 3, 1, 1, 7));
        Assert.Equal(new byte[] { 1, 2 }, AttributeValue(3));
    }

    [Fact]
    public void ExplicitMessagesGetAndSetAttributes()
    {
        AddTwoDevices();
        Ok(DNM100_SetAttribute(0, 3, 1, 1, 7, 1, new byte[] { 9 }));
        Ok(DNM100_SendExplicitMSG(0, 3, GetAttributeSingle, 1, 1, 1, new byte[] { 7 }));
        Ok(DNM100_IsExplicitMSGRespOK(0, 3));
        ushort length = 0;
        Assert.Equal(9, Read(d => DNM100_GetExplicitMSGRespValue(0, 3, ref length, d), 256)[0]);
        Assert.Equal(1, length);

        // The data for SetAttributeSingle is the attribute number followed by the value. Length 3
        // therefore covers 7, 1 and 2, and the value stored under 300/2/7 is { 1, 2 }.
        Ok(DNM100_SendExplicitMSG_W(0, 5, SetAttributeSingle, 300, 2, 3, new byte[] { 7, 1, 2 }));
        Ok(DNM100_GetAttributeW(0, 5, 300, 2, 7));
        Assert.Equal(new byte[] { 1, 2 }, AttributeValue(5));
    }

    [Fact]
    public void DevicesRefuseUnservedRequests()
    {
        AddTwoDevices();
        Assert.Equal(DNMXS_WaitForSlaveResp, DNM100_IsExplicitMSGRespOK(0, 3));
        Ok(DNM100_GetAttribute(0, 3, 1, 1, 7));
        Assert.Equal(DNMXS_SlaveRespError, DNM100_IsGetAttributeOK(0, 3));
        Ok(DNM100_SetAttributeW(0, 3, 300, 1, 7, 1, new byte[] { 1 }));
        // 300 & 0xFF is 44, so this byte-sized call asks for path 44/1/7, which was never set, not
        // the 300/1/7 written above.
        Ok(DNM100_GetAttribute(0, 3, 300 & 0xFF, 1, 7));
        Assert.Equal(DNMXS_SlaveRespError, DNM100_IsGetAttributeOK(0, 3));
        Ok(DNM100_GetAttributeW(0, 3, 300, 2, 7));
        Assert.Equal(DNMXS_SlaveRespError, DNM100_IsGetAttributeOK(0, 3));
        Ok(DNM100_SendExplicitMSG(0, 3, 0x05, 1, 1, 1, new byte[] { 7 }));
        Assert.Equal(DNMXS_SlaveRespError, DNM100_IsExplicitMSGRespOK(0, 3));
        Assert.Equal(DNMXS_DeviceNotExist, DNM100_SetAttribute(0, 4, 1, 1, 7, 1, new byte[] { 1 }));
    }
}
