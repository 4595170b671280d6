/*
 * Stand-in for the module interface library MelvatecModInt.dll that src/MelvatecModInt.cs
 * imports, with the functions, signatures and struct layouts written there. It simulates the
 * modules on the buses: they are read from SimModules.txt beside this library (built into
 * libMelvatecModInt.so next to ElroRel.exe). Each module has a data memory that WriteData fills
 * and GetData reads; no bus or device is used.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define RET_ERROR 0
#define RET_OK 1
#define RET_INVALID_HANDLE 2
#define RET_INVALID_PARAMETER 3

#define MODE_NORMAL 0
#define MODE_BOOT 1

#define MAX_MODULES 16
#define MAX_CAN_DEVICES 64
#define MEM_SIZE 65536
#define MEAS_CHANNELS 16

typedef struct {
    short intType;
    short DevMode;
    short PicId;
    short DataSize;
    int Signatur;
    short SwVer;
    short HwVer;
    int serNu;
    int canId;
    char Comment[128];
    char DevSubDir[128];
    char DevName[256];
    char DevDesc[512];
} DEV_INFO_TYPE;

typedef struct {
    char Name[32];
    int HwType;
    int HwIndex;
    int ChCount;
    unsigned int BusType[64];
    unsigned int SerialNumber;
} CAN_DEVICE;

typedef struct {
    int DevCount;
    CAN_DEVICE DevArr[MAX_CAN_DEVICES];
} CAN_DEVICES;

typedef struct {
    char interfaceName[256];
    DEV_INFO_TYPE info;
    unsigned char data[MEM_SIZE];
    unsigned char lastSeen[MEM_SIZE]; /* each byte as DataChanged last reported it */
    unsigned char seen[MEM_SIZE];     /* 1 once DataChanged has reported the byte */
    int descDone;                     /* progress of the description file transfer */
} MODULE;

static MODULE modules[MAX_MODULES];
static int moduleCount;
static CAN_DEVICES canDevices;
static int loaded;
static int initialized;
static int listChanged;

/* Copies the next '|' separated field of *line into dst and moves *line past it. */
static void next_field(char **line, char *dst, size_t size)
{
    size_t len = strcspn(*line, "|");
    snprintf(dst, size, "%.*s", (int)len, *line);
    *line += len + ((*line)[len] == '|');
}

static long next_number(char **line)
{
    char field[64];
    next_field(line, field, sizeof field);
    return strtol(field, NULL, 0);
}

/*
 * MODULE|interface|name|signature|serial|sw|hw|canid|comment|subdir|description|mode
 * CANDEV|name|hw type|hw index|serial number|bus type of each channel, comma separated
 */
static void load_modules(void)
{
    Dl_info self;
    char path[4096];
    char line[2048];
    char *slash;
    FILE *file;

    dladdr((void *)load_modules, &self);
    snprintf(path, sizeof path - 16, "%s", self.dli_fname);
    slash = strrchr(path, '/');
    strcpy(slash != NULL ? slash + 1 : path, "SimModules.txt");
    file = fopen(path, "r");
    if (file == NULL)
        return;
    while (fgets(line, sizeof line, file) != NULL) {
        char *rest = line;
        char kind[16];
        line[strcspn(line, "\r\n")] = '\0';
        next_field(&rest, kind, sizeof kind);
        if (strcmp(kind, "MODULE") == 0 && moduleCount < MAX_MODULES) {
            MODULE *m = &modules[moduleCount++];
            next_field(&rest, m->interfaceName, sizeof m->interfaceName);
            next_field(&rest, m->info.DevName, sizeof m->info.DevName);
            m->info.Signatur = (int)next_number(&rest);
            m->info.serNu = (int)next_number(&rest);
            m->info.SwVer = (short)next_number(&rest);
            m->info.HwVer = (short)next_number(&rest);
            m->info.canId = (int)next_number(&rest);
            next_field(&rest, m->info.Comment, sizeof m->info.Comment);
            next_field(&rest, m->info.DevSubDir, sizeof m->info.DevSubDir);
            next_field(&rest, m->info.DevDesc, sizeof m->info.DevDesc);
            m->info.DevMode = (short)next_number(&rest);
            m->info.DataSize = MEM_SIZE / 2;
        } else if (strcmp(kind, "CANDEV") == 0 && canDevices.DevCount < MAX_CAN_DEVICES) {
            CAN_DEVICE *d = &canDevices.DevArr[canDevices.DevCount++];
            char *bus;
            next_field(&rest, d->Name, sizeof d->Name);
            d->HwType = (int)next_number(&rest);
            d->HwIndex = (int)next_number(&rest);
            d->SerialNumber = (unsigned int)next_number(&rest);
            for (bus = strtok(rest, ","); bus != NULL && d->ChCount < 64; bus = strtok(NULL, ","))
                d->BusType[d->ChCount++] = (unsigned int)strtoul(bus, NULL, 0);
        }
    }
    fclose(file);
}

/* The module of a handle, or NULL; handles are the list index plus one. */
static MODULE *module_of(int hDev)
{
    if (!initialized || hDev < 1 || hDev > moduleCount)
        return NULL;
    return &modules[hDev - 1];
}

static int in_memory(short addr, short len)
{
    return len >= 0 && (unsigned short)addr + len <= MEM_SIZE;
}

short MelvatecMod_Init(const char *path)
{
    (void)path;
    if (!loaded)
        load_modules();
    loaded = 1;
    initialized = 1;
    listChanged = 1;
    return RET_OK;
}

short MelvatecMod_Exit(void)
{
    initialized = 0;
    return RET_OK;
}

short MelvatecMod_DeviceListChanged(void)
{
    short changed = (short)(initialized && listChanged);
    if (changed)
        listChanged = 0;
    return changed;
}

short MelvatecMod_GetNumberOfDevices(void)
{
    return (short)(initialized ? moduleCount : 0);
}

int MelvatecMod_GetDeviceHandle(short DevInd)
{
    return module_of(DevInd + 1) != NULL ? DevInd + 1 : 0;
}

short MelvatecMod_GetDevInfo(int hDev, DEV_INFO_TYPE *pDi)
{
    MODULE *m = module_of(hDev);
    if (m == NULL)
        return RET_INVALID_HANDLE;
    *pDi = m->info;
    return RET_OK;
}

/*
 * RET_OK when a byte of the range changed since DataChanged last reported it, else RET_ERROR.
 * Once reported, the range counts as seen; reads through GetData do not count.
 */
short MelvatecMod_DataChanged(int hDev, short Addr, short iLen)
{
    MODULE *m = module_of(hDev);
    int start = (unsigned short)Addr;
    int i;
    if (m == NULL)
        return RET_INVALID_HANDLE;
    if (!in_memory(Addr, iLen))
        return RET_INVALID_PARAMETER;
    for (i = start; i < start + iLen; i++)
        if (!m->seen[i] || m->lastSeen[i] != m->data[i]) {
            memcpy(&m->lastSeen[start], &m->data[start], (size_t)iLen);
            memset(&m->seen[start], 1, (size_t)iLen);
            return RET_OK;
        }
    return RET_ERROR;
}

short MelvatecMod_GetData(int hDev, short Addr, short iLen, unsigned char *pDst)
{
    MODULE *m = module_of(hDev);
    int start = (unsigned short)Addr;
    if (m == NULL)
        return RET_INVALID_HANDLE;
    if (!in_memory(Addr, iLen))
        return RET_INVALID_PARAMETER;
    memcpy(pDst, &m->data[start], (size_t)iLen);
    return RET_OK;
}

short MelvatecMod_WriteData(int hDev, short Addr, short iLen, const unsigned char *pSrc)
{
    MODULE *m = module_of(hDev);
    if (m == NULL)
        return RET_INVALID_HANDLE;
    if (!in_memory(Addr, iLen))
        return RET_INVALID_PARAMETER;
    memcpy(&m->data[(unsigned short)Addr], pSrc, (size_t)iLen);
    return RET_OK;
}

short MelvatecMod_Cmd(int hDev, unsigned short Cmd)
{
    (void)Cmd;
    return module_of(hDev) != NULL ? RET_OK : RET_INVALID_HANDLE;
}

static short copy_text(const char *text, char *Dst, short *DstLen, short DstMaxLen)
{
    snprintf(Dst, (size_t)DstMaxLen, "%s", text);
    *DstLen = (short)strlen(Dst);
    return RET_OK;
}

/* Channel n reads the 16-bit word at address 2 * n of the module's data. */
short MelvatecMod_GetMeasDescStr(int hDev, short Ind_, char *Dst, short *DstLen, short DstMaxLen)
{
    char text[64];
    if (module_of(hDev) == NULL)
        return RET_INVALID_HANDLE;
    if (Ind_ < 0 || Ind_ >= MEAS_CHANNELS)
        return RET_INVALID_PARAMETER;
    snprintf(text, sizeof text, "Data 0x%04X = ", Ind_ * 2);
    return copy_text(text, Dst, DstLen, DstMaxLen);
}

short MelvatecMod_GetMeasDataStr(int hDev, short Ind_, char *Dst, short *DstLen, short DstMaxLen)
{
    MODULE *m = module_of(hDev);
    char text[64];
    if (m == NULL)
        return RET_INVALID_HANDLE;
    if (Ind_ < 0 || Ind_ >= MEAS_CHANNELS)
        return RET_INVALID_PARAMETER;
    snprintf(text, sizeof text, "%u", m->data[Ind_ * 2] | (m->data[Ind_ * 2 + 1] << 8));
    return copy_text(text, Dst, DstLen, DstMaxLen);
}

short MelvatecMod_GetInterfaceName(int hDev, char *intName)
{
    MODULE *m = module_of(hDev);
    if (m == NULL)
        return RET_INVALID_HANDLE;
    strcpy(intName, m->interfaceName);
    return RET_OK;
}

static short set_mode(int hDev, short mode)
{
    MODULE *m = module_of(hDev);
    if (m == NULL)
        return RET_INVALID_HANDLE;
    m->info.DevMode = mode;
    listChanged = 1;
    return RET_OK;
}

short MelvatecMod_InitBootMode(int hDev)
{
    return set_mode(hDev, MODE_BOOT);
}

short MelvatecMod_ExitBootMode(int hDev)
{
    return set_mode(hDev, MODE_NORMAL);
}

/* 1 when every line is an Intel HEX record with a valid checksum and the last one is EOF. */
static int is_intel_hex(FILE *file)
{
    char line[1024];
    unsigned int type = 0;
    while (fgets(line, sizeof line, file) != NULL) {
        size_t len = strcspn(line, "\r\n");
        unsigned int sum = 0, byte, count, i;
        if (len == 0)
            continue;
        if (line[0] != ':' || len < 11 || len % 2 == 0 || sscanf(line + 1, "%2x", &count) != 1 ||
            len != 11 + 2 * count)
            return 0;
        for (i = 1; i < len; i += 2) {
            if (sscanf(line + i, "%2x", &byte) != 1)
                return 0;
            sum += byte;
        }
        if ((sum & 0xFF) != 0)
            return 0;
        sscanf(line + 7, "%2x", &type);
    }
    return type == 1;
}

short MelvatecMod_LoadFirmware(int hDev, const char *szHexFile_)
{
    MODULE *m = module_of(hDev);
    FILE *file;
    int valid;
    if (m == NULL)
        return RET_INVALID_HANDLE;
    if (m->info.DevMode != MODE_BOOT)
        return RET_ERROR;
    file = fopen(szHexFile_, "r");
    if (file == NULL)
        return RET_ERROR;
    valid = is_intel_hex(file);
    fclose(file);
    return valid ? RET_OK : RET_ERROR;
}

/* Writes the module's description file, as text, to path/fileName. */
short MelvatecMod_GetDescData(int hDev, unsigned int options, const char *path, const char *fileName)
{
    MODULE *m = module_of(hDev);
    char name[4096];
    FILE *file;
    if (m == NULL)
        return RET_INVALID_HANDLE;
    snprintf(name, sizeof name, "%s/%s", path, fileName);
    file = fopen(name, "w");
    if (file == NULL)
        return RET_ERROR;
    fprintf(file, "Name: %s\nSignature: 0x%08X\nOptions: 0x%08X\n", m->info.DevName,
            (unsigned int)m->info.Signatur, options);
    fclose(file);
    m->descDone = 0;
    return RET_OK;
}

/* Counts up to 100 in steps of 20, then reports 0: done. */
short MelvatecMod_GetDescTransferStatus(int hDev, int *plDestDone_)
{
    MODULE *m = module_of(hDev);
    if (m == NULL)
        return RET_INVALID_HANDLE;
    m->descDone += 20;
    *plDestDone_ = m->descDone > 100 ? 0 : m->descDone;
    return RET_OK;
}

short MelvatecMod_DetectDevices(CAN_DEVICES *pCanDevices)
{
    if (!loaded)
        load_modules();
    loaded = 1;
    *pCanDevices = canDevices;
    return RET_OK;
}
