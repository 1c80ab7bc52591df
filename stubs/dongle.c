/*
 * Stand-in for the dongle maker's bdLib.dll and RTKHIDKit.dll, which only exist for Windows and
 * drive a real USB dongle. It simulates the dongle so that the program's own code runs here, and
 * is built twice by src/DongleUpdateRTK.csproj: with -DbdLib into libbdLib.so and with
 * -DRTKHIDKit into libRTKHIDKit.so, the names under which Mono finds the two DllImports.
 *
 * DONGLE_STUB_COUNT: how many dongles are plugged in (default 1), all with VID 0x2E50, PID 0x0035.
 * DONGLE_STUB_STATE: file holding the dongles' firmware-version word (default in the temp folder);
 * a dongle never updated reports 0.0.0. An update reads each offer (at least 16 bytes, bytes 4 to 7
 * the CFU version word: variant, 16-bit minor, major) and payload, reports progress through the
 * registered callback, and then the dongle holds the last offer's version.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define STUB_VID 0x2E50
#define STUB_PID 0x0035
#define MAX_REPORT_NUM 20
#define MAX_COMPONENT_NUM 7
#define MAX_IMAGES 8
#define UPDATE_COMPLETE 0
#define UPDATE_ADD_IMAGE_START_ERROR 0x08
#define UPDATE_ATTACH_BIN_ERROR 0x0A

typedef uint16_t wchar16;

static int dongle_count(void)
{
    const char *count = getenv("DONGLE_STUB_COUNT");
    return count && *count ? atoi(count) : 1;
}

static const char *state_path(void)
{
    static char path[4096];
    const char *state = getenv("DONGLE_STUB_STATE");
    const char *tmp = getenv("TMPDIR");
    if (state && *state)
        return state;
    snprintf(path, sizeof path, "%s/dongle_stub_state", tmp && *tmp ? tmp : "/tmp");
    return path;
}

static uint32_t read_version(void)
{
    unsigned long word = 0;
    FILE *f = fopen(state_path(), "r");
    if (f) {
        if (fscanf(f, "%lu", &word) != 1)
            word = 0;
        fclose(f);
    }
    return (uint32_t)word;
}

static int write_version(uint32_t word)
{
    FILE *f = fopen(state_path(), "w");
    if (!f)
        return 0;
    fprintf(f, "%lu\n", (unsigned long)word);
    return fclose(f) == 0;
}

/* UTF-16 from the managed side to UTF-8 for fopen. */
static void to_utf8(const wchar16 *in, char *out, size_t size)
{
    size_t n = 0;
    for (; in && *in && n + 5 < size; in++) {
        uint32_t c = *in;
        if (c >= 0xD800 && c < 0xDC00 && in[1] >= 0xDC00 && in[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++in - 0xDC00);
        if (c < 0x80) {
            out[n++] = (char)c;
        } else if (c < 0x800) {
            out[n++] = (char)(0xC0 | c >> 6);
            out[n++] = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            out[n++] = (char)(0xE0 | c >> 12);
            out[n++] = (char)(0x80 | (c >> 6 & 0x3F));
            out[n++] = (char)(0x80 | (c & 0x3F));
        } else {
            out[n++] = (char)(0xF0 | c >> 18);
            out[n++] = (char)(0x80 | (c >> 12 & 0x3F));
            out[n++] = (char)(0x80 | (c >> 6 & 0x3F));
            out[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[n] = 0;
}

/* Reads a whole file; returns its length, or -1 when it can't be read. */
static long read_file(const wchar16 *name, unsigned char **data)
{
    char path[4096];
    long length = -1;
    FILE *f;
    to_utf8(name, path, sizeof path);
    *data = NULL;
    f = fopen(path, "rb");
    if (!f)
        return -1;
    if (fseek(f, 0, SEEK_END) == 0 && (length = ftell(f)) >= 0 && fseek(f, 0, SEEK_SET) == 0) {
        *data = malloc(length + 1);
        if (!*data || fread(*data, 1, length, f) != (size_t)length)
            length = -1;
    }
    fclose(f);
    if (length < 0) {
        free(*data);
        *data = NULL;
    }
    return length;
}

/*
 * Reads an offer and its payload and keeps the offer's version word; fails on a missing or
 * unreadable file or a short offer.
 */
static int load_image(const wchar16 *offerBin, const wchar16 *payloadBin, uint32_t *word)
{
    unsigned char *offer, *payload;
    long offerLength = read_file(offerBin, &offer);
    int ok = read_file(payloadBin, &payload) >= 0 && offerLength >= 16;
    if (ok)
        *word = offer[4] | offer[5] << 8 | offer[6] << 16 | (uint32_t)offer[7] << 24;
    free(offer);
    free(payload);
    return ok;
}

/* Goes through the images in steps, reports progress, then keeps the last offer's version. */
typedef void (*progress_fn)(int percentage, int status, void *context);

static void flash(const uint32_t *words, int count, progress_fn progress, void *context)
{
    const int steps = 10;
    int i, step;
    for (i = 0; i < count; i++)
        for (step = 1; step <= steps; step++)
            progress((i * steps + step) * 100 / (count * steps), UPDATE_COMPLETE, context);
    if (count > 0)
        write_version(words[count - 1]);
}

#ifdef bdLib

typedef void (*ProgressCallback)(int percentage, int status);
static ProgressCallback bd_callback;

static void bd_progress(int percentage, int status, void *context)
{
    (void)context;
    if (bd_callback)
        bd_callback(percentage, status);
}

int GetNumberConnectedDevices(void)
{
    return dongle_count();
}

const char *getFirmwareVersion(void)
{
    static char text[32];
    uint32_t word = read_version();
    snprintf(text, sizeof text, "%u.%u.%u", word >> 24, word >> 8 & 0xFFFF, word & 0xFF);
    return text;
}

void setCallback(ProgressCallback callback)
{
    bd_callback = callback;
}

int updateFirmware(const wchar16 *offer0, const wchar16 *payload0, const wchar16 *offer1, const wchar16 *payload1)
{
    uint32_t words[2];
    if (dongle_count() <= 0 || !load_image(offer0, payload0, &words[0]) || !load_image(offer1, payload1, &words[1]))
        return 0;
    flash(words, 2, bd_progress, NULL);
    return 1;
}

#endif

#ifdef RTKHIDKit

typedef struct {
    uint16_t usage;
    int32_t inOutFeature;
} HID_REPORRID_INFO;

typedef struct {
    uint16_t vid, pid, usagePage, usageTlc;
    uint8_t reportNumber;
    HID_REPORRID_INFO reports[MAX_REPORT_NUM];
    uint8_t isCheckReport;
} HID_DEVICE_CONFIG;

typedef struct {
    uint8_t componentCount;
    uint16_t reserved0;
    uint32_t bitvector1;
} COMPONENT_INFO_HEADER;

typedef struct {
    uint32_t version;
    uint32_t bitvector1;
    uint8_t componentId, platformId, vendorSpecific1;
} COMPONENT_VERSION_AND_PROPERTY;

typedef struct {
    COMPONENT_INFO_HEADER header;
    COMPONENT_VERSION_AND_PROPERTY components[MAX_COMPONENT_NUM];
} COMPONENT_INFO_REPORT;

#pragma pack(push, 1)
typedef struct {
    uint8_t percentage;
    uint32_t status;
    int16_t imgType;
} UPDATE_CALLBACK_INFO;
#pragma pack(pop)

typedef struct {
    uint8_t forceIgnoreVersion, forceReset, forceIgnorePlatformID, isRemoteDevice;
} UPDATE_CONFIG;

/*
 * The managed callback takes UPDATE_CALLBACK_INFO by value. Mono on x86-64 Linux reads that 7-byte
 * struct from a register, where gcc would pass a packed struct on the stack, so the stub hands its
 * bytes over as one 64-bit integer.
 */
typedef void (*UpdateStatusCallback)(void *hDevice, uint64_t info);

static HID_DEVICE_CONFIG constraint;
static uint32_t image_words[MAX_IMAGES];
static int image_count;
static int adding;
static UpdateStatusCallback hid_callback;

/* The endpoint path of dongle index; paths are listed only when the constraint names the dongle. */
static int endpoint_path(int index, wchar16 *out, int size)
{
    char text[64];
    int i, n = snprintf(text, sizeof text, "\\\\?\\hid#vid_%04x&pid_%04x&col01#stub%d", STUB_VID, STUB_PID, index);
    for (i = 0; out && i <= n && i < size; i++)
        out[i] = (wchar16)text[i];
    return n + 1;
}

static int visible_count(void)
{
    return constraint.vid == STUB_VID && constraint.pid == STUB_PID ? dongle_count() : 0;
}

void RTKHIDSetDeviceConstraint(HID_DEVICE_CONFIG config)
{
    constraint = config;
}

void RTKCFUInit(int partNumber)
{
    (void)partNumber;
}

void RTKCFUDeInit(void)
{
    image_count = 0;
    adding = 0;
}

int RTKHIDGetDeviceEPPathListSize(void)
{
    int i, size = 0;
    for (i = 0; i < visible_count(); i++)
        size += endpoint_path(i, NULL, 0);
    return size;
}

/* Writes the paths one after another, each ending in a null character. */
int RTKHIDGetDeviceEPPathList(wchar16 *pathList, int characterNum)
{
    int i, used = 0;
    if (characterNum < RTKHIDGetDeviceEPPathListSize())
        return 1;
    for (i = 0; i < visible_count(); i++)
        used += endpoint_path(i, pathList + used, characterNum - used);
    return 0;
}

int RTKCFUOpenEndPoint(const wchar16 *devicePath, void **hDevice)
{
    wchar16 path[64];
    int i, j;
    for (i = 0; i < visible_count(); i++) {
        int length = endpoint_path(i, path, 64);
        for (j = 0; j < length && devicePath[j] == path[j]; j++)
            ;
        if (j == length) {
            *hDevice = (void *)(intptr_t)(i + 1);
            return 0;
        }
    }
    return 1;
}

int RTKCFUCloseEndPoint(void *hDevice)
{
    return hDevice ? 0 : 1;
}

int RTKCFUGetDeivceDescription(void *hDevice, COMPONENT_INFO_REPORT *info)
{
    if (!hDevice)
        return 1;
    memset(info, 0, sizeof *info);
    info->header.componentCount = 1;
    info->components[0].version = read_version();
    return 0;
}

void RTKCFUSetDeviceConfig(HID_DEVICE_CONFIG config)
{
    (void)config;
}

void RTKCFUSetUpdateConfig(UPDATE_CONFIG config)
{
    (void)config;
}

int RTKCFUAddImageStart(void)
{
    image_count = 0;
    adding = 1;
    return 0;
}

int RTKCFUAddImage(const wchar16 *offerBin, const wchar16 *payloadBin)
{
    if (!adding || image_count == MAX_IMAGES)
        return UPDATE_ADD_IMAGE_START_ERROR;
    if (!load_image(offerBin, payloadBin, &image_words[image_count]))
        return UPDATE_ATTACH_BIN_ERROR;
    image_count++;
    return 0;
}

int RTKCFUAddImageStop(void)
{
    if (!adding)
        return 1;
    adding = 0;
    return 0;
}

int RTKCFURegisterUpdateStatusCallback(void *hDevice, UpdateStatusCallback callback)
{
    if (!hDevice)
        return 1;
    hid_callback = callback;
    return 0;
}

int RTKCFUUnRegisterUpdateStatusCallback(void *hDevice)
{
    if (!hDevice)
        return 1;
    hid_callback = NULL;
    return 0;
}

static void hid_progress(int percentage, int status, void *hDevice)
{
    UPDATE_CALLBACK_INFO info = { (uint8_t)percentage, (uint32_t)status, 0 };
    uint64_t bytes = 0;
    memcpy(&bytes, &info, sizeof info);
    if (hid_callback)
        hid_callback(hDevice, bytes);
}

int RTKCFUStartUpdate(void *hDevice)
{
    if (!hDevice || adding || image_count == 0)
        return 1;
    flash(image_words, image_count, hid_progress, hDevice);
    image_count = 0;
    return 0;
}

#endif
