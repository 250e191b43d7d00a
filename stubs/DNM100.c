/* Plain stand-in for the DNM100.dll driver and its DeviceNet master board, which these machines lack: it keeps
 * each board's state in static memory. Setting: DNM100_BOARDS, the numbers of the boards present, default 0. */
#include <stdlib.h>
#include <string.h>

typedef unsigned char byte; /* the types of the C# declarations */
typedef unsigned short ushort;
typedef unsigned int uint;

#define DNMXS_NoError 0
#define DNMXS_MACIDError 1050
#define DNMXS_BaudRateError 1051
#define DNMXS_ConnectionTypeError 1052
#define DNMXS_DeviceExist 1057
#define DNMXS_DeviceNotExist 1058
#define DNMXS_MapTableError 1059
#define DNMXS_ExplicitNotAllocate 1100
#define DNMXS_PollNotAllocate 1101
#define DNMXS_BitStrobeNotAllocate 1102
#define DNMXS_COSNotAllocate 1103
#define DNMXS_CyclicNotAllocate 1104
#define DNMXS_PollAlreadyExist 1105
#define DNMXS_BitStrobeAlreadyExist 1106
#define DNMXS_COSAlreadyExist 1107
#define DNMXS_CyclicAlreadyExist 1108
#define DNMXS_CommunicationPause 1109
#define DNMXS_WaitForSlaveResp 1151
#define DNMXS_SlaveRespError 1152
#define DNMXS_OutputDataLenError 1153
#define ActiveBoardError 10002
#define BoardNumberError 10003
#define DpramOverRange 10025

#define MAX_BOARDS 16
#define MAX_DEVICES 64
#define AREA_SIZE 512
#define MAX_ATTRIBUTES 16
#define MAX_VALUE 256
#define GET_ATTRIBUTE_SINGLE 0x0E
#define SET_ATTRIBUTE_SINGLE 0x10
enum { NoRequest, Answered, Refused };
enum { ConType_Explicit, ConType_Poll, ConType_BitStrobe, ConType_COS, ConType_Cyclic, CONTYPES };
#define STUB_VERSION 0x0100 /* of the stand-in and its firmware */

/* Indexed by ConType. */
static const uint NotAllocate[CONTYPES] = {DNMXS_ExplicitNotAllocate, DNMXS_PollNotAllocate,
    DNMXS_BitStrobeNotAllocate, DNMXS_COSNotAllocate, DNMXS_CyclicNotAllocate};
static const uint AlreadyExist[CONTYPES] = {DNMXS_DeviceExist, DNMXS_PollAlreadyExist,
    DNMXS_BitStrobeAlreadyExist, DNMXS_COSAlreadyExist, DNMXS_CyclicAlreadyExist};
/* Indexed by a device's answer state. */
static const uint AnswerCode[] = {DNMXS_WaitForSlaveResp, DNMXS_NoError, DNMXS_SlaveRespError};

/* One connection of the scan list; a device is in it while its explicit connection is. */
typedef struct {
    byte DesMACID, ConType;
    ushort InputLen, OutputLen, EPR;
} Connection;

typedef struct {
    ushort ClassID, InstanceID, Len;
    byte AttributeID, Used, Value[MAX_VALUE];
} Attribute;

typedef struct {
    byte Started, Found, Answer; /* to the last request */
    ushort AnswerLen;
    byte AnswerData[MAX_VALUE];
    Attribute Attributes[MAX_ATTRIBUTES];
} Device;

typedef struct {
    byte Active, MasterMACID, BaudRate;
    int Count; /* scan list entries, ordered by MAC ID then ConType */
    Connection ScanList[MAX_DEVICES * CONTYPES];
    Device Devices[MAX_DEVICES];
    byte Input[AREA_SIZE], Output[AREA_SIZE];
} Board;

static Board Boards[MAX_BOARDS];

static int Present(byte BoardNo)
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

static int Find(Board *p, byte DesMACID, byte ConType)
{
    int i;
    for (i = 0; i < p->Count; i++)
        if (p->ScanList[i].DesMACID == DesMACID && p->ScanList[i].ConType == ConType)
            return i;
    return -1;
}

/* Inserts a connection in scan-list order; the caller has checked that it is new. */
static void Insert(Board *p, byte DesMACID, byte ConType, ushort InputLen, ushort OutputLen, ushort EPR)
{
    Connection c = {DesMACID, ConType, InputLen, OutputLen, EPR};
    int i = p->Count++;
    for (; i > 0 && (p->ScanList[i - 1].DesMACID > DesMACID ||
        (p->ScanList[i - 1].DesMACID == DesMACID && p->ScanList[i - 1].ConType > ConType)); i--)
        p->ScanList[i] = p->ScanList[i - 1];
    p->ScanList[i] = c;
}

static void Delete(Board *p, int i)
{
    memmove(&p->ScanList[i], &p->ScanList[i + 1], (--p->Count - i) * sizeof(Connection));
}

/* Sets *i to the index of an I/O connection, or returns why there is none. */
static uint IOConnection(Board *p, byte DesMACID, byte ConType, int *i)
{
    if (ConType >= CONTYPES)
        return DNMXS_ConnectionTypeError;
    if (Find(p, DesMACID, ConType_Explicit) < 0)
        return DNMXS_DeviceNotExist;
    if (ConType == ConType_Explicit || (*i = Find(p, DesMACID, ConType)) < 0)
        return NotAllocate[ConType];
    return DNMXS_NoError;
}

/* Where entry n's block lies in the input or output area: after those of the entries before it. */
static int BlockOffset(Board *p, int n, int Output)
{
    int offset = 0;
    while (n--)
        offset += Output ? p->ScanList[n].OutputLen : p->ScanList[n].InputLen;
    return offset;
}

/* The simulated slaves: each input block of a started device takes the first bytes of its output block. */
static void Answer(Board *p)
{
    int i;
    for (i = 0; i < p->Count; i++) {
        Connection *c = &p->ScanList[i];
        byte *input = p->Input + BlockOffset(p, i, 0);
        if (!p->Devices[c->DesMACID].Started)
            continue;
        memset(input, 0, c->InputLen);
        memcpy(input, p->Output + BlockOffset(p, i, 1), c->InputLen < c->OutputLen ? c->InputLen : c->OutputLen);
    }
}

/* Copies the entries of one device, or of all for MAX_DEVICES, into parallel lists; returns their count. */
static ushort CopyScanList(Board *p, int DesMACID, byte *DesMACIDList, byte *ConnectionTypeList,
    ushort *InputDataLenList, ushort *OutputDataLenList, ushort *EPR_List)
{
    ushort n = 0;
    int i;
    for (i = 0; i < p->Count; i++) {
        Connection *c = &p->ScanList[i];
        if (DesMACID < MAX_DEVICES && c->DesMACID != DesMACID)
            continue;
        if (DesMACIDList)
            DesMACIDList[n] = c->DesMACID;
        ConnectionTypeList[n] = c->ConType;
        InputDataLenList[n] = c->InputLen;
        OutputDataLenList[n] = c->OutputLen;
        EPR_List[n++] = c->EPR;
    }
    return n;
}

/* Opens every call on an active board: p is that board. */
#define BOARD \
    if (!Present(BoardNo)) return BoardNumberError; \
    Board *p = &Boards[BoardNo]; \
    if (!p->Active) return ActiveBoardError;

/* Follows BOARD in the calls on one device of the scan list. */
#define DEVICE if (Find(p, DesMACID, ConType_Explicit) < 0) return DNMXS_DeviceNotExist;

/* Follows BOARD in the calls on one I/O connection: i is its scan-list index. */
#define CONNECTION \
    int i; \
    uint code = IOConnection(p, DesMACID, ConType, &i); \
    if (code != DNMXS_NoError) return code;

/* Follows BOARD in the calls on a block of an area. */
#define AREA if (Offset + DataLen > AREA_SIZE) return DpramOverRange;

uint DNM100_TotalDNM100Board(byte *TotalBoards, byte *BoardIDList)
{
    byte BoardNo;
    *TotalBoards = 0;
    for (BoardNo = 0; BoardNo < MAX_BOARDS; BoardNo++)
        if (Present(BoardNo))
            BoardIDList[(*TotalBoards)++] = BoardNo;
    return DNMXS_NoError;
}

uint DNM100_GetBoardInf(byte BoardNo, uint *dwVID, uint *dwDID, uint *dwSVID, uint *dwSDID, uint *dwSAuxID,
    uint *dwIrqNo)
{
    if (!Present(BoardNo))
        return BoardNumberError;
    *dwVID = 0x1234; /* the stand-in's own IDs */
    *dwDID = 0x0100;
    *dwSVID = 0x0001;
    *dwSDID = 0x0002;
    *dwSAuxID = BoardNo;
    *dwIrqNo = 11;
    return DNMXS_NoError;
}

uint DNM100_ActiveBoard(byte BoardNo)
{
    if (!Present(BoardNo))
        return BoardNumberError;
    Boards[BoardNo].Active = 1;
    return DNMXS_NoError;
}

uint DNM100_CloseBoard(byte BoardNo)
{
    BOARD
    p->Active = 0;
    return DNMXS_NoError;
}

uint DNM100_GetDLLVersion(void)
{
    return STUB_VERSION;
}

uint DNM100_GetFirmwareVersion(byte BoardNo)
{
    BOARD
    return STUB_VERSION;
}

uint DNM100_GetMasterMACID(byte BoardNo)
{
    BOARD
    return p->MasterMACID;
}

uint DNM100_SetMasterMACID(byte BoardNo, byte MasterMACID)
{
    BOARD
    if (MasterMACID >= MAX_DEVICES)
        return DNMXS_MACIDError;
    p->MasterMACID = MasterMACID;
    return DNMXS_NoError;
}

uint DNM100_GetBaudRate(byte BoardNo)
{
    BOARD
    return p->BaudRate;
}

uint DNM100_SetBaudRate(byte BoardNo, byte BaudRate)
{
    BOARD
    if (BaudRate > 2)
        return DNMXS_BaudRateError;
    p->BaudRate = BaudRate;
    return DNMXS_NoError;
}

uint DNM100_GetMasterStatus(byte BoardNo)
{
    BOARD
    return DNMXS_NoError;
}

uint DNM100_GetSlaveStatus(byte BoardNo, byte DesMACID)
{
    BOARD DEVICE
    return p->Devices[DesMACID].Started ? DNMXS_NoError : DNMXS_CommunicationPause;
}

static uint Start(byte BoardNo, byte DesMACID, byte Started)
{
    BOARD DEVICE
    p->Devices[DesMACID].Started = Started;
    return DNMXS_NoError;
}

uint DNM100_StartDevice(byte BoardNo, byte DesMACID)
{
    return Start(BoardNo, DesMACID, 1);
}

uint DNM100_StopDevice(byte BoardNo, byte DesMACID)
{
    return Start(BoardNo, DesMACID, 0);
}

static uint StartAll(byte BoardNo, byte Started)
{
    BOARD
    int i;
    for (i = 0; i < MAX_DEVICES; i++)
        p->Devices[i].Started = Started && Find(p, i, ConType_Explicit) >= 0;
    return DNMXS_NoError;
}

uint DNM100_StartAllDevice(byte BoardNo)
{
    return StartAll(BoardNo, 1);
}

uint DNM100_StopAllDevice(byte BoardNo)
{
    return StartAll(BoardNo, 0);
}

uint DNM100_ResetFirmware(byte BoardNo)
{
    return DNM100_StopAllDevice(BoardNo);
}

uint DNM100_AddDevice(byte BoardNo, byte DesMACID, ushort Explicit_EPR)
{
    BOARD
    if (DesMACID >= MAX_DEVICES)
        return DNMXS_MACIDError;
    if (Find(p, DesMACID, ConType_Explicit) >= 0)
        return DNMXS_DeviceExist;
    Insert(p, DesMACID, ConType_Explicit, 0, 0, Explicit_EPR);
    return DNMXS_NoError;
}

uint DNM100_RemoveDevice(byte BoardNo, byte DesMACID)
{
    BOARD DEVICE
    int i = Find(p, DesMACID, ConType_Explicit); /* the device's first entry */
    while (i < p->Count && p->ScanList[i].DesMACID == DesMACID)
        Delete(p, i);
    memset(&p->Devices[DesMACID], 0, sizeof(Device));
    return DNMXS_NoError;
}

uint DNM100_AddIOConnection(byte BoardNo, byte DesMACID, byte ConType, ushort DeviceInputLen, ushort DeviceOutputLen,
    ushort EPR)
{
    BOARD
    if (ConType == ConType_Explicit || ConType >= CONTYPES)
        return DNMXS_ConnectionTypeError;
    DEVICE
    if (Find(p, DesMACID, ConType) >= 0)
        return AlreadyExist[ConType];
    if (BlockOffset(p, p->Count, 0) + DeviceInputLen > AREA_SIZE ||
        BlockOffset(p, p->Count, 1) + DeviceOutputLen > AREA_SIZE)
        return DNMXS_MapTableError;
    Insert(p, DesMACID, ConType, DeviceInputLen, DeviceOutputLen, EPR);
    return DNMXS_NoError;
}

uint DNM100_RemoveIOConnection(byte BoardNo, byte DesMACID, byte ConType)
{
    BOARD CONNECTION
    Delete(p, i);
    return DNMXS_NoError;
}

uint DNM100_ClearAllConfig(byte BoardNo)
{
    BOARD
    p->Count = 0;
    memset(p->Devices, 0, sizeof p->Devices);
    return DNMXS_NoError;
}

uint DNM100_GetScanList(byte BoardNo, ushort *TotalDevices, byte *DesMACIDList, byte *ConnectionTypeList,
    ushort *InputDataLenList, ushort *OutputDataLenList, ushort *EPR_List)
{
    BOARD
    *TotalDevices = CopyScanList(p, MAX_DEVICES, DesMACIDList, ConnectionTypeList, InputDataLenList, OutputDataLenList,
        EPR_List);
    return DNMXS_NoError;
}

uint DNM100_GetDeviceInfoFromScanList(byte BoardNo, byte DesMACID, ushort *ListCount, byte *ConnectionTypeList,
    ushort *InputDataLenList, ushort *OutputDataLenList, ushort *EPRList)
{
    BOARD DEVICE
    *ListCount = CopyScanList(p, DesMACID, NULL, ConnectionTypeList, InputDataLenList, OutputDataLenList, EPRList);
    return DNMXS_NoError;
}

uint DNM100_ImportEEPROM(byte BoardNo, ushort ListCount, byte *DesMACIDList, byte *ConnectionTypeList,
    ushort *InputDataLenList, ushort *OutputDataLenList, ushort *EPR_List)
{
    uint first = DNM100_ClearAllConfig(BoardNo), code;
    ushort i;
    if (first != DNMXS_NoError)
        return first;
    for (i = 0; i < ListCount; i++) {
        code = ConnectionTypeList[i] == ConType_Explicit
            ? DNM100_AddDevice(BoardNo, DesMACIDList[i], EPR_List[i])
            : DNM100_AddIOConnection(BoardNo, DesMACIDList[i], ConnectionTypeList[i], InputDataLenList[i],
                OutputDataLenList[i], EPR_List[i]);
        if (first == DNMXS_NoError)
            first = code;
    }
    return first;
}

uint DNM100_SearchSpecificDevice(byte BoardNo, ushort ListCount, byte *DesMACIDList)
{
    BOARD
    int i;
    for (i = 0; i < MAX_DEVICES; i++)
        p->Devices[i].Found = 0;
    for (i = 0; i < ListCount; i++)
        if (Find(p, DesMACIDList[i], ConType_Explicit) >= 0)
            p->Devices[DesMACIDList[i]].Found = 1;
    return DNMXS_NoError;
}

uint DNM100_SearchAllDevices(byte BoardNo)
{
    byte all[MAX_DEVICES];
    int i;
    for (i = 0; i < MAX_DEVICES; i++)
        all[i] = i;
    return DNM100_SearchSpecificDevice(BoardNo, MAX_DEVICES, all);
}

uint DNM100_IsSearchOK(byte BoardNo)
{
    BOARD
    return DNMXS_NoError;
}

uint DNM100_GetSearchedDevices(byte BoardNo, ushort *TotalDevices, byte *DesMACID, byte *Type, ushort *DeviceInputLen,
    ushort *DeviceOutputLen)
{
    BOARD
    ushort n = 0;
    int i;
    for (i = 0; i < p->Count; i++) {
        Connection *c = &p->ScanList[i], *first = c; /* its explicit entry, then its first I/O connection */
        if (c->ConType != ConType_Explicit || !p->Devices[c->DesMACID].Found)
            continue;
        if (i + 1 < p->Count && c[1].DesMACID == c->DesMACID)
            first = c + 1;
        DesMACID[n] = c->DesMACID;
        Type[n] = first->ConType;
        DeviceInputLen[n] = first->InputLen;
        DeviceOutputLen[n++] = first->OutputLen;
    }
    *TotalDevices = n;
    return DNMXS_NoError;
}

uint DNM100_WriteOutputData(byte BoardNo, byte DesMACID, byte ConType, ushort IOLen, byte *IODATA)
{
    BOARD CONNECTION
    if (IOLen != p->ScanList[i].OutputLen)
        return DNMXS_OutputDataLenError;
    memcpy(p->Output + BlockOffset(p, i, 1), IODATA, IOLen);
    return DNMXS_NoError;
}

static uint ReadData(byte BoardNo, byte DesMACID, byte ConType, ushort *IOLen, byte *IODATA, int Output)
{
    BOARD CONNECTION
    if (!Output)
        Answer(p);
    *IOLen = Output ? p->ScanList[i].OutputLen : p->ScanList[i].InputLen;
    memcpy(IODATA, (Output ? p->Output : p->Input) + BlockOffset(p, i, Output), *IOLen);
    return DNMXS_NoError;
}

uint DNM100_ReadbackOutputData(byte BoardNo, byte DesMACID, byte ConType, ushort *IOLen, byte *IODATA)
{
    return ReadData(BoardNo, DesMACID, ConType, IOLen, IODATA, 1);
}

uint DNM100_ReadInputData(byte BoardNo, byte DesMACID, byte ConType, ushort *IOLen, byte *IODATA)
{
    return ReadData(BoardNo, DesMACID, ConType, IOLen, IODATA, 0);
}

uint DNM100_WriteOutputArea(byte BoardNo, ushort Offset, ushort DataLen, byte *DataArray)
{
    BOARD AREA
    memcpy(p->Output + Offset, DataArray, DataLen);
    return DNMXS_NoError;
}

uint DNM100_ReadbackOutputArea(byte BoardNo, ushort Offset, ushort DataLen, byte *DataArray)
{
    BOARD AREA
    memcpy(DataArray, p->Output + Offset, DataLen);
    return DNMXS_NoError;
}

uint DNM100_ReadInputArea(byte BoardNo, ushort Offset, ushort DataLen, byte *DataArray)
{
    BOARD AREA
    Answer(p);
    memcpy(DataArray, p->Input + Offset, DataLen);
    return DNMXS_NoError;
}

/* A request to a device, which serves Get_Attribute_Single and Set_Attribute_Single. */
static uint Request(byte BoardNo, byte DesMACID, byte ServiceID, ushort ClassID, ushort InstanceID, byte AttributeID,
    ushort DataLen, byte *DATA)
{
    BOARD DEVICE
    Device *d = &p->Devices[DesMACID];
    Attribute *a = NULL, *unused = NULL;
    int i;
    for (i = 0; i < MAX_ATTRIBUTES; i++) {
        Attribute *x = &d->Attributes[i];
        if (x->Used && x->ClassID == ClassID && x->InstanceID == InstanceID && x->AttributeID == AttributeID)
            a = x;
        else if (!x->Used && !unused)
            unused = x;
    }
    d->Answer = Refused;
    d->AnswerLen = 0;
    if (ServiceID == GET_ATTRIBUTE_SINGLE && a) {
        d->Answer = Answered;
        memcpy(d->AnswerData, a->Value, d->AnswerLen = a->Len);
    } else if (ServiceID == SET_ATTRIBUTE_SINGLE && DataLen <= MAX_VALUE && (a || (a = unused))) {
        d->Answer = Answered;
        *a = (Attribute){ClassID, InstanceID, DataLen, AttributeID, 1};
        memcpy(a->Value, DATA, DataLen);
    }
    return DNMXS_NoError;
}

uint DNM100_SendExplicitMSG_W(byte BoardNo, byte DesMACID, byte ServiceID, ushort ClassID, ushort InstanceID,
    ushort DataLen, byte *DATA)
{
    /* DATA[0] is the AttributeID; a request without it is refused. */
    return DataLen ? Request(BoardNo, DesMACID, ServiceID, ClassID, InstanceID, DATA[0], DataLen - 1, DATA + 1)
                   : Request(BoardNo, DesMACID, 0, ClassID, InstanceID, 0, 0, DATA);
}

uint DNM100_SendExplicitMSG(byte BoardNo, byte DesMACID, byte ServiceID, byte ClassID, byte InstanceID, ushort DataLen,
    byte *DATA)
{
    return DNM100_SendExplicitMSG_W(BoardNo, DesMACID, ServiceID, ClassID, InstanceID, DataLen, DATA);
}

uint DNM100_IsExplicitMSGRespOK(byte BoardNo, byte DesMACID)
{
    BOARD DEVICE
    return AnswerCode[p->Devices[DesMACID].Answer];
}

uint DNM100_GetExplicitMSGRespValue(byte BoardNo, byte DesMACID, ushort *DataLen, byte *DATA)
{
    BOARD DEVICE
    Device *d = &p->Devices[DesMACID];
    memcpy(DATA, d->AnswerData, *DataLen = d->AnswerLen);
    return AnswerCode[d->Answer];
}

uint DNM100_GetAttributeW(byte BoardNo, byte DesMACID, ushort ClassID, ushort InstanceID, byte AttributeID)
{
    return Request(BoardNo, DesMACID, GET_ATTRIBUTE_SINGLE, ClassID, InstanceID, AttributeID, 0, NULL);
}

uint DNM100_GetAttribute(byte BoardNo, byte DesMACID, byte ClassID, byte InstanceID, byte AttributeID)
{
    return DNM100_GetAttributeW(BoardNo, DesMACID, ClassID, InstanceID, AttributeID);
}

uint DNM100_IsGetAttributeOK(byte BoardNo, byte DesMACID)
{
    return DNM100_IsExplicitMSGRespOK(BoardNo, DesMACID);
}

uint DNM100_GetAttributeValue(byte BoardNo, byte DesMACID, ushort *DataLen, byte *DATA)
{
    return DNM100_GetExplicitMSGRespValue(BoardNo, DesMACID, DataLen, DATA);
}

uint DNM100_SetAttributeW(byte BoardNo, byte DesMACID, ushort ClassID, ushort InstanceID, byte AttributeID,
    ushort DataLen, byte *DATA)
{
    return Request(BoardNo, DesMACID, SET_ATTRIBUTE_SINGLE, ClassID, InstanceID, AttributeID, DataLen, DATA);
}

uint DNM100_SetAttribute(byte BoardNo, byte DesMACID, byte ClassID, byte InstanceID, byte AttributeID, ushort DataLen,
    byte *DATA)
{
    return DNM100_SetAttributeW(BoardNo, DesMACID, ClassID, InstanceID, AttributeID, DataLen, DATA);
}

uint DNM100_IsSetAttributeOK(byte BoardNo, byte DesMACID)
{
    return DNM100_IsExplicitMSGRespOK(BoardNo, DesMACID);
}
