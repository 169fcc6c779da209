// Stand-in for dll\GameTelemetryExtractor.dll (game launch/stop detection and telemetry frames),
// only the exports GameControlService calls. No game memory is read here.
//
// Detection: every GteDllGameLaunchDetectStart call arms one watcher on its own thread (a repeat call
// with the same callback re-arms that watcher with the new list). A watcher looks at the running
// processes every 250 ms (/proc/<pid>/cmdline argv[0] and /proc/<pid>/exe, base name compared
// without case, as Windows does) and calls a launch watcher once, with the listed exe name, when
// such a process runs; GteDllGameStopDetectStart arms a watcher that is called once when no process
// of that name runs any more. GteDllGameDetectorExit drops all watchers. A game is started by hand,
// e.g. `cp /bin/sleep /tmp/acs.exe && /tmp/acs.exe 600` or `bash -c 'exec -a acs.exe sleep 600'`.
//
// Frames: GteDllExtractStart succeeds when the file named by GTE_TELEMETRY_FILE can be opened (as
// the real one succeeds once the game has created its shared memory) and then feeds that file's
// lines, one JSON object per line in the form PCGameTelemetryDataJsonShared decodes, e.g.
//   {"Major":1,"Minor":0,"IsInGame":true,"iSpeed":123,"iGear":3,"RPM":6500,"MaxRPM":8000,"Throttle":0.8}
// to the callback, one line each GTE_FRAME_INTERVAL_MS (default 20) ms. Lines appended later are fed
// as they come (like tail -f); a file cut shorter is fed again from its start. An empty line is an
// empty packet. GteDllExtractStop ends the feed.
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <cctype>
#include <string>
#include <vector>
#include <mutex>
#include <thread>
#include <atomic>
#include <memory>
#include <chrono>
#include <dirent.h>
#include <unistd.h>
#include <sys/stat.h>

#include "common.h"

typedef void (*CbName)(const char16_t* name);
typedef void (*CbFrame)(const char16_t* json, int interval);

static std::mutex g_lock;

static std::u16string u16(const std::string& s)
{
    std::u16string r;
    for (size_t i = 0; i < s.size();)
    {
        unsigned char c = s[i];
        unsigned cp; int n;
        if (c < 0x80) { cp = c; n = 1; }
        else if ((c & 0xE0) == 0xC0) { cp = c & 0x1F; n = 2; }
        else if ((c & 0xF0) == 0xE0) { cp = c & 0x0F; n = 3; }
        else { cp = c & 0x07; n = 4; }
        for (int k = 1; k < n && i + k < s.size(); ++k) cp = (cp << 6) | (s[i + k] & 0x3F);
        i += n;
        if (cp >= 0x10000) { cp -= 0x10000; r += (char16_t)(0xD800 + (cp >> 10)); r += (char16_t)(0xDC00 + (cp & 0x3FF)); }
        else r += (char16_t)cp;
    }
    return r;
}

static std::string base_name(const std::string& p)
{
    size_t k = p.find_last_of("/\\");
    return k == std::string::npos ? p : p.substr(k + 1);
}

// base names (lower case) of the running processes
static std::vector<std::string> running()
{
    std::vector<std::string> r;
    DIR* d = opendir("/proc");
    if (!d) return r;
    while (dirent* e = readdir(d))
    {
        if (!isdigit((unsigned char)e->d_name[0])) continue;
        std::string dir = std::string("/proc/") + e->d_name;
        char buf[4096];
        FILE* f = fopen((dir + "/cmdline").c_str(), "r");
        if (f)
        {
            size_t n = fread(buf, 1, sizeof buf - 1, f);
            fclose(f);
            buf[n] = 0;
            if (n) r.push_back(lower(base_name(buf)));
        }
        ssize_t n = readlink((dir + "/exe").c_str(), buf, sizeof buf - 1);
        if (n > 0) { buf[n] = 0; r.push_back(lower(base_name(buf))); }
    }
    closedir(d);
    return r;
}

// One watcher per detect-start call, each on its own thread (as the real detector starts one per
// call), so a callback that takes long holds up no other watcher.
struct Watcher { std::vector<std::string> names; CbName cb; bool forStop; std::atomic<bool> cancelled { false }; };
static std::vector<std::shared_ptr<Watcher>> g_watchers;

static void watcher_run(std::shared_ptr<Watcher> w)
{
    while (!w->cancelled)
    {
        std::vector<std::string> now = running();
        std::string hit;
        for (auto& n : w->names)
        {
            std::string ln = lower(n);
            bool runs = false;
            for (auto& p : now) if (p == ln) { runs = true; break; }
            if (runs != w->forStop) { hit = n; break; }
        }
        if (!hit.empty())
        {
            {
                std::lock_guard<std::mutex> g(g_lock);
                if (w->cancelled) return;
                w->cancelled = true;
                for (size_t i = 0; i < g_watchers.size(); ++i) if (g_watchers[i] == w) { g_watchers.erase(g_watchers.begin() + i); break; }
            }
            std::u16string s = u16(hit);
            if (w->cb) w->cb(s.c_str());
            return;
        }
        for (int t = 0; t < 5 && !w->cancelled; ++t) std::this_thread::sleep_for(std::chrono::milliseconds(50));
    }
}

static void watcher_start(std::vector<std::string> names, CbName cb, bool forStop)
{
    auto w = std::make_shared<Watcher>();
    w->names = names; w->cb = cb; w->forStop = forStop;
    std::lock_guard<std::mutex> g(g_lock);
    // a repeat call with the same callback re-arms that watcher
    for (size_t i = 0; i < g_watchers.size();)
        if (g_watchers[i]->cb == cb && g_watchers[i]->forStop == forStop) { g_watchers[i]->cancelled = true; g_watchers.erase(g_watchers.begin() + i); }
        else ++i;
    g_watchers.push_back(w);
    std::thread(watcher_run, w).detach();
}

static void watchers_cancel()
{
    std::lock_guard<std::mutex> g(g_lock);
    for (auto& w : g_watchers) w->cancelled = true;
    g_watchers.clear();
}

// ---- frame feed -------------------------------------------------------------------------------
static std::thread& g_feeder = *new std::thread();
static std::atomic<bool> g_feederExit(false);

static void feeder_run(std::string path, CbFrame cb, int interval)
{
    long pos = 0;
    std::string partial;
    while (!g_feederExit)
    {
        struct stat st;
        if (stat(path.c_str(), &st) == 0 && st.st_size < pos) { pos = 0; partial.clear(); }
        FILE* f = fopen(path.c_str(), "r");
        bool fed = false;
        if (f && fseek(f, pos, SEEK_SET) == 0)
        {
            int ch;
            while (!g_feederExit && (ch = fgetc(f)) != EOF)
            {
                ++pos;
                if (ch == '\r') continue;
                if (ch != '\n') { partial += (char)ch; continue; }
                std::u16string s = u16(partial);
                partial.clear();
                cb(s.c_str(), interval);
                fed = true;
                std::this_thread::sleep_for(std::chrono::milliseconds(interval));
            }
        }
        if (f) fclose(f);
        if (!fed) std::this_thread::sleep_for(std::chrono::milliseconds(100));
    }
}

static void feeder_stop() { stop_thread(g_feeder, g_feederExit); }

extern "C" {

void GteDllInitialize() { }

void GteDllUninitialize()
{
    feeder_stop();
    watchers_cancel();
}

void GteDllGameLaunchDetectStart(const char16_t** list, int size, CbName cb)
{
    std::vector<std::string> names;
    for (int i = 0; i < size; ++i) if (list[i]) names.push_back(u8(list[i]));
    watcher_start(names, cb, false);
}

void GteDllGameStopDetectStart(const char16_t* name, CbName cb)
{
    watcher_start(std::vector<std::string> { u8(name) }, cb, true);
}

void GteDllGameDetectorExit() { watchers_cancel(); }

int GteDllExtractStart(int major, int minor, CbFrame cb)
{
    feeder_stop();
    const char* path = getenv("GTE_TELEMETRY_FILE");
    if (!path || !*path || !cb) return 0;
    FILE* f = fopen(path, "r");
    if (!f) return 0;
    fclose(f);
    const char* iv = getenv("GTE_FRAME_INTERVAL_MS");
    int interval = iv && atoi(iv) > 0 ? atoi(iv) : 20;
    g_feederExit = false;
    g_feeder = std::thread(feeder_run, std::string(path), cb, interval);
    return 1;
}

void GteDllExtractStop() { feeder_stop(); }

}
