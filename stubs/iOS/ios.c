/*
 * Stand-in for the native iOS side, a device: the UP_* entry points that the U3DXT plug-in
 * imports from "__Internal". U3DXT.csproj compiles this file into lib__Internal.so.
 *
 * It holds a shared application whose key window has a root view controller with a view, the
 * window list, the current device (model and idiom from the settings IOS_DEVICE_MODEL and
 * IOS_DEVICE_IDIOM, default "iPhone" and 0) and a few CoreFoundation values, each kept in the
 * JSON form the device's serializer gives. A native object inside JSON is written as
 * {"__uuid":"<id>","__type":"<wrapper class>"}.
 *
 * Strings are returned as malloc'd copies: the managed marshaller frees what it receives.
 * The stub_* functions are knobs for tests to arrange the device's state.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { const char *uuid; const char *value; } Pair;

/* Each window with its root view controller (NULL: none), in the order of the window list. */
static Pair windows[] = { { "window-1", "viewController-1" }, { "window-2", "viewController-2" } };
static Pair views[] = { { "viewController-1", "view-1" }, { "viewController-2", "view-2" } };
static Pair cfValues[] = {
    { "cfString-1", "\"Hole in one\"" },
    { "cfDictionary-1", "{\"course\":\"Links \\\"North\\\"\",\"par\":72,\"wind\":-3.5e0,"
                        "\"night\":false,\"holes\":[1,2,3],\"sponsor\":null}" },
};
#define COUNT(a) (sizeof(a) / sizeof((a)[0]))

static const char *keyWindow;
static const char *model = "iPhone";
static int idiom;
static int sharedApplicationCalls;

static char *copy(const char *s) { return s ? strdup(s) : NULL; }

static Pair *entry(Pair *pairs, size_t count, const char *uuid)
{
    for (size_t i = 0; i < count; i++)
        if (uuid && strcmp(pairs[i].uuid, uuid) == 0) return &pairs[i];
    return NULL;
}

static const char *find(Pair *pairs, size_t count, const char *uuid)
{
    Pair *p = entry(pairs, count, uuid);
    return p ? p->value : NULL;
}

void UP_CoreInit(void)
{
    const char *m = getenv("IOS_DEVICE_MODEL");
    const char *i = getenv("IOS_DEVICE_IDIOM");
    if (m) model = m;
    if (i) idiom = atoi(i);
    keyWindow = windows[0].uuid;
}

char *UP_UIApplication_sharedApplication(void) { sharedApplicationCalls++; return copy("application-1"); }
char *UP_UIApplication_get_keyWindow(const char *app) { (void)app; return copy(keyWindow); }

char *UP_UIApplication_get_windows(const char *app)
{
    char json[512] = "[";
    (void)app;
    for (size_t i = 0; i < COUNT(windows); i++)
        snprintf(json + strlen(json), sizeof json - strlen(json), "%s{\"__uuid\":\"%s\",\"__type\":\"UIWindow\"}",
                 i ? "," : "", windows[i].uuid);
    strcat(json, "]");
    return copy(json);
}

char *UP_UIWindow_get_rootViewController(const char *window) { return copy(find(windows, COUNT(windows), window)); }
char *UP_UIViewController_get_view(const char *controller) { return copy(find(views, COUNT(views), controller)); }

char *UP_UIDevice_currentDevice(void) { return copy("device-1"); }
char *UP_UIDevice_get_model(const char *device) { (void)device; return copy(model); }
int UP_UIDevice_get_userInterfaceIdiom(const char *device) { (void)device; return idiom; }

char *UP_CFType_jsonSerialize(const char *cf) { return copy(find(cfValues, COUNT(cfValues), cf)); }

/* Knobs. Arguments are copied by pointing into the tables: the caller's strings do not outlive the call. */
void stub_set_key_window(const char *window)
{
    Pair *w = entry(windows, COUNT(windows), window);
    keyWindow = w ? w->uuid : NULL;
}

void stub_set_root_view_controller(const char *window, const char *controller)
{
    Pair *w = entry(windows, COUNT(windows), window);
    Pair *c = entry(views, COUNT(views), controller);
    if (w) w->value = c ? c->uuid : NULL;
}

int stub_shared_application_calls(void) { return sharedApplicationCalls; }
