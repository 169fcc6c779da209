// Stand-in for the wheel SDK adaptor library that GameControlService's GameControlDll loads (the file named by its
// ENDORDALVIDEXADAPTERD constant). Plain simulation, no hardware: only the exports the game layer calls.
//
// Simulated device set (the same set stubs/JalnerioSdkDll simulates): a direct-drive wheel base
// (wheel type DD10, base type PDD1, with the base ITM display) with a rim of type 20 (rev, flag and
// button LEDs, 3-digit display), CSPV3 pedals on the base and USB pedals (Podium type), both with
// rumble motors, a shifter and a handbrake. Init() reports each plugged device to the arrival callback from its own thread.
//
// Plugging: if GCDLL_DEVICES_FILE is set, the file is read every 500 ms and names the plugged
// devices (words: wheel pedal shifter handbrake); a word added calls the arrival callback, a word
// removed calls the removal callback. Without it all four devices are plugged.
//
// Values set are the values got (tuning menu, clutch bite point, ITM pages/units/values, LED
// colours, rumble, FFB effects). What the program sends to the device is written, one line per
// change, to the file named by GCDLL_RECORD (nothing is written when it is unset):
//   RevLed[rim] 0=on:rgb(100,0,0) 1=off:c0@100 ...   (at each submit, when the state changed)
//   FlagLed ..., ButtonLed ..., Display "888", Rumble[pedal-base] 0=40 1=0, ItmPage dev=3 page=2,
//   ItmValues 1=123.5 4=3 ..., ItmUnits ..., ItmEnable 1, Ffb download type=8 handle=1 coeff=... ,
//   TuningMenu set ..., Interface destroy ..., Uninit ...
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <cstdint>
#include <cstdarg>
#include <string>
#include <map>
#include <vector>
#include <mutex>
#include <thread>
#include <atomic>
#include <chrono>

typedef void (*CbDeviceArrived)(void* dev, const char16_t* name, int type);
typedef void (*CbDeviceRemoved)(const char16_t* name, int type);
typedef void (*CbItmPageChanged)(unsigned short deviceId);
typedef void (*CbVoid)();

static std::recursive_mutex g_lock;

#include "common.h"

static char16_t* u16dup(const std::string& s)
{
    char16_t* r = (char16_t*)malloc((s.size() + 1) * sizeof(char16_t));
    for (size_t i = 0; i < s.size(); ++i) r[i] = (unsigned char)s[i];
    r[s.size()] = 0;
    return r;
}

static void record(const std::string& line)
{
    const char* path = getenv("GCDLL_RECORD");
    if (!path || !*path) return;
    std::lock_guard<std::recursive_mutex> g(g_lock);
    FILE* f = fopen(path, "a");
    if (!f) return;
    fprintf(f, "%s\n", line.c_str());
    fclose(f);
}

static std::string fmt(const char* f, ...)
{
    char buf[1024];
    va_list ap; va_start(ap, f); vsnprintf(buf, sizeof buf, f, ap); va_end(ap);
    return buf;
}

// ---- devices ----------------------------------------------------------------------------------
struct Device { int type; const char* name; const char* word; bool plugged; };
// type as the arrival callback reports it: 0 wheel, 1 pedal, 2 shifter, 3 handbrake
static Device g_dev[4] = {
    { 0, "FSDeviceWHEELDD20", "wheel", false },
    { 1, "FSDevicePedalPodium", "pedal", false },
    { 2, "FSDeviceShifter", "shifter", false },
    { 3, "FSDeviceHandbrake", "handbrake", false },
};
static Device* dev_of(void* p) { for (auto& d : g_dev) if (p == &d) return &d; return nullptr; }

// ---- interfaces -------------------------------------------------------------------------------
struct Led { bool on = false; bool rgb = true; int r = 0, g = 0, b = 0, color = 0, brightness = 100; };
struct Iface
{
    const char* tag; int count;
    std::vector<Led> leds;
    std::map<int, int> motors;
    std::string display[3];
    std::string lastRecorded;
    Iface(const char* t, int n) : tag(t), count(n), leds(n) {}
};
static Iface g_ifFfb("Ffb", 0), g_ifFullForce("FullForce", 0), g_ifRumbleBase("Rumble[pedal-base]", 0),
    g_ifRumbleUsb("Rumble[pedal-usb]", 0), g_ifDisplay("Display", 3), g_ifRevRim("RevLed[rim]", 9),
    g_ifFlag("FlagLed", 6), g_ifButtons("ButtonLed", 12), g_ifItm("Itm", 0), g_ifTm("TuningMenu", 0),
    g_ifCmd("WheelCommand", 0);
static Iface* all_if[] = { &g_ifFfb, &g_ifFullForce, &g_ifRumbleBase, &g_ifRumbleUsb, &g_ifDisplay, &g_ifRevRim,
    &g_ifFlag, &g_ifButtons, &g_ifItm, &g_ifTm, &g_ifCmd };
static Iface* if_of(void* p) { for (auto* i : all_if) if (p == i) return i; return nullptr; }

static std::string led_state(Iface* i)
{
    std::string s = i->tag;
    for (int k = 0; k < i->count; ++k)
    {
        Led& l = i->leds[k];
        s += fmt(" %d=%s:", k, l.on ? "on" : "off");
        s += l.rgb ? fmt("rgb(%d,%d,%d)", l.r, l.g, l.b) : fmt("c%d@%d", l.color, l.brightness);
    }
    return s;
}

static std::string iface_state(Iface* i)
{
    if (i == &g_ifDisplay) return fmt("Display \"%s%s%s\"", i->display[0].c_str(), i->display[1].c_str(), i->display[2].c_str());
    if (i == &g_ifRumbleBase || i == &g_ifRumbleUsb)
    {
        std::string s = i->tag;
        for (auto& m : i->motors) s += fmt(" %d=%d", m.first, m.second);
        return s;
    }
    return led_state(i);
}

// Records s unless it is what was last recorded under last.
static void record_changed(std::string& last, const std::string& s)
{
    if (s == last) return;
    last = s;
    record(s);
}

static void record_if_changed(Iface* i) { record_changed(i->lastRecorded, iface_state(i)); }

// ---- notification thread ----------------------------------------------------------------------
static CbDeviceArrived g_cbArrived;
static CbDeviceRemoved g_cbRemoved;
static std::thread& g_notifyThread = *new std::thread();   // never destroyed: no terminate at process exit
static std::atomic<bool> g_notifyExit(false);

static void read_plugged(bool out[4])
{
    const char* path = getenv("GCDLL_DEVICES_FILE");
    for (int k = 0; k < 4; ++k) out[k] = (path == nullptr || !*path);
    if (!path || !*path) return;
    FILE* f = fopen(path, "r");
    if (!f) return;
    char word[64];
    while (fscanf(f, " %63[^ ,\t\r\n]%*[ ,\t\r\n]", word) == 1)
        for (int k = 0; k < 4; ++k) if (!strcmp(word, g_dev[k].word)) out[k] = true;
    fclose(f);
}

static void notify_run()
{
    while (!g_notifyExit)
    {
        bool now[4];
        read_plugged(now);
        for (int k = 0; k < 4 && !g_notifyExit; ++k)
        {
            if (now[k] == g_dev[k].plugged) continue;
            g_dev[k].plugged = now[k];
            char16_t* name = u16dup(g_dev[k].name);
            record(fmt("Device %s %s", now[k] ? "arrived" : "removed", g_dev[k].name));
            if (now[k] && g_cbArrived) g_cbArrived(&g_dev[k], name, g_dev[k].type);
            if (!now[k] && g_cbRemoved) g_cbRemoved(name, g_dev[k].type);
            free(name);
        }
        for (int t = 0; t < 10 && !g_notifyExit; ++t) std::this_thread::sleep_for(std::chrono::milliseconds(50));
    }
}

static void notify_stop() { stop_thread(g_notifyThread, g_notifyExit); }

extern "C" {

int Init(CbDeviceArrived arrived, CbDeviceRemoved removed)
{
    notify_stop();
    g_cbArrived = arrived;
    g_cbRemoved = removed;
    for (auto& d : g_dev) d.plugged = false;
    g_notifyExit = false;
    g_notifyThread = std::thread(notify_run);
    return 1;
}

void UninitDeviceNotification() { notify_stop(); record("Uninit DeviceNotification"); }
void UninitRevController() { record("Uninit RevController"); }
void UninitFlagController() { record("Uninit FlagController"); }
void UninitThreeDigitController() { record("Uninit ThreeDigitController"); }
void UninitVibrationController() { record("Uninit VibrationController"); }
void UninitITMController() { record("Uninit ITMController"); }

int DeviceEnumerate(int index, void** dev)
{
    int n = 0;
    for (auto& d : g_dev)
        if (d.plugged && n++ == index) { *dev = &d; return 1; }
    return 0;
}

int DeviceRelease(void* dev) { return dev_of(dev) != nullptr; }

int DeviceNameGet(void* dev, char16_t** name)
{
    Device* d = dev_of(dev);
    if (!d) return 0;
    *name = u16dup(d->name);
    return 1;
}

int DeviceWheelGet(const char16_t* name, void** dev)
{
    if (g_dev[0].plugged && u8(name) == g_dev[0].name) { *dev = &g_dev[0]; return 1; }
    return 0;
}

int DeviceWheelTypeGet(void* dev, short* v) { if (dev != &g_dev[0]) return 0; *v = 14; return 1; }      // DD10
int DeviceBaseTypeGet(void* dev, short* v) { if (dev != &g_dev[0]) return 0; *v = 6; return 1; }        // PDD1
int DeviceWheelPedalTypeGet(void* dev, short* v) { if (dev != &g_dev[0]) return 0; *v = 3; return 1; }  // CSPV3
int DeviceWheelShifterTypeGet(void* dev, short* v) { if (dev != &g_dev[0]) return 0; *v = g_dev[2].plugged ? 1 : 0; return 1; }
int DeviceWheelRimTypeGet(void* dev, short* rim, int* module) { if (dev != &g_dev[0]) return 0; *rim = 20; *module = 0; return 1; }
int DeviceWheelApmGet(void* dev, int* apm) { if (dev != &g_dev[0]) return 0; *apm = 0; return 1; }
int DevicePedalTypeGet(void* dev, short* v) { if (dev != &g_dev[1]) return 0; *v = 8; return 1; }   // PODIUMPEDALS
int DeviceTorqueModeGet(void* dev) { return 0; }
float DeviceWheelMaxTorqueGet(void* dev) { return 8.0f; }

#pragma pack(push, 1)
struct FwVersion { uint16_t major, minor, patch, revision; int32_t status; };
#pragma pack(pop)
int DeviceFirmwareVersionsGet(void* dev, FwVersion** base, FwVersion** motor, FwVersion** wqr, FwVersion** sw, FwVersion** bm)
{
    if (dev != &g_dev[0]) return 0;
    FwVersion* all[5] = { *base, *motor, *wqr, *sw, *bm };
    FwVersion v[5] = { { 1, 2, 0, 0, 0 }, { 1, 0, 0, 0, 0 }, { 1, 0, 0, 0, 0 }, { 2, 1, 0, 0, 0 }, { 0, 0, 0, 0, 0 } };
    for (int k = 0; k < 5; ++k) if (all[k]) *all[k] = v[k];
    return 1;
}

static int iface_get(void* dev, void** out, Iface* i)
{
    if (!dev_of(dev) || !dev_of(dev)->plugged) return -4;   // DEVICE_NOT_CONNECTED
    *out = i;
    return 0;
}
int InterfaceForceFeedbackGet(void* dev, void** p) { return iface_get(dev, p, &g_ifFfb); }
int InterfaceFullForceGet(void* dev, void** p) { return iface_get(dev, p, &g_ifFullForce); }
int InterfaceRumbleWheelGet(void* dev, void** p) { return -3; }   // the rim has no rumble motors
int InterfaceRumbleWheelPedalGet(void* dev, void** p) { return iface_get(dev, p, &g_ifRumbleBase); }
int InterfaceRumblePedalGet(void* dev, void** p) { return iface_get(dev, p, &g_ifRumbleUsb); }
int InterfaceLed7SegmentGet(void* dev, void** p) { return iface_get(dev, p, &g_ifDisplay); }
int InterfaceLedRevsGet(void* dev, void** p, int isBase) { return isBase ? -3 : iface_get(dev, p, &g_ifRevRim); }
int InterfaceLedFlagGet(void* dev, void** p) { return iface_get(dev, p, &g_ifFlag); }
int InterfaceITMGet(void* dev, void** p) { return iface_get(dev, p, &g_ifItm); }
int InterfaceLedButtonsGet(void* dev, void** p) { return iface_get(dev, p, &g_ifButtons); }
int InterfaceTuningMenuGet(void* dev, void** p) { return iface_get(dev, p, &g_ifTm); }
int InterfaceWheelCommandGet(void* dev, void** p) { return iface_get(dev, p, &g_ifCmd); }
void InterfaceDestroy(unsigned type, void* p) { Iface* i = if_of(p); record(fmt("Interface destroy %s", i ? i->tag : "?")); }
int InterfaceWheelCommandBmeRefresh(void* dev) { return dev == &g_ifCmd || dev_of(dev) != nullptr; }

// The handle is a managed wait handle, not one this library can set: the subscription only succeeds.
int DeviceSettingsChangedSubscribe(void* dev, void* hEvent) { return dev_of(dev) != nullptr; }

// ---- LEDs (rev, flag and button interfaces share the item calls) --------------------------------
static Led* led_at(void* p, int idx)
{
    Iface* i = if_of(p);
    if (!i || idx < 0 || idx >= i->count) return nullptr;
    return &i->leds[idx];
}
static int set_rgb(void* p, int idx, int r, int g, int b)
{
    std::lock_guard<std::recursive_mutex> l(g_lock);
    Led* d = led_at(p, idx); if (!d) return 0;
    d->rgb = true; d->r = r; d->g = g; d->b = b;
    return 1;
}
static int set_color(void* p, int idx, int color, int brightness)
{
    std::lock_guard<std::recursive_mutex> l(g_lock);
    Led* d = led_at(p, idx); if (!d) return 0;
    d->rgb = false; d->color = color; d->brightness = brightness;
    return 1;
}
static int set_on(void* p, int idx, bool on)
{
    std::lock_guard<std::recursive_mutex> l(g_lock);
    Led* d = led_at(p, idx); if (!d) return 0;
    d->on = on;
    return 1;
}

int RevLedCount(void* p) { Iface* i = if_of(p); return i ? i->count : 0; }
int RevLedSetColor1(void* p, int idx, int r, int g, int b) { return set_rgb(p, idx, r, g, b); }
int RevLedSetColor2(void* p, int idx, int color, int brightness) { return set_color(p, idx, color, brightness); }
int FlagLedSetColor1(void* p, int idx, int r, int g, int b) { return set_rgb(p, idx, r, g, b); }
int FlagLedSetColor2(void* p, int idx, int color, int brightness) { return set_color(p, idx, color, brightness); }
int RevLedSetOn(void* p, int idx) { return set_on(p, idx, true); }
int RevLedSetOff(void* p, int idx) { return set_on(p, idx, false); }
int RevLedSubmitToDevice(void* p)
{
    std::lock_guard<std::recursive_mutex> l(g_lock);
    Iface* i = if_of(p); if (!i) return 0;
    record_if_changed(i);
    return 1;
}

int LedButtonGetCount(void* p) { Iface* i = if_of(p); return i ? i->count : 0; }
int LedButtonSetOn(void* p, int idx) { return set_on(p, idx, true); }
int LedButtonSetOff(void* p, int idx) { return set_on(p, idx, false); }
int LedButtonSetColor1(void* p, int idx, int r, int g, int b) { return set_rgb(p, idx, r, g, b) && set_on(p, idx, true); }
int LedButtonSetColor2(void* p, int idx, int color, int brightness) { return set_color(p, idx, color, brightness) && set_on(p, idx, true); }
int LedButtonSetBrightness(void* p, int idx, int brightness)
{
    std::lock_guard<std::recursive_mutex> l(g_lock);
    Led* d = led_at(p, idx); if (!d) return 0;
    d->brightness = brightness;
    return 1;
}
static bool g_buttonRevLedMode = false;
int LedButtonRevLedModeEnable(void* p, int enable) { if (!if_of(p)) return 0; g_buttonRevLedMode = enable != 0; record(fmt("ButtonLed revLedMode=%d", enable != 0)); return 1; }
int LedButtonIsRevLedModeEnabled(void* p) { return if_of(p) && g_buttonRevLedMode; }
int LedButtonColorSave(void* p) { std::lock_guard<std::recursive_mutex> l(g_lock); Iface* i = if_of(p); if (!i) return 0; record("ButtonLed save " + led_state(i)); return 1; }
int LedButtonColorDefaultSave(void* p, int save) { if (!if_of(p)) return 0; record(fmt("ButtonLed defaultSave=%d", save != 0)); return 1; }
int LedButtonBrightnessSave(void* p) { std::lock_guard<std::recursive_mutex> l(g_lock); Iface* i = if_of(p); if (!i) return 0; record("ButtonLed brightnessSave " + led_state(i)); return 1; }

// ---- 3-digit display --------------------------------------------------------------------------
int Led7SegmentGetDigitCount(void* p) { return p == &g_ifDisplay ? 3 : 0; }
int Led7SegmentSetChar1(void* p, const char16_t* data)
{
    std::lock_guard<std::recursive_mutex> l(g_lock);
    if (p != &g_ifDisplay) return 0;
    std::string s = u8(data);
    for (int k = 0; k < 3; ++k) g_ifDisplay.display[k] = k < (int)s.size() ? std::string(1, s[k]) : " ";
    return 1;
}
int Led7SegmentDigitSetOff(void* p, int idx)
{
    std::lock_guard<std::recursive_mutex> l(g_lock);
    if (p != &g_ifDisplay || idx < 0 || idx > 2) return 0;
    g_ifDisplay.display[idx] = " ";
    return 1;
}

// ---- rumble -----------------------------------------------------------------------------------
int VibrationSetOn(void* p, int idx, int percentage)
{
    std::lock_guard<std::recursive_mutex> l(g_lock);
    Iface* i = if_of(p);
    if (i != &g_ifRumbleBase && i != &g_ifRumbleUsb) return 0;
    i->motors[idx] = percentage;
    return 1;
}

// ---- ITM --------------------------------------------------------------------------------------
#pragma pack(push, 1)
struct ItmParamInfo { int32_t idParam; int32_t unit; int16_t unitValue; uint8_t isUnitRequested; uint8_t idDisplayDevice; };
#pragma pack(pop)
static CbItmPageChanged g_cbItmParams;
static int g_itmAnalysisPage = 0;
static std::map<int, int> g_itmPage;                 // display device -> page
static std::map<int, float> g_itmValues;             // param id -> value
static std::map<int, std::pair<int, int>> g_itmUnits; // param id -> unit, total
static std::string g_itmLastValues, g_itmLastUnits;

// The parameters a display subscribes to on a page: the page's key item first, then speed, rpm, gear.
static std::vector<int> page_params(int page)
{
    static const int key[] = { 0, 505 /*LAP*/, 9 /*ERS_LEVEL*/, 33 /*OIL_TEMP*/, 519 /*CAR_AHEAD*/, 42 /*TYRE_FL_C_TEMP*/ };
    std::vector<int> r;
    if (page >= 1 && page <= 5) r.push_back(key[page]);
    r.push_back(1); r.push_back(2); r.push_back(4);
    return r;
}

int ItmEnable(void* p, int enable) { if (p != &g_ifItm) return 0; record(fmt("ItmEnable %d", enable != 0)); return 1; }

int ItmPageSet(void* p, int deviceId, int page)
{
    if (p != &g_ifItm) return 0;
    CbItmPageChanged cb;
    {
        std::lock_guard<std::recursive_mutex> l(g_lock);
        auto it = g_itmPage.find(deviceId);
        if (it != g_itmPage.end() && it->second == page) return 1;   // same page: the subscription stays
        g_itmPage[deviceId] = page;
        cb = g_cbItmParams;
    }
    record(fmt("ItmPage dev=%d page=%d", deviceId, page));
    // the display answers a new page with its new subscription, as the device does, from its own thread
    if (cb) std::thread([cb, deviceId] { std::this_thread::sleep_for(std::chrono::milliseconds(20)); cb((unsigned short)deviceId); }).detach();
    return 1;
}

int ItmSubscribedParamsGet(void* p, ItmParamInfo* data, unsigned short count)
{
    if (p != &g_ifItm || !data) return 0;
    std::lock_guard<std::recursive_mutex> l(g_lock);
    memset(data, 0, sizeof(ItmParamInfo) * count);
    int n = 0;
    for (auto& dp : g_itmPage)
        for (int id : page_params(dp.second))
            if (n < count)
            {
                data[n].idParam = id;
                auto u = g_itmUnits.find(id);
                data[n].unit = u == g_itmUnits.end() ? 0 : u->second.first;
                data[n].idDisplayDevice = (uint8_t)dp.first;
                ++n;
            }
    return 1;
}

int ItmParamsChangedEventSubscribe(void* p, CbItmPageChanged cb) { if (p != &g_ifItm) return 0; std::lock_guard<std::recursive_mutex> l(g_lock); g_cbItmParams = cb; return 1; }
int ItmAnalysisPageChangedEventSubscribe(void* p, CbVoid cb) { if (p != &g_ifItm) return 0; return 1; }   // the analysis page is changed only by the program here
int ItmPageAnalysisSet(void* p, int page) { if (p != &g_ifItm) return 0; if (g_itmAnalysisPage != page) record(fmt("ItmAnalysisPage %d", page)); g_itmAnalysisPage = page; return 1; }
int ItmPageAnalysisGet(void* p) { return p == &g_ifItm ? g_itmAnalysisPage : 0; }

int ItmUnitSet(void* p, int paramId, int unit, int total, int submit)
{
    if (p != &g_ifItm) return 0;
    std::lock_guard<std::recursive_mutex> l(g_lock);
    g_itmUnits[paramId] = std::make_pair(unit, total);
    return 1;
}
int ItmUnitSubmitAll(void* p)
{
    if (p != &g_ifItm) return 0;
    std::lock_guard<std::recursive_mutex> l(g_lock);
    std::string s = "ItmUnits";
    for (auto& u : g_itmUnits) s += fmt(" %d=%d", u.first, u.second.first);
    record_changed(g_itmLastUnits, s);
    return 1;
}
int ItmParameterSet(void* p, int paramId, float value, int submit)
{
    if (p != &g_ifItm) return 0;
    std::lock_guard<std::recursive_mutex> l(g_lock);
    g_itmValues[paramId] = value;
    return 1;
}
int ItmParameterSubmitAll(void* p)
{
    if (p != &g_ifItm) return 0;
    std::lock_guard<std::recursive_mutex> l(g_lock);
    std::string s = "ItmValues";
    for (auto& v : g_itmValues) s += fmt(" %d=%g", v.first, v.second);
    record_changed(g_itmLastValues, s);
    return 1;
}

// ---- tuning menu ------------------------------------------------------------------------------
static uint8_t g_tm[64] = { 1, 90, 100, 100, 0, 0, 0, 0, 100, 100, 100, 0, 0, 0, 100, 0 };
static const std::vector<uint8_t> g_tmDefault(g_tm, g_tm + sizeof g_tm);   // the start values, for the reset
static int g_clutchBitePoint = 50;
static bool g_tmSimplified = false;
static CbVoid g_cbTm;
static void tm_changed() { CbVoid cb = g_cbTm; if (cb) std::thread(cb).detach(); }

int TuningMenuDataGet(void* p, uint8_t* data, int apm)
{
    if (p != &g_ifTm || !data) return -1;
    std::lock_guard<std::recursive_mutex> l(g_lock);
    memcpy(data, g_tm, sizeof g_tm);
    return 0;
}
int TuningMenuDataSet(void* p, const uint8_t* data)
{
    if (p != &g_ifTm || !data) return -1;
    std::lock_guard<std::recursive_mutex> l(g_lock);
    memcpy(g_tm, data, sizeof g_tm);
    std::string s = "TuningMenu set";
    for (int k = 0; k < 24; ++k) s += fmt(" %d", g_tm[k]);
    record(s);
    return 0;
}
int TuningMenuDataEventSubscribe(void* p, CbVoid cb) { if (p != &g_ifTm) return 0; g_cbTm = cb; return 1; }
int TuningMenuIsSimplified(void* p) { return p == &g_ifTm && g_tmSimplified; }
int TuningMenuModeToggle(void* p) { if (p != &g_ifTm) return 0; g_tmSimplified = !g_tmSimplified; record(fmt("TuningMenu simplified=%d", g_tmSimplified)); tm_changed(); return 1; }
int TuningMenuIsAutoSetupAvailable(void* p) { return 0; }
int TuningMenuUserSetupSet(void* p, int idx) { if (p != &g_ifTm) return 0; g_tm[0] = (uint8_t)idx; record(fmt("TuningMenu setup=%d", idx)); tm_changed(); return 1; }
int TuningMenuDataReset(void* p)
{
    if (p != &g_ifTm) return 0;
    { std::lock_guard<std::recursive_mutex> l(g_lock); memcpy(g_tm, g_tmDefault.data(), sizeof g_tm); }
    record("TuningMenu reset");
    tm_changed();
    return 1;
}
int ClutchBitePointGet(void* dev) { return g_clutchBitePoint; }
int ClutchBitePointSet(void* dev, int v) { g_clutchBitePoint = v; record(fmt("ClutchBitePoint %d", v)); return 0; }

// ---- force feedback ---------------------------------------------------------------------------
struct FfbEffect { uint32_t duration, startDelay, gain; void* envelope; uint32_t dirType; int32_t dir0, dir1; uint32_t tsSize; void* ts; };
struct FfbConditional { int32_t offset, posCoeff, negCoeff; uint32_t posSat, negSat; int32_t deadBand; };
struct Effect { bool playing; };
static std::map<uint32_t, Effect> g_effects;
static uint32_t g_nextEffect = 1;

int EffectForceFeedbackDownload(void* p, uint32_t effectId, const FfbEffect* info, uint32_t flag, uint32_t** handle)
{
    if (p != &g_ifFfb || !info || !handle || !*handle) return -1;
    std::lock_guard<std::recursive_mutex> l(g_lock);
    uint32_t h = **handle;
    if (!g_effects.count(h)) { h = g_nextEffect++; **handle = h; }
    Effect& e = g_effects[h];
    if (flag & 0x10000000) e.playing = true;   // DL_FLAG.START
    std::string s = fmt("Ffb download type=%u handle=%u gain=%u flags=0x%x", effectId, h, info->gain, flag);
    if (info->ts && info->tsSize >= sizeof(FfbConditional))
    {
        const FfbConditional* c = (const FfbConditional*)info->ts;
        s += fmt(" coeff=%d/%d sat=%u/%u", c->posCoeff, c->negCoeff, c->posSat, c->negSat);
    }
    s += e.playing ? " playing" : "";
    record(s);
    return 0;
}
static Effect* effect_of(void* p, uint32_t* handle)
{
    if (p != &g_ifFfb || !handle) return nullptr;
    auto it = g_effects.find(*handle);
    return it == g_effects.end() ? nullptr : &it->second;
}
int EffectForceFeedbackStart(void* p, uint32_t* handle) { std::lock_guard<std::recursive_mutex> l(g_lock); Effect* e = effect_of(p, handle); if (!e) return -7; e->playing = true; record(fmt("Ffb start handle=%u", *handle)); return 0; }
int EffectForceFeedbackStop(void* p, uint32_t* handle) { std::lock_guard<std::recursive_mutex> l(g_lock); Effect* e = effect_of(p, handle); if (!e) return -7; e->playing = false; record(fmt("Ffb stop handle=%u", *handle)); return 0; }
int EffectForceFeedbackStatus(void* p, uint32_t* handle, uint32_t* status) { std::lock_guard<std::recursive_mutex> l(g_lock); Effect* e = effect_of(p, handle); if (!e) return -7; *status = e->playing ? 1 : 0; return 0; }
int EffectForceFeedbackDestroy(void* p, uint32_t* handle) { std::lock_guard<std::recursive_mutex> l(g_lock); Effect* e = effect_of(p, handle); if (!e) return -7; record(fmt("Ffb destroy handle=%u", *handle)); g_effects.erase(*handle); return 0; }

}
