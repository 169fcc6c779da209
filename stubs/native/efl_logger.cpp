// Stand-in for LogHelper's native logging library (dll\WelmeniaJalnerioLogger.dll), only the exports
// PCUtilLogger calls. EFLInit opens <LogFilePath>/<LogFileName> (Windows '\' separators become '/',
// missing folders are made, ".log" is added to a name without an extension) and returns an index;
// EFLTraceB appends "<time> <app> [<level hex>] <text>" when the level shares a bit with the level
// mask given to EFLInit/EFLLevelSet (ALWAYS = 0xFFFFFFFF is always written). The registry key and
// size limit are not used here.
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <ctime>
#include <string>
#include <vector>
#include <mutex>
#include <sys/stat.h>
#include <sys/time.h>

#include "common.h"

struct Log { std::string path, app; unsigned mask; bool open; };
static std::vector<Log> g_logs;
static std::mutex g_lock;

static void make_dirs(const std::string& dir)
{
    for (size_t k = 1; k <= dir.size(); ++k)
        if (k == dir.size() || dir[k] == '/') mkdir(dir.substr(0, k).c_str(), 0755);
}

extern "C" {

int EFLInit(const char16_t* path, const char16_t* name, const char16_t* app, const char16_t* version,
            const char16_t* regKey, const char16_t* regName, unsigned level, int maxSize)
{
    std::string dir = u8(path), file = u8(name);
    for (auto& c : dir) if (c == '\\') c = '/';
    while (dir.size() > 1 && dir.back() == '/') dir.pop_back();
    if (file.find('.') == std::string::npos) file += ".log";
    if (!dir.empty()) make_dirs(dir);
    std::string full = dir.empty() ? file : dir + "/" + file;
    FILE* f = fopen(full.c_str(), "a");
    if (!f) return -1;
    fprintf(f, "---- %s %s started\n", u8(app).c_str(), u8(version).c_str());
    fclose(f);
    std::lock_guard<std::mutex> g(g_lock);
    g_logs.push_back(Log { full, u8(app), level, true });
    return (int)g_logs.size() - 1;
}

int EFLUninit(int idx)
{
    std::lock_guard<std::mutex> g(g_lock);
    if (idx < 0 || idx >= (int)g_logs.size() || !g_logs[idx].open) return 0;
    g_logs[idx].open = false;
    return 1;
}

void EFLLevelSet(int idx, unsigned level)
{
    std::lock_guard<std::mutex> g(g_lock);
    if (idx >= 0 && idx < (int)g_logs.size()) g_logs[idx].mask = level;
}

void EFLTraceB(int idx, unsigned level, const char16_t* text)
{
    std::lock_guard<std::mutex> g(g_lock);
    if (idx < 0 || idx >= (int)g_logs.size() || !g_logs[idx].open) return;
    Log& l = g_logs[idx];
    if (level != 0xFFFFFFFFu && (level & l.mask) == 0) return;
    FILE* f = fopen(l.path.c_str(), "a");
    if (!f) return;
    struct timeval tv; gettimeofday(&tv, nullptr);
    struct tm tm; localtime_r(&tv.tv_sec, &tm);
    char ts[32]; strftime(ts, sizeof ts, "%Y-%m-%d %H:%M:%S", &tm);
    std::string s = u8(text);
    fprintf(f, "%s.%03d %s [%08x] %s%s", ts, (int)(tv.tv_usec / 1000), l.app.c_str(), level, s.c_str(),
            (!s.empty() && s.back() == '\n') ? "" : "\n");
    fclose(f);
}

}
