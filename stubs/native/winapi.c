/*
 * Stand-in for the Windows device API that the serial plug-in's port checker calls
 * (003 OsSerialDevicePlugIn, WinAPIWrapper): setupapi.dll, advapi32.dll and user32.dll.
 * Mono maps the three DLLs to libwinapi.so through melleria.dll.config (<dllmap>).
 *
 * The "Ports" device class holds one device per port link COMn in the working folder (a link
 * that leads to a character device, such as the pty of stubs/unit): friendly name
 * "Serial Port (COMn)", device key value PortName "COMn", present while the link is there.
 * Device notification registration succeeds; no notices are sent.
 * Handles stay small numbers, since the plug-in compares them with IntPtr.ToInt32().
 * Mono reads errno as the last Win32 error (SetLastError = true), so errno carries it here.
 */
#include <dirent.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_INVALID_DATA 13
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define CR_SUCCESS 0
#define CR_NO_SUCH_DEVNODE 0x0D
#define REG_SZ 1
#define REG_DWORD 4
#define INVALID_HANDLE_VALUE ((intptr_t)-1)
#define KEY_BASE 0x10000                  /* device key handle: KEY_BASE + port number */

typedef struct { uint32_t Data1; uint16_t Data2, Data3; uint8_t Data4[8]; } GUID;
typedef struct { uint32_t cbSize; GUID ClassGuid; uint32_t DevInst; void *Reserved; } SP_DEVINFO_DATA;

static const GUID ports_guid = { 0x4D36E978, 0xE325, 0x11CE, { 0xBF, 0xC1, 0x08, 0x00, 0x2B, 0xE1, 0x03, 0x18 } };

/* Device information sets; a set's handle is its slot + 1. DevInst is the port number. */
#define SETS 8
#define DEVICES 64
static struct { int used, count; uint32_t port[DEVICES]; } sets[SETS];

static int port_exists(uint32_t n)
{
    char name[16];
    struct stat st;
    snprintf(name, sizeof name, "COM%u", n);
    return stat(name, &st) == 0 && S_ISCHR(st.st_mode);
}

/* "COMn" with n a number without leading zero, or 0. */
static uint32_t port_number(const char *name)
{
    const char *digits = name + 3;
    if (strncmp(name, "COM", 3) != 0 || *digits < '1' || *digits > '9'
        || strspn(digits, "0123456789") != strlen(digits) || strlen(digits) > 5)
        return 0;
    return (uint32_t)atoi(digits);
}

static int by_number(const void *a, const void *b)
{
    uint32_t x = *(const uint32_t *)a, y = *(const uint32_t *)b;
    return (x > y) - (x < y);
}

static int set_slot(intptr_t handle)
{
    return handle >= 1 && handle <= SETS && sets[handle - 1].used ? (int)handle - 1 : -1;
}

static int fail(int error)
{
    errno = error;
    return 0;
}

/* ---- setupapi.dll ---- */

int SetupDiClassGuidsFromName(const char *name, GUID *guids, uint32_t size, uint32_t *required)
{
    *required = strcasecmp(name, "Ports") == 0;
    if (*required > size)
        return fail(ERROR_INSUFFICIENT_BUFFER);
    if (*required)
        guids[0] = ports_guid;
    errno = 0;
    return 1;
}

/* Class GUID (or NULL for all classes); an enumerator other than "PTY" has no devices. */
intptr_t SetupDiGetClassDevs(const GUID *cls, const char *enumerator, void *parent, uint32_t flags)
{
    for (int s = 0; s < SETS; s++) {
        if (sets[s].used)
            continue;
        sets[s].used = 1;
        sets[s].count = 0;
        DIR *dir = NULL;
        if ((!cls || memcmp(cls, &ports_guid, sizeof ports_guid) == 0)
            && (!enumerator || strcasecmp(enumerator, "PTY") == 0) && (dir = opendir("."))) {
            struct dirent *e;
            while ((e = readdir(dir)) && sets[s].count < DEVICES) {
                uint32_t n = port_number(e->d_name);
                if (n && port_exists(n))
                    sets[s].port[sets[s].count++] = n;
            }
            closedir(dir);
            qsort(sets[s].port, sets[s].count, sizeof(uint32_t), by_number);
        }
        errno = 0;
        return s + 1;
    }
    errno = ERROR_NOT_ENOUGH_MEMORY;
    return INVALID_HANDLE_VALUE;
}

int SetupDiDestroyDeviceInfoList(intptr_t set)
{
    int s = set_slot(set);
    if (s < 0)
        return fail(ERROR_INVALID_HANDLE);
    sets[s].used = 0;
    errno = 0;
    return 1;
}

int SetupDiEnumDeviceInfo(intptr_t set, uint32_t index, SP_DEVINFO_DATA *data)
{
    int s = set_slot(set);
    if (s < 0)
        return fail(ERROR_INVALID_HANDLE);
    if (index >= (uint32_t)sets[s].count)
        return fail(ERROR_NO_MORE_ITEMS);
    data->ClassGuid = ports_guid;
    data->DevInst = sets[s].port[index];
    data->Reserved = NULL;
    errno = 0;
    return 1;
}

int SetupDiGetDeviceInstanceId(intptr_t set, SP_DEVINFO_DATA *data, char *id, int size, int *required)
{
    char text[32];
    *required = snprintf(text, sizeof text, "PTY\\COM%u", data->DevInst) + 1;
    if (set_slot(set) < 0)
        return fail(ERROR_INVALID_HANDLE);
    if (!id || size < *required)
        return fail(ERROR_INSUFFICIENT_BUFFER);
    memcpy(id, text, *required);
    errno = 0;
    return 1;
}

/* Text properties are UTF-16LE with their terminator, ConfigFlags a DWORD (0: available). */
int SetupDiGetDeviceRegistryProperty(intptr_t set, SP_DEVINFO_DATA *data, uint32_t property,
                                     uint32_t *type, uint8_t *buffer, uint32_t size, uint32_t *required)
{
    char text[64];
    uint8_t value[128];
    uint32_t length = 0;

    if (set_slot(set) < 0)
        return fail(ERROR_INVALID_HANDLE);
    switch (property) {
    case 0x00: snprintf(text, sizeof text, "Serial Port"); break;                        /* DEVICEDESC */
    case 0x01: snprintf(text, sizeof text, "PTY\\COM%u", data->DevInst); break;          /* HARDWAREID */
    case 0x07: snprintf(text, sizeof text, "Ports"); break;                              /* CLASS */
    case 0x0C: snprintf(text, sizeof text, "Serial Port (COM%u)", data->DevInst); break; /* FRIENDLYNAME */
    case 0x0A: memset(value, 0, 4); length = 4; *type = REG_DWORD; break;                /* CONFIGFLAGS */
    default: return fail(ERROR_INVALID_DATA);
    }
    if (!length) {
        for (size_t i = 0; i <= strlen(text); i++) {
            value[2 * i] = (uint8_t)text[i];
            value[2 * i + 1] = 0;
        }
        length = 2 * (strlen(text) + 1);
        *type = REG_SZ;
    }
    *required = length;
    if (!buffer || size < length)
        return fail(ERROR_INSUFFICIENT_BUFFER);
    memcpy(buffer, value, length);
    errno = 0;
    return 1;
}

intptr_t SetupDiOpenDevRegKey(intptr_t set, SP_DEVINFO_DATA *data, uint32_t scope, uint32_t profile,
                              uint32_t keytype, uint32_t access)
{
    if (set_slot(set) < 0 || !port_exists(data->DevInst)) {
        errno = set_slot(set) < 0 ? ERROR_INVALID_HANDLE : ERROR_FILE_NOT_FOUND;
        return INVALID_HANDLE_VALUE;
    }
    errno = 0;
    return KEY_BASE + data->DevInst;
}

int CM_Get_DevNode_Status(uint32_t *status, uint32_t *problem, uint32_t devinst, int flags)
{
    errno = 0;
    *status = 0;
    *problem = 0;
    if (!port_exists(devinst))
        return CR_NO_SUCH_DEVNODE;
    *status = 0x0000000A;                 /* DN_DRIVER_LOADED | DN_STARTED */
    return CR_SUCCESS;
}

/* ---- advapi32.dll ---- */

/* The device key has one value, PortName; its data is UTF-16 with terminator, size in bytes. */
int RegQueryValueExW(intptr_t key, const uint16_t *name, uint32_t reserved, uint32_t *type,
                     uint16_t *data, uint32_t *bytes)
{
    static const char wanted[] = "portname";
    char text[16];
    size_t i;

    if (key <= KEY_BASE || key > KEY_BASE + 99999)
        return ERROR_INVALID_HANDLE;
    for (i = 0; wanted[i] && name[i] && (name[i] | 0x20) == wanted[i]; i++)
        ;
    if (wanted[i] || name[i])
        return ERROR_FILE_NOT_FOUND;
    size_t length = (size_t)snprintf(text, sizeof text, "COM%u", (uint32_t)(key - KEY_BASE)) + 1;
    if (type)
        *type = REG_SZ;
    if (data && *bytes < 2 * length) {
        *bytes = 2 * length;
        return ERROR_MORE_DATA;
    }
    *bytes = 2 * length;
    for (i = 0; data && i < length; i++)
        data[i] = (uint8_t)text[i];
    return ERROR_SUCCESS;
}

int RegCloseKey(intptr_t key)
{
    return key > KEY_BASE ? ERROR_SUCCESS : ERROR_INVALID_HANDLE;
}

/* ---- user32.dll ---- */

intptr_t RegisterDeviceNotification(void *recipient, void *filter, int flags)
{
    static intptr_t last;
    errno = 0;
    return ++last;
}

int UnregisterDeviceNotification(intptr_t handle)
{
    if (!handle)
        return fail(ERROR_INVALID_HANDLE);
    errno = 0;
    return 1;
}
