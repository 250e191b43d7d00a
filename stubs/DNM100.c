/*
 * Stand-in for the DNM100.dll driver library and its DeviceNet master board, which these machines
 * lack. It keeps each board's state in static memory so that the calls of src/DNM100.cs can run;
 * it is not the driver. Setting: DNM100_BOARDS, the comma-separated numbers (0 to 15) of the boards
 * present, default 0. Built by DNM100.targets into DNM100.dll.so.
 */
#include <stdlib.h>
#include <string.h>

#define DNMXS_NoError 0
#define DNMXS_MACIDError 1050
#define DNMXS_BaudRateError 1051
#define ActiveBoardError 10002
#define BoardNumberError 10003

#define MAX_BOARDS 16
#define STUB_VID 0x1234
#define STUB_DID 0x0100
#define STUB_SVID 0x0001
#define STUB_SDID 0x0002
#define STUB_IRQ 11
#define STUB_DLL_VERSION 0x0100
#define STUB_FIRMWARE_VERSION 0x0100

typedef struct {
    unsigned char Active, MasterMACID, BaudRate;
} Board;

static Board Boards[MAX_BOARDS];

static int Present(unsigned char BoardNo)
{
    const char *list = getenv("DNM100_BOARDS");
    char *end;
    if (!list)
        return BoardNo == 0;
    for (;;) {
        long number = strtol(list, &end, 10);
        if (end != list && number == BoardNo && number < MAX_BOARDS)
            return 1;
        if (!*end)
            return 0;
        list = end + 1;
    }
}

/* Opens every call on an active board: p is that board. */
#define BOARD \
    if (!Present(BoardNo)) return BoardNumberError; \
    Board *p = &Boards[BoardNo]; \
    if (!p->Active) return ActiveBoardError;

unsigned int DNM100_TotalDNM100Board(unsigned char *TotalBoards, unsigned char *BoardIDList)
{
    unsigned char BoardNo;
    *TotalBoards = 0;
    for (BoardNo = 0; BoardNo < MAX_BOARDS; BoardNo++)
        if (Present(BoardNo))
            BoardIDList[(*TotalBoards)++] = BoardNo;
    return DNMXS_NoError;
}

unsigned int DNM100_GetBoardInf(unsigned char BoardNo, unsigned int *dwVID, unsigned int *dwDID, unsigned int *dwSVID,
                                unsigned int *dwSDID, unsigned int *dwSAuxID, unsigned int *dwIrqNo)
{
    if (!Present(BoardNo))
        return BoardNumberError;
    *dwVID = STUB_VID;
    *dwDID = STUB_DID;
    *dwSVID = STUB_SVID;
    *dwSDID = STUB_SDID;
    *dwSAuxID = BoardNo;
    *dwIrqNo = STUB_IRQ;
    return DNMXS_NoError;
}

unsigned int DNM100_ActiveBoard(unsigned char BoardNo)
{
    if (!Present(BoardNo))
        return BoardNumberError;
    Boards[BoardNo].Active = 1;
    return DNMXS_NoError;
}

unsigned int DNM100_CloseBoard(unsigned char BoardNo)
{
    BOARD
    p->Active = 0;
    return DNMXS_NoError;
}

unsigned int DNM100_GetDLLVersion(void)
{
    return STUB_DLL_VERSION;
}

unsigned int DNM100_GetFirmwareVersion(unsigned char BoardNo)
{
    BOARD
    return STUB_FIRMWARE_VERSION;
}

unsigned int DNM100_GetMasterMACID(unsigned char BoardNo)
{
    BOARD
    return p->MasterMACID;
}

unsigned int DNM100_SetMasterMACID(unsigned char BoardNo, unsigned char MasterMACID)
{
    BOARD
    if (MasterMACID > 63)
        return DNMXS_MACIDError;
    p->MasterMACID = MasterMACID;
    return DNMXS_NoError;
}

unsigned int DNM100_GetBaudRate(unsigned char BoardNo)
{
    BOARD
    return p->BaudRate;
}

unsigned int DNM100_SetBaudRate(unsigned char BoardNo, unsigned char BaudRate)
{
    BOARD
    if (BaudRate > 2)
        return DNMXS_BaudRateError;
    p->BaudRate = BaudRate;
    return DNMXS_NoError;
}

unsigned int DNM100_GetMasterStatus(unsigned char BoardNo)
{
    BOARD
    return DNMXS_NoError;
}
