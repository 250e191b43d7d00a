/*
 * Checks board discovery, activation and the master settings on board 0, the only board present.
 * It also checks the codes returned for a missing board, out-of-range settings and calls on a
 * closed board.
 */
using static PISODNM100_CSharp.DNM100;
using static TestBoard;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BoardTests
{
    [Fact]
    public void FindsTheBoardsPresent()
    {
        byte total = 0;
        var ids = new byte[16];
        Ok(DNM100_TotalDNM100Board(ref total, ids));
        Assert.Equal(1, total);
        Assert.Equal(0, ids[0]);
        // auxId starts at 9 so that reading 0 afterwards shows GetBoardInf wrote it.
        uint vid = 0, did = 0, svid = 0, sdid = 0, auxId = 9, irq = 0;
        Ok(DNM100_GetBoardInf(0, ref vid, ref did, ref svid, ref sdid, ref auxId, ref irq));
        Assert.Equal(0u, auxId);
    }

    [Fact]
    public void ActivatesAndClosesABoard()
    {
        Ok(DNM100_ActiveBoard(0));
        Ok(DNM100_GetMasterStatus(0));
        Assert.NotEqual(0u, DNM100_GetDLLVersion());
        Assert.NotEqual(ActiveBoardError, DNM100_GetFirmwareVersion(0));
        Ok(DNM100_CloseBoard(0));
        Assert.Equal(ActiveBoardError, DNM100_GetMasterStatus(0));
    }

    [Fact]
    public void KeepsMasterMacIdAndBaudRate()
    {
        DNM100_ActiveBoard(0);
        Ok(DNM100_SetMasterMACID(0, 63));
        Ok(DNM100_SetBaudRate(0, 2));
        Assert.Equal(63u, DNM100_GetMasterMACID(0));
        Assert.Equal(2u, DNM100_GetBaudRate(0));
    }

    [Fact]
    public void ReportsBoardAndSettingErrors()
    {
        Assert.Equal(BoardNumberError, DNM100_ActiveBoard(1));
        uint vid = 0, did = 0, svid = 0, sdid = 0, auxId = 0, irq = 0;
        Assert.Equal(BoardNumberError, DNM100_GetBoardInf(1, ref vid, ref did, ref svid, ref sdid, ref auxId, ref irq));
        DNM100_ActiveBoard(0);
        // 63 is accepted in KeepsMasterMacIdAndBaudRate, so 64 is the first MAC ID refused.
        Assert.Equal(DNMXS_MACIDError, DNM100_SetMasterMACID(0, 64));
        Assert.Equal(DNMXS_BaudRateError, DNM100_SetBaudRate(0, 3));
        DNM100_CloseBoard(0);
        Assert.Equal(ActiveBoardError, DNM100_SetBaudRate(0, 1));
    }
}
