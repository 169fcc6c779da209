/*
 * Stand-in for the Windows libraries the HID layer of the device library (DalviDex) imports: hid.dll,
 * setupapi.dll, user32.dll and kernel32.dll (this one source is built under each of those names,
 * see win32.props). It answers as if the simulated device set of the SDK stand-in
 * (stubs/JalnerioSdkDll) were plugged in over USB:
 *   wheelbase  vendor 0eb7, product 0020, three top-level collections (col01 input, col02, col03)
 *   pedals     vendor 0eb7, product 183b (USB pedals)
 *   shifter    vendor 0eb7, product 1a92 (USB shifter)
 *   handbrake  vendor 0eb7, product 1a93 (USB handbrake)
 * Exports (only those the code calls): HidD_GetHidGuid, HidD_GetPreparsedData, HidD_FreePreparsedData,
 * HidP_GetCaps, HidP_GetUsageValue, HidP_GetUsages; SetupDiGetClassDevs, SetupDiEnumDeviceInterfaces,
 * SetupDiGetDeviceInterfaceDetail, SetupDiDestroyDeviceInfoList; RegisterDeviceNotification,
 * UnregisterDeviceNotification, RegisterClassEx, UnregisterClass, CreateWindowEx, DestroyWindow,
 * DefWindowProc, GetMessage, TranslateMessage, DispatchMessage, PostMessage, PostQuitMessage;
 * CreateFile, CancelIoEx, GetCurrentThreadId (under these names, which .NET finds for any CharSet).
 *
 * HOW A USER PLUGS, UNPLUGS AND MOVES A DEVICE: the stand-in watches a text file (checked every
 * 50 ms): $HIDSIM_FILE if that variable is set, else "hid_devices.txt" beside the library (the
 * program's or test's output folder). No file means every device plugged in and at rest. Each line
 * is "<device>.<field> = <value>" ('#' starts a comment); fields not written keep their rest value:
 *   plugged  1 / 0        plug in / unplug (sends DBT_DEVICEARRIVAL / DBT_DEVICEREMOVECOMPLETE)
 *   x y z rx ry rz slider 0..65535 axis values (wheelbase: x = steering, 32767 centre; y brake,
 *                         z throttle, rz clutch, 65535 = released; slider = handbrake, 255 released)
 *   hat      0..7, 8 = centred
 *   buttons  comma list of pressed buttons, 1-based (e.g. "buttons = 1,28")
 *   status   0..255, vendor status byte (shifter: 0x10 = H mode, calibrated)
 * e.g.  echo "wheelbase.z = 0" >> hid_devices.txt   (throttle fully pressed)
 *       echo "shifter.plugged = 0" >> hid_devices.txt (unplug the USB shifter)
 * Every change of a plugged device's values sends one input report on its open col01 handles.
 *
 * Input reports (64 bytes, report id 1): x@1 y@3 (16 bit LE), status@5, z@6 rx@8 ry@10 rz@12
 * slider@14 (16 bit LE), hat@16 (low nibble), buttons 1..128 @17..32 (bit per button). CreateFile
 * returns the read end of a pipe the stand-in owns and writes these reports into; the caller may
 * close it as a file descriptor. CancelIoEx and unplugging close the write end, so a pending read
 * ends.
 *
 * The four libraries share one state: each copy asks the kernel32.dll beside it for its state
 * object (dladdr + dlopen of the same path returns the already loaded library).
 */
#include <algorithm>
#include <condition_variable>
#include <cstdint>
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <deque>
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <map>
#include <mutex>
#include <string>
#include <sys/stat.h>
#include <sys/syscall.h>
#include <thread>
#include <unistd.h>
#include <vector>

#include "common.h"

#define EXPORT extern "C" __attribute__((visibility("default")))

typedef int BOOL;
typedef uint32_t DWORD;
typedef void* HWND;
typedef uintptr_t WPARAM;
typedef intptr_t LPARAM;
typedef intptr_t LRESULT;
typedef LRESULT (*WNDPROC)(HWND, uint32_t, WPARAM, LPARAM);

struct GUID_ { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; };
static const GUID_ HID_GUID = {0x4d1e55b2, 0xf16f, 0x11cf, {0x88, 0xcb, 0x00, 0x11, 0x11, 0x00, 0x00, 0x30}};

static const uint32_t WM_DESTROY = 0x0002, WM_CLOSE = 0x0010, WM_QUIT = 0x0012, WM_DEVICECHANGE = 0x0219;
static const uint32_t DBT_DEVICEARRIVAL = 0x8000, DBT_DEVICEREMOVECOMPLETE = 0x8004;
static const int DBT_DEVTYP_DEVICEINTERFACE = 5, DBT_DEVTYP_HANDLE = 6;
static const int32_t HIDP_STATUS_SUCCESS = 0x00110000;
static const int32_t HIDP_STATUS_INVALID_REPORT_TYPE = (int32_t)0xC0110002;
static const int32_t HIDP_STATUS_INVALID_PREPARSED_DATA = (int32_t)0xC0110001;
static const int32_t HIDP_STATUS_USAGE_NOT_FOUND = (int32_t)0xC0110004;
static const int32_t HIDP_STATUS_BUFFER_TOO_SMALL = (int32_t)0xC0110007;
static const int32_t HIDP_STATUS_INCOMPATIBLE_REPORT_ID = (int32_t)0xC011000A;
static const int REPORT_LEN = 64;
static const int AXES = 7;

struct Device {
    const char* name; int pid; int instance; bool multi;
    bool plugged; int axis[AXES]; int hat; int status; bool buttons[128];
};

static const char* AXIS_NAMES[AXES] = {"x", "y", "z", "rx", "ry", "rz", "slider"};
// The input report (id 1): each axis as 16 bits at its offset, the vendor status byte, the hat, then
// 128 button bits.
static const int AXIS_OFFSETS[AXES] = {1, 3, 6, 8, 10, 12, 14};
static const int REPORT_STATUS = 5, REPORT_HAT = 16, REPORT_BUTTONS = 17;

static void DeviceRest(Device& d) {
    d.plugged = true; d.hat = 8; d.status = 0;
    memset(d.buttons, 0, sizeof d.buttons);
    if (!strcmp(d.name, "pedals")) {
        int rest[AXES] = {0, 0, 0, 1024, 1024, 1024, 255};
        memcpy(d.axis, rest, sizeof rest);
    } else if (!strcmp(d.name, "shifter")) {
        int rest[AXES] = {0, 0, 0, 0, 0, 0, 0};
        memcpy(d.axis, rest, sizeof rest);
        d.status = 0x10;
    } else {
        int rest[AXES] = {32767, 65535, 65535, 0, 0, 65535, 255};
        memcpy(d.axis, rest, sizeof rest);
    }
}

// One interface path per top-level collection, as Windows lists them.
static std::vector<std::string> DevicePaths(const Device& d) {
    std::vector<std::string> paths;
    char buf[256];
    const char* guid = "{4d1e55b2-f16f-11cf-88cb-001111000030}";
    if (d.multi) {
        for (int col = 1; col <= 3; col++) {
            snprintf(buf, sizeof buf, "\\\\?\\hid#vid_0eb7&pid_%04x&col%02d#7&%x&0&%04d#%s", d.pid, col, d.instance, col - 1, guid);
            paths.push_back(buf);
        }
    } else {
        snprintf(buf, sizeof buf, "\\\\?\\hid#vid_0eb7&pid_%04x#7&%x&0&0000#%s", d.pid, d.instance, guid);
        paths.push_back(buf);
    }
    return paths;
}

struct OpenHandle { int rfd; int wfd; int dev; int col; };
struct Preparsed { int dev; int col; };
struct Window { WNDPROC proc; long tid; };
struct Notification { HWND hwnd; int type; };
struct Msg { HWND hwnd; uint32_t msg; WPARAM w; LPARAM l; };
struct Queue { std::deque<Msg> msgs; bool quit = false; };
struct InfoSet { std::vector<std::string> paths; };

struct State {
    std::mutex lock;
    std::condition_variable queueChanged;
    bool started = false;
    std::vector<Device> devices;
    std::vector<OpenHandle> handles;
    std::map<Preparsed*, bool> preparsed;
    std::map<std::u16string, WNDPROC> classes;
    std::map<HWND, Window> windows;
    std::map<long, Queue> queues;
    std::map<intptr_t, Notification> notifications;
    std::map<LPARAM, bool> ownedParams;
    std::map<InfoSet*, bool> infoSets;
    intptr_t nextHandle = 0x1000;
    std::string file;
    std::string fileContent;
};

static long ThreadId() { return (long)syscall(SYS_gettid); }

EXPORT State* HidSimState() {
    // Never destroyed: threads may still wait on it while the process exits.
    static State* state = new State;
    return state;
}

static std::string LibraryDir() {
    Dl_info info;
    if (dladdr((void*)&LibraryDir, &info) && info.dli_fname) {
        std::string p = info.dli_fname;
        size_t slash = p.rfind('/');
        return slash == std::string::npos ? std::string(".") : p.substr(0, slash);
    }
    return ".";
}

static void Watch(State* s);
static std::vector<Device> Parse(State* s, const std::string& text);

static std::string FileText(const std::string& file) {
    std::string content;
    FILE* f = fopen(file.c_str(), "rb");
    if (f) {
        char buf[4096];
        size_t n;
        while ((n = fread(buf, 1, sizeof buf, f)) > 0) content.append(buf, n);
        fclose(f);
    }
    return content;
}

static State* Core() {
    static State* shared = nullptr;
    static std::once_flag once;
    std::call_once(once, [] {
        std::string path = LibraryDir() + "/kernel32.dll";
        void* h = dlopen(path.c_str(), RTLD_NOW | RTLD_LOCAL);
        State* (*get)() = h ? (State * (*)()) dlsym(h, "HidSimState") : nullptr;
        shared = get ? get() : HidSimState();
    });
    std::lock_guard<std::mutex> g(shared->lock);
    if (!shared->started) {
        shared->started = true;
        shared->devices = {
            {"wheelbase", 0x0020, 0x1f2e3d01, true},
            {"pedals", 0x183b, 0x1f2e3d02, false},
            {"shifter", 0x1a92, 0x1f2e3d03, false},
            {"handbrake", 0x1a93, 0x1f2e3d04, false},
        };
        const char* env = getenv("HIDSIM_FILE");
        shared->file = env && *env ? env : LibraryDir() + "/hid_devices.txt";
        // The file as it is at start decides what is plugged in before anything is listed.
        shared->fileContent = FileText(shared->file);
        shared->devices = Parse(shared, shared->fileContent);
        std::thread(Watch, shared).detach();
    }
    return shared;
}

// ---- input reports -------------------------------------------------------------------------

static void ReportBuild(const Device& d, uint8_t* r) {
    memset(r, 0, REPORT_LEN);
    r[0] = 1;
    for (int i = 0; i < AXES; i++) {
        r[AXIS_OFFSETS[i]] = (uint8_t)(d.axis[i] & 0xff);
        r[AXIS_OFFSETS[i] + 1] = (uint8_t)((d.axis[i] >> 8) & 0xff);
    }
    r[REPORT_STATUS] = (uint8_t)d.status;
    r[REPORT_HAT] = (uint8_t)(d.hat & 0x0f);
    for (int b = 0; b < 128; b++)
        if (d.buttons[b]) r[REPORT_BUTTONS + b / 8] |= (uint8_t)(1 << (b % 8));
}

// Caller holds the lock.
static void ReportSend(State* s, int dev) {
    uint8_t r[REPORT_LEN];
    ReportBuild(s->devices[dev], r);
    for (auto& h : s->handles) {
        if (h.dev != dev || h.col != 1 || h.wfd < 0) continue;
        if (write(h.wfd, r, REPORT_LEN) < 0 && errno == EPIPE) {
            close(h.wfd);
            h.wfd = -1;
        }
    }
}

// ---- notifications and message queues --------------------------------------------------------

// Caller holds the lock.
static void Post(State* s, HWND hwnd, uint32_t msg, WPARAM w, LPARAM l) {
    auto it = s->windows.find(hwnd);
    if (it == s->windows.end()) return;
    s->queues[it->second.tid].msgs.push_back({hwnd, msg, w, l});
    s->queueChanged.notify_all();
}

// Caller holds the lock. Sends one DEV_BROADCAST_DEVICEINTERFACE_W per interface path.
static void Broadcast(State* s, const Device& d, uint32_t event) {
    for (auto& path : DevicePaths(d)) {
        for (auto& n : s->notifications) {
            if (n.second.type != DBT_DEVTYP_DEVICEINTERFACE) continue;
            size_t len = path.size();
            uint8_t* p = (uint8_t*)calloc(1, 28 + 2 * 256 + 64);
            int32_t size = (int32_t)(32 + 2 * len);
            int32_t type = DBT_DEVTYP_DEVICEINTERFACE;
            memcpy(p, &size, 4);
            memcpy(p + 4, &type, 4);
            memcpy(p + 12, &HID_GUID, 16);
            for (size_t i = 0; i < len && i < 255; i++) {
                char16_t c = (char16_t)path[i];
                memcpy(p + 28 + 2 * i, &c, 2);
            }
            s->ownedParams[(LPARAM)p] = true;
            Post(s, n.second.hwnd, WM_DEVICECHANGE, event, (LPARAM)p);
        }
    }
}

// ---- the watched file ------------------------------------------------------------------------

static std::vector<Device> Parse(State* s, const std::string& text) {
    std::vector<Device> devs = s->devices;
    for (auto& d : devs) DeviceRest(d);
    size_t pos = 0;
    while (pos < text.size()) {
        size_t end = text.find('\n', pos);
        if (end == std::string::npos) end = text.size();
        std::string line = text.substr(pos, end - pos);
        pos = end + 1;
        size_t hash = line.find('#');
        if (hash != std::string::npos) line = line.substr(0, hash);
        size_t dot = line.find('.'), eq = line.find('=');
        if (dot == std::string::npos || eq == std::string::npos || dot > eq) continue;
        auto trim = [](std::string v) {
            size_t a = v.find_first_not_of(" \t\r"), b = v.find_last_not_of(" \t\r");
            return a == std::string::npos ? std::string() : v.substr(a, b - a + 1);
        };
        std::string dev = lower(trim(line.substr(0, dot)));
        std::string field = lower(trim(line.substr(dot + 1, eq - dot - 1)));
        std::string value = trim(line.substr(eq + 1));
        for (auto& d : devs) {
            if (dev != d.name) continue;
            long v = strtol(value.c_str(), nullptr, 0);
            if (field == "plugged") d.plugged = v != 0;
            else if (field == "hat") d.hat = (int)v;
            else if (field == "status") d.status = (int)v;
            else if (field == "buttons") {
                memset(d.buttons, 0, sizeof d.buttons);
                const char* c = value.c_str();
                while (*c) {
                    char* next;
                    long b = strtol(c, &next, 10);
                    if (next == c) { c++; continue; }
                    if (b >= 1 && b <= 128) d.buttons[b - 1] = true;
                    c = next;
                }
            } else {
                for (int i = 0; i < AXES; i++)
                    if (field == AXIS_NAMES[i]) d.axis[i] = (int)v;
            }
        }
    }
    return devs;
}

static void Apply(State* s, const std::vector<Device>& next) {
    std::lock_guard<std::mutex> g(s->lock);
    for (size_t i = 0; i < next.size(); i++) {
        Device& cur = s->devices[i];
        const Device& n = next[i];
        if (cur.plugged && !n.plugged) {
            // Unplugged: pending reads end, then the removal broadcasts go out.
            for (auto& h : s->handles)
                if (h.dev == (int)i && h.wfd >= 0) { close(h.wfd); h.wfd = -1; }
            cur = n;
            Broadcast(s, cur, DBT_DEVICEREMOVECOMPLETE);
        } else if (!cur.plugged && n.plugged) {
            cur = n;
            Broadcast(s, cur, DBT_DEVICEARRIVAL);
        } else {
            bool changed = memcmp(cur.axis, n.axis, sizeof cur.axis) || cur.hat != n.hat || cur.status != n.status
                || memcmp(cur.buttons, n.buttons, sizeof cur.buttons);
            cur = n;
            if (changed && cur.plugged) ReportSend(s, (int)i);
        }
    }
}

static void Watch(State* s) {
    for (;;) {
        std::string content = FileText(s->file);
        if (content != s->fileContent) {
            s->fileContent = content;
            Apply(s, Parse(s, content));
        }
        usleep(50 * 1000);
    }
}

// ---- hid.dll -----------------------------------------------------------------------------------

EXPORT void HidD_GetHidGuid(GUID_* guid) {
    if (guid) *guid = HID_GUID;
}

EXPORT unsigned char HidD_GetPreparsedData(intptr_t handle, Preparsed** data) {
    State* s = Core();
    std::lock_guard<std::mutex> g(s->lock);
    for (auto it = s->handles.rbegin(); it != s->handles.rend(); ++it) {
        if (it->rfd != (int)handle) continue;
        Preparsed* p = new Preparsed{it->dev, it->col};
        s->preparsed[p] = true;
        *data = p;
        return 1;
    }
    errno = 6; /* ERROR_INVALID_HANDLE */
    return 0;
}

EXPORT unsigned char HidD_FreePreparsedData(Preparsed* data) {
    State* s = Core();
    std::lock_guard<std::mutex> g(s->lock);
    if (!s->preparsed.erase(data)) return 0;
    delete data;
    return 1;
}

struct HIDP_CAPS_ {
    uint16_t Usage, UsagePage, InputReportByteLength, OutputReportByteLength, FeatureReportByteLength;
    uint16_t Reserved[17];
    uint16_t NumberLinkCollectionNodes, NumberInputButtonCaps, NumberInputValueCaps, NumberInputDataIndices;
    uint16_t NumberOutputButtonCaps, NumberOutputValueCaps, NumberOutputDataIndices;
    uint16_t NumberFeatureButtonCaps, NumberFeatureValueCaps, NumberFeatureDataIndices;
};

// Looks the parser data up and copies it, so a freed pointer gives an error instead of a crash.
static bool PreparsedGet(Preparsed* data, Preparsed& out) {
    State* s = Core();
    std::lock_guard<std::mutex> g(s->lock);
    if (!s->preparsed.count(data)) return false;
    out = *data;
    return true;
}

EXPORT int32_t HidP_GetCaps(Preparsed* data, HIDP_CAPS_* caps) {
    Preparsed p;
    if (!PreparsedGet(data, p)) return HIDP_STATUS_INVALID_PREPARSED_DATA;
    memset(caps, 0, sizeof *caps);
    caps->InputReportByteLength = REPORT_LEN;
    caps->OutputReportByteLength = REPORT_LEN;
    caps->NumberLinkCollectionNodes = 1;
    if (p.col == 1) {
        caps->UsagePage = 0x01; caps->Usage = 0x04; // joystick
        caps->NumberInputButtonCaps = 1; caps->NumberInputValueCaps = AXES + 2;
        caps->NumberInputDataIndices = 128 + AXES + 2;
    } else {
        caps->UsagePage = 0xff00; caps->Usage = 0x01; // vendor collection
    }
    return HIDP_STATUS_SUCCESS;
}

EXPORT int32_t HidP_GetUsageValue(int reportType, uint16_t usagePage, uint16_t linkCollection, uint16_t usage,
                                  uint32_t* value, Preparsed* data, const uint8_t* report, uint32_t reportLength) {
    Preparsed p;
    if (!PreparsedGet(data, p)) return HIDP_STATUS_INVALID_PREPARSED_DATA;
    if (reportType != 0) return HIDP_STATUS_INVALID_REPORT_TYPE;
    if (p.col != 1) return HIDP_STATUS_USAGE_NOT_FOUND;
    if (reportLength < (uint32_t)REPORT_LEN || report[0] != 1) return HIDP_STATUS_INCOMPATIBLE_REPORT_ID;
    if (usagePage == 0x01 && usage >= 0x30 && usage <= 0x36) {
        int o = AXIS_OFFSETS[usage - 0x30];
        *value = (uint32_t)(report[o] | (report[o + 1] << 8));
        return HIDP_STATUS_SUCCESS;
    }
    if (usagePage == 0x01 && usage == 0x39) { *value = report[REPORT_HAT] & 0x0f; return HIDP_STATUS_SUCCESS; }
    if (usagePage == 0xff00 && usage == 0x01) { *value = report[REPORT_STATUS]; return HIDP_STATUS_SUCCESS; }
    return HIDP_STATUS_USAGE_NOT_FOUND;
}

EXPORT int32_t HidP_GetUsages(int reportType, uint16_t usagePage, uint16_t linkCollection, uint16_t* usageList,
                              uint32_t* usageLength, Preparsed* data, const uint8_t* report, uint32_t reportLength) {
    Preparsed p;
    if (!PreparsedGet(data, p)) return HIDP_STATUS_INVALID_PREPARSED_DATA;
    if (reportType != 0) return HIDP_STATUS_INVALID_REPORT_TYPE;
    if (p.col != 1 || usagePage != 0x09) return HIDP_STATUS_USAGE_NOT_FOUND;
    if (reportLength < (uint32_t)REPORT_LEN || report[0] != 1) return HIDP_STATUS_INCOMPATIBLE_REPORT_ID;
    uint32_t count = 0;
    for (int b = 0; b < 128; b++) {
        if (!(report[REPORT_BUTTONS + b / 8] & (1 << (b % 8)))) continue;
        if (count < *usageLength) usageList[count] = (uint16_t)(b + 1);
        count++;
    }
    bool fits = count <= *usageLength;
    *usageLength = count;
    return fits ? HIDP_STATUS_SUCCESS : HIDP_STATUS_BUFFER_TOO_SMALL;
}

// ---- setupapi.dll ------------------------------------------------------------------------------

struct SP_DEVICE_INTERFACE_DATA_ { DWORD cbSize; GUID_ InterfaceClassGuid; DWORD Flags; uintptr_t Reserved; };

EXPORT void* SetupDiGetClassDevs(const GUID_* guid, const void* enumerator, HWND parent, DWORD flags) {
    State* s = Core();
    std::lock_guard<std::mutex> g(s->lock);
    InfoSet* set = new InfoSet();
    if (guid && !memcmp(guid, &HID_GUID, sizeof HID_GUID))
        for (auto& d : s->devices)
            if (d.plugged || !(flags & 0x02 /* DIGCF_PRESENT */))
                for (auto& p : DevicePaths(d)) set->paths.push_back(p);
    s->infoSets[set] = true;
    return set;
}

static InfoSet* InfoSetGet(void* set) {
    State* s = Core();
    std::lock_guard<std::mutex> g(s->lock);
    return s->infoSets.count((InfoSet*)set) ? (InfoSet*)set : nullptr;
}

EXPORT BOOL SetupDiDestroyDeviceInfoList(void* set) {
    State* s = Core();
    std::lock_guard<std::mutex> g(s->lock);
    if (!s->infoSets.erase((InfoSet*)set)) { errno = 6; return 0; }
    delete (InfoSet*)set;
    return 1;
}

EXPORT BOOL SetupDiEnumDeviceInterfaces(void* set, void* devInfo, const GUID_* guid, DWORD index, SP_DEVICE_INTERFACE_DATA_* data) {
    InfoSet* is = InfoSetGet(set);
    if (!is) { errno = 6; return 0; }
    if (index >= is->paths.size()) { errno = 259; /* ERROR_NO_MORE_ITEMS */ return 0; }
    data->InterfaceClassGuid = HID_GUID;
    data->Flags = 1; // SPINT_ACTIVE
    data->Reserved = index + 1;
    return 1;
}

// Writes the path in the platform's default character set (UTF-8 here), after the 4-byte cbSize.
EXPORT BOOL SetupDiGetDeviceInterfaceDetail(void* set, SP_DEVICE_INTERFACE_DATA_* data, uint8_t* detail, DWORD detailSize,
                                            DWORD* requiredSize, void* devInfo) {
    InfoSet* is = InfoSetGet(set);
    if (!is || !data || data->Reserved == 0 || data->Reserved > is->paths.size()) { errno = 87; return 0; }
    const std::string& path = is->paths[data->Reserved - 1];
    DWORD need = (DWORD)(4 + path.size() + 1);
    if (requiredSize) *requiredSize = need;
    if (!detail || detailSize < need) { errno = 122; /* ERROR_INSUFFICIENT_BUFFER */ return 0; }
    memcpy(detail + 4, path.c_str(), path.size() + 1);
    return 1;
}

// ---- user32.dll --------------------------------------------------------------------------------

EXPORT void* RegisterDeviceNotification(HWND recipient, const uint8_t* filter, DWORD flags) {
    State* s = Core();
    std::lock_guard<std::mutex> g(s->lock);
    if (!filter || !s->windows.count(recipient)) { errno = 1400; /* ERROR_INVALID_WINDOW_HANDLE */ return nullptr; }
    int32_t type;
    memcpy(&type, filter + 4, 4);
    if (type == DBT_DEVTYP_DEVICEINTERFACE && memcmp(filter + 12, &HID_GUID, sizeof HID_GUID)) { errno = 87; return nullptr; }
    if (type != DBT_DEVTYP_DEVICEINTERFACE && type != DBT_DEVTYP_HANDLE) { errno = 87; return nullptr; }
    intptr_t h = ++s->nextHandle;
    s->notifications[h] = {recipient, type};
    return (void*)h;
}

EXPORT BOOL UnregisterDeviceNotification(void* handle) {
    State* s = Core();
    std::lock_guard<std::mutex> g(s->lock);
    return s->notifications.erase((intptr_t)handle) ? 1 : 0;
}

struct WNDCLASSEXW_ {
    uint32_t cbSize, style; WNDPROC lpfnWndProc; int cbClsExtra, cbWndExtra;
    void *hInstance, *hIcon, *hCursor, *hbrBackground; const char16_t *lpszMenuName, *lpszClassName; void* hIconSm;
};

EXPORT uint16_t RegisterClassEx(const WNDCLASSEXW_* wc) {
    State* s = Core();
    std::lock_guard<std::mutex> g(s->lock);
    if (!wc || !wc->lpszClassName || !wc->lpfnWndProc) { errno = 87; return 0; }
    std::u16string name(wc->lpszClassName);
    if (s->classes.count(name)) { errno = 1410; /* ERROR_CLASS_ALREADY_EXISTS */ return 0; }
    s->classes[name] = wc->lpfnWndProc;
    return (uint16_t)(0xC000 + s->classes.size());
}

EXPORT BOOL UnregisterClass(const char16_t* name, void* instance) {
    State* s = Core();
    std::lock_guard<std::mutex> g(s->lock);
    return name && s->classes.erase(std::u16string(name)) ? 1 : 0;
}

EXPORT HWND CreateWindowEx(DWORD exStyle, const char16_t* className, const char16_t* windowName, DWORD style, int x, int y,
                            int w, int h, HWND parent, void* menu, void* instance, void* param) {
    State* s = Core();
    std::lock_guard<std::mutex> g(s->lock);
    auto it = className ? s->classes.find(std::u16string(className)) : s->classes.end();
    if (it == s->classes.end()) { errno = 1407; /* ERROR_CANNOT_FIND_WND_CLASS */ return nullptr; }
    HWND hwnd = (HWND)(++s->nextHandle);
    s->windows[hwnd] = {it->second, ThreadId()};
    return hwnd;
}

EXPORT BOOL DestroyWindow(HWND hwnd) {
    State* s = Core();
    WNDPROC proc;
    {
        std::lock_guard<std::mutex> g(s->lock);
        auto it = s->windows.find(hwnd);
        if (it == s->windows.end()) { errno = 1400; return 0; }
        proc = it->second.proc;
    }
    proc(hwnd, WM_DESTROY, 0, 0);
    std::lock_guard<std::mutex> g(s->lock);
    s->windows.erase(hwnd);
    for (auto it = s->notifications.begin(); it != s->notifications.end();)
        it = it->second.hwnd == hwnd ? s->notifications.erase(it) : std::next(it);
    return 1;
}

EXPORT LRESULT DefWindowProc(HWND hwnd, uint32_t msg, WPARAM w, LPARAM l) {
    if (msg == WM_CLOSE) DestroyWindow(hwnd);
    return 0;
}

struct MSG_ { HWND hwnd; uint32_t message; WPARAM wParam; LPARAM lParam; uint32_t time; int32_t x, y; };

EXPORT BOOL GetMessage(MSG_* m, HWND filter, uint32_t min, uint32_t max) {
    State* s = Core();
    std::unique_lock<std::mutex> g(s->lock);
    Queue& q = s->queues[ThreadId()];
    s->queueChanged.wait(g, [&] { return q.quit || !q.msgs.empty(); });
    memset(m, 0, sizeof *m);
    if (q.msgs.empty()) {
        q.quit = false;
        m->message = WM_QUIT;
        return 0;
    }
    Msg msg = q.msgs.front();
    q.msgs.pop_front();
    m->hwnd = msg.hwnd; m->message = msg.msg; m->wParam = msg.w; m->lParam = msg.l;
    return 1;
}

EXPORT BOOL TranslateMessage(const MSG_* m) { return 0; }

EXPORT LRESULT DispatchMessage(const MSG_* m) {
    State* s = Core();
    WNDPROC proc = nullptr;
    {
        std::lock_guard<std::mutex> g(s->lock);
        auto it = s->windows.find(m->hwnd);
        if (it != s->windows.end()) proc = it->second.proc;
    }
    LRESULT r = proc ? proc(m->hwnd, m->message, m->wParam, m->lParam) : 0;
    std::lock_guard<std::mutex> g(s->lock);
    if (s->ownedParams.erase(m->lParam)) free((void*)m->lParam);
    return r;
}

EXPORT BOOL PostMessage(HWND hwnd, uint32_t msg, WPARAM w, LPARAM l) {
    State* s = Core();
    std::lock_guard<std::mutex> g(s->lock);
    if (!s->windows.count(hwnd)) { errno = 1400; return 0; }
    Post(s, hwnd, msg, w, l);
    return 1;
}

EXPORT void PostQuitMessage(int code) {
    State* s = Core();
    std::lock_guard<std::mutex> g(s->lock);
    s->queues[ThreadId()].quit = true;
    s->queueChanged.notify_all();
}

// ---- kernel32.dll ------------------------------------------------------------------------------

EXPORT intptr_t CreateFile(const char16_t* name, DWORD access, DWORD share, void* security, DWORD disposition, DWORD flags, void* tmpl) {
    State* s = Core();
    std::string path = lower(u8(name));
    std::lock_guard<std::mutex> g(s->lock);
    for (size_t i = 0; i < s->devices.size(); i++) {
        const Device& d = s->devices[i];
        if (!d.plugged) continue;
        auto paths = DevicePaths(d);
        for (size_t c = 0; c < paths.size(); c++) {
            if (paths[c] != path) continue;   // the paths are lower case
            int fds[2];
            if (pipe2(fds, O_CLOEXEC) != 0) return -1;
            fcntl(fds[1], F_SETFL, fcntl(fds[1], F_GETFL) | O_NONBLOCK);
            // A descriptor number seen again means its earlier owner was closed.
            s->handles.erase(std::remove_if(s->handles.begin(), s->handles.end(), [&](const OpenHandle& h) {
                if (h.rfd != fds[0]) return false;
                if (h.wfd >= 0) close(h.wfd);
                return true;
            }), s->handles.end());
            s->handles.push_back({fds[0], fds[1], (int)i, (int)c + 1});
            // Like a real device, the first report tells the current state.
            if (c == 0) ReportSend(s, (int)i);
            return fds[0];
        }
    }
    errno = 2; /* ERROR_FILE_NOT_FOUND */
    return -1;
}

EXPORT BOOL CancelIoEx(intptr_t handle, void* overlapped) {
    State* s = Core();
    std::lock_guard<std::mutex> g(s->lock);
    for (auto& h : s->handles) {
        if (h.rfd != (int)handle || h.wfd < 0) continue;
        close(h.wfd);
        h.wfd = -1;
        return 1;
    }
    errno = 1168; /* ERROR_NOT_FOUND */
    return 0;
}

EXPORT DWORD GetCurrentThreadId() { return (DWORD)ThreadId(); }
