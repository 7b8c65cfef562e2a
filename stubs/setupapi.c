/* Stand-in for Windows' SetupAPI and registry calls that Win32DeviceMgmt imports
 * (setupapi.dll, Setupapi, advapi32.dll), built as libsetupapi.so, libSetupapi.so and
 * libadvapi32.so for Mono to load from LD_LIBRARY_PATH. The present COM devices come from the
 * text file named by SETUPAPI_DEVICES, one line a device: port name;description;hardware id.
 * Without that file the device list can't be read: SetupDiGetClassDevs then returns
 * INVALID_HANDLE_VALUE, as SetupAPI does on failure. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define FIELD 256
#define INVALID_HANDLE_VALUE ((void *)-1)

struct device { char port[FIELD], description[FIELD], id[FIELD]; };
struct device_set { int count; struct device *devices; };
struct devinfo_data { int32_t cbSize; unsigned char class_guid[16]; int32_t dev_inst; void *reserved; };

static void copy_field(char *to, const char *from, size_t length)
{
    if (length >= FIELD) length = FIELD - 1;
    memcpy(to, from, length);
    to[length] = 0;
}

void *SetupDiGetClassDevs(void *class_guid, uint32_t enumerator, void *parent, uint32_t flags)
{
    const char *path = getenv("SETUPAPI_DEVICES");
    FILE *file = path ? fopen(path, "r") : NULL;
    struct device_set *set;
    char line[3 * FIELD];

    if (!file) return INVALID_HANDLE_VALUE;
    set = calloc(1, sizeof *set);
    while (fgets(line, sizeof line, file)) {
        char *first = strchr(line, ';'), *second = first ? strchr(first + 1, ';') : NULL;
        struct device *device;
        if (!second) continue;
        set->devices = realloc(set->devices, (set->count + 1) * sizeof *set->devices);
        device = &set->devices[set->count++];
        copy_field(device->port, line, first - line);
        copy_field(device->description, first + 1, second - first - 1);
        copy_field(device->id, second + 1, strcspn(second + 1, "\r\n"));
    }
    fclose(file);
    return set;
}

int SetupDiEnumDeviceInfo(struct device_set *set, int index, struct devinfo_data *data)
{
    if (set == INVALID_HANDLE_VALUE || index < 0 || index >= set->count) return 0;
    data->dev_inst = index;
    return 1;
}

int SetupDiGetDeviceRegistryProperty(struct device_set *set, struct devinfo_data *data, uint32_t property,
                                     uint32_t *type, char *buffer, uint32_t size, uint32_t *required)
{
    const char *value = property == 0 ? set->devices[data->dev_inst].description
                      : property == 1 ? set->devices[data->dev_inst].id : NULL;
    if (!value) return 0;
    *type = property == 1 ? 7 : 1; /* REG_MULTI_SZ, REG_SZ */
    *required = strlen(value) + 1;
    if (*required > size) return 0;
    memcpy(buffer, value, *required);
    return 1;
}

/* The key is a copy of the device's port name, so that it outlives the device set. */
void *SetupDiOpenDevRegKey(struct device_set *set, struct devinfo_data *data, uint32_t scope,
                           uint32_t profile, uint32_t key_type, uint32_t access)
{
    return strdup(set->devices[data->dev_inst].port);
}

/* Unicode: the value's name and its data are UTF-16; size is in bytes. */
int RegQueryValueEx(const char *key, const uint16_t *name, int reserved, uint32_t *type,
                    uint16_t *data, uint32_t *size)
{
    const char *wanted = "PortName";
    size_t i, length = strlen(key);

    for (i = 0; wanted[i] || name[i]; i++)
        if (name[i] != (unsigned char)wanted[i]) return 2; /* ERROR_FILE_NOT_FOUND */
    if ((length + 1) * 2 > *size) return 234;              /* ERROR_MORE_DATA */
    for (i = 0; i <= length; i++) data[i] = (unsigned char)key[i];
    *type = 1;
    *size = (length + 1) * 2;
    return 0;
}

int RegCloseKey(char *key)
{
    free(key);
    return 0;
}

int SetupDiDestroyDeviceInfoList(struct device_set *set)
{
    if (set == INVALID_HANDLE_VALUE) return 0;
    free(set->devices);
    free(set);
    return 1;
}
