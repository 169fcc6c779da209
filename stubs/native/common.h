// Shared by the native stand-ins: UTF-16 text from .NET (CharSet.Unicode) as UTF-8, lower-case text,
// and the stop of a worker thread.
#pragma once
#include <string>
#include <cctype>
#include <thread>
#include <atomic>

static std::string u8(const char16_t* s)
{
    std::string r;
    if (!s) return r;
    for (; *s; ++s)
    {
        unsigned c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000) { c = 0x10000 + ((c - 0xD800) << 10) + (s[1] - 0xDC00); ++s; }
        if (c < 0x80) r += (char)c;
        else if (c < 0x800) { r += (char)(0xC0 | (c >> 6)); r += (char)(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) { r += (char)(0xE0 | (c >> 12)); r += (char)(0x80 | ((c >> 6) & 0x3F)); r += (char)(0x80 | (c & 0x3F)); }
        else { r += (char)(0xF0 | (c >> 18)); r += (char)(0x80 | ((c >> 12) & 0x3F)); r += (char)(0x80 | ((c >> 6) & 0x3F)); r += (char)(0x80 | (c & 0x3F)); }
    }
    return r;
}

static std::string lower(std::string s)
{
    for (auto& c : s) c = (char)tolower((unsigned char)c);
    return s;
}

// Sets the thread's exit flag and waits for it (a thread that stops itself is detached instead).
static void stop_thread(std::thread& t, std::atomic<bool>& exitFlag)
{
    exitFlag = true;
    if (t.joinable())
    {
        if (t.get_id() == std::this_thread::get_id()) t.detach();
        else t.join();
    }
}
