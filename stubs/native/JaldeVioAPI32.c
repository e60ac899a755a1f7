/*
 * Stand-in for the native update backend (JaldeVioAPI32.dll), built as a Linux shared library
 * under that name. It is not the backend: it keeps its settings in memory and answers from
 * plain files in the folder that JALDEVIO_STANDIN_FOLDER names:
 *   updates.txt       one offered update a line: type<TAB>version<TAB>download URL
 *   applications.txt  one application a line: identifier[<TAB>ops payload folder]
 *   records.txt       where TCSaveInformation appends every record it receives
 * Strings handed to the caller are UTF-16, as the managed side reads them.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

enum { OK = 0, ERR = 1, NOTINIT = 2, INVALID_ARGUMENT = 7 };
enum { VOPS_NOT_AVAILABLE = 0, VOPS_NOT_READY = 1, VOPS_READY = 2 };
enum { UPDATE_MAXVALUE = 7, MAX_ITEMS = 64, LINE = 2048 };

typedef uint16_t char16;

typedef struct { int type; char16 *version; char16 *url; } UpdateInformation;
typedef struct { int id; int totalClicks; const char16 *url; } ClickInfo;
typedef struct { int id; int totalSeconds; int totalCount; } PresentationInfo;

static int initialized;
static int checkFrequency = 1, searchBeta, updatesEnabled = 1, typeEnabled[UPDATE_MAXVALUE];
static UpdateInformation updates[MAX_ITEMS];
static int updateCount;
static char applicationIds[MAX_ITEMS][LINE], payloadFolders[MAX_ITEMS][LINE];
static char16 *applicationList[MAX_ITEMS];
static int applicationCount;
static char16 *lastPath;

/* UTF-8 to a newly allocated UTF-16 string; the caller owns it. */
static char16 *to_utf16(const char *text)
{
    size_t length = strlen(text), n = 0;
    char16 *out = malloc((length + 1) * sizeof(char16));
    const unsigned char *s = (const unsigned char *)text;

    while (*s) {
        uint32_t c = *s++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        c &= more == 3 ? 0x07 : more == 2 ? 0x0F : more == 1 ? 0x1F : 0x7F;
        for (; more > 0 && (*s & 0xC0) == 0x80; more--)
            c = (c << 6) | (*s++ & 0x3F);
        if (c >= 0x10000) {
            out[n++] = (char16)(0xD800 + ((c - 0x10000) >> 10));
            c = 0xDC00 + ((c - 0x10000) & 0x3FF);
        }
        out[n++] = (char16)c;
    }
    out[n] = 0;
    return out;
}

/* UTF-16 to UTF-8 into out, cut to size. */
static void to_utf8(const char16 *text, char *out, size_t size)
{
    size_t n = 0;

    for (; text && *text && n + 4 < size; text++) {
        uint32_t c = *text;
        if (c >= 0xD800 && c < 0xDC00 && text[1] >= 0xDC00 && text[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++text - 0xDC00);
        if (c < 0x80) {
            out[n++] = (char)c;
        } else if (c < 0x800) {
            out[n++] = (char)(0xC0 | c >> 6);
            out[n++] = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            out[n++] = (char)(0xE0 | c >> 12);
            out[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[n++] = (char)(0x80 | (c & 0x3F));
        } else {
            out[n++] = (char)(0xF0 | c >> 18);
            out[n++] = (char)(0x80 | ((c >> 12) & 0x3F));
            out[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[n] = 0;
}

static FILE *open_in_folder(const char *name, const char *mode)
{
    char path[LINE];
    const char *folder = getenv("JALDEVIO_STANDIN_FOLDER");

    if (folder == NULL)
        return NULL;
    snprintf(path, sizeof path, "%s/%s", folder, name);
    return fopen(path, mode);
}

/* Splits a line at its tabs into at most count fields; missing ones are empty. */
static void split(char *line, char **fields, int count)
{
    line[strcspn(line, "\r\n")] = 0;
    for (int i = 0; i < count; i++) {
        fields[i] = line;
        line += strcspn(line, "\t");
        if (*line)
            *line++ = 0;
    }
}

/* Reads the offered updates, keeping those of enabled types while updates are on. */
static int load_updates(void)
{
    char line[LINE], *fields[3];
    FILE *file = open_in_folder("updates.txt", "r");

    for (int i = 0; i < updateCount; i++) {
        free(updates[i].version);
        free(updates[i].url);
    }
    updateCount = 0;
    if (file == NULL)
        return ERR;
    while (updateCount < MAX_ITEMS && fgets(line, sizeof line, file)) {
        split(line, fields, 3);
        int type = atoi(fields[0]);
        if (!*fields[0] || !updatesEnabled || type < 0 || type >= UPDATE_MAXVALUE || !typeEnabled[type])
            continue;
        updates[updateCount].type = type;
        updates[updateCount].version = to_utf16(fields[1]);
        updates[updateCount].url = to_utf16(fields[2]);
        updateCount++;
    }
    fclose(file);
    return OK;
}

static void clear_applications(void);

int EnsureThatBackendIsRunning(int timeout)
{
    (void)timeout;
    return 0;
}

int EasyAPIInit(void)
{
    for (int i = 0; i < UPDATE_MAXVALUE; i++)
        typeEnabled[i] = 1;
    if (getenv("JALDEVIO_STANDIN_FOLDER") == NULL)
        return ERR;
    initialized = 1;
    clear_applications();
    load_updates();
    return OK;
}

int EasyAPIDeinit(void)
{
    initialized = 0;
    return OK;
}

static void clear_applications(void)
{
    for (int i = 0; i < applicationCount; i++)
        free(applicationList[i]);
    applicationCount = 0;
}

int ScanApplications(void)
{
    char line[LINE], *fields[2];
    FILE *file;

    if (!initialized)
        return NOTINIT;
    clear_applications();
    if ((file = open_in_folder("applications.txt", "r")) == NULL)
        return ERR;
    while (applicationCount < MAX_ITEMS && fgets(line, sizeof line, file)) {
        split(line, fields, 2);
        if (!*fields[0])
            continue;
        snprintf(applicationIds[applicationCount], LINE, "%s", fields[0]);
        snprintf(payloadFolders[applicationCount], LINE, "%s", fields[1]);
        applicationList[applicationCount] = to_utf16(fields[0]);
        applicationCount++;
    }
    fclose(file);
    return OK;
}

int CheckUpdatesNow(int scanApplications)
{
    int result;

    if (!initialized)
        return NOTINIT;
    if (scanApplications && (result = ScanApplications()) != OK)
        return result;
    return load_updates();
}

int GetApplicationList(int *count, char16 ***applications)
{
    if (!initialized)
        return NOTINIT;
    *count = applicationCount;
    *applications = applicationList;
    return OK;
}

int GetUpdatesList(UpdateInformation **data, int *number)
{
    if (!initialized)
        return NOTINIT;
    *data = updates;
    *number = updateCount;
    return OK;
}

static const char *payload_folder(const char *applicationIdentifier)
{
    for (int i = 0; i < applicationCount; i++)
        if (strcmp(applicationIds[i], applicationIdentifier) == 0)
            return payloadFolders[i];
    return NULL;
}

int VOPS_GetStatus(const char *applicationIdentifier, int *status)
{
    char manifest[LINE + 16];
    struct stat info;
    const char *folder;

    if (!initialized)
        return NOTINIT;
    folder = payload_folder(applicationIdentifier);
    *status = VOPS_NOT_AVAILABLE;
    if (folder != NULL && *folder && stat(folder, &info) == 0 && S_ISDIR(info.st_mode)) {
        snprintf(manifest, sizeof manifest, "%s/manifest.xml", folder);
        *status = stat(manifest, &info) == 0 ? VOPS_READY : VOPS_NOT_READY;
    }
    return OK;
}

int VOPS_GetPath(const char *applicationIdentifier, char16 **path)
{
    const char *folder;

    if (!initialized)
        return NOTINIT;
    folder = payload_folder(applicationIdentifier);
    if (folder == NULL || !*folder)
        return INVALID_ARGUMENT;
    free(lastPath);
    *path = lastPath = to_utf16(folder);
    return OK;
}

int TCSaveInformation(const PresentationInfo *presentations, unsigned presentationCount,
                      const ClickInfo *clicks, unsigned clickCount)
{
    char url[LINE];
    FILE *file;

    if (!initialized)
        return NOTINIT;
    if ((file = open_in_folder("records.txt", "a")) == NULL)
        return ERR;
    for (unsigned i = 0; i < clickCount; i++) {
        to_utf8(clicks[i].url, url, sizeof url);
        fprintf(file, "click\t%d\t%d\t%s\n", clicks[i].id, clicks[i].totalClicks, url);
    }
    for (unsigned i = 0; i < presentationCount; i++)
        fprintf(file, "presentation\t%d\t%d\t%d\n", presentations[i].id, presentations[i].totalSeconds,
                presentations[i].totalCount);
    fclose(file);
    return OK;
}

int SetCheckFrequency(int frequency)
{
    if (!initialized)
        return NOTINIT;
    checkFrequency = frequency;
    return OK;
}

int GetCheckFrequency(int *frequency)
{
    if (!initialized)
        return NOTINIT;
    *frequency = checkFrequency;
    return OK;
}

int SetSearchBetaVersions(int use)
{
    if (!initialized)
        return NOTINIT;
    searchBeta = use;
    return OK;
}

int GetSearchBetaVersions(int *use)
{
    if (!initialized)
        return NOTINIT;
    *use = searchBeta;
    return OK;
}

int IsUpdateTypeSupported(int type, int *flag)
{
    if (!initialized)
        return NOTINIT;
    *flag = type >= 0 && type < UPDATE_MAXVALUE;
    return OK;
}

int SetEnableUpdateType(int type, int flag)
{
    if (!initialized)
        return NOTINIT;
    if (type < 0 || type >= UPDATE_MAXVALUE)
        return INVALID_ARGUMENT;
    typeEnabled[type] = flag;
    return OK;
}

int GetEnableUpdateType(int type, int *flag)
{
    if (!initialized)
        return NOTINIT;
    if (type < 0 || type >= UPDATE_MAXVALUE)
        return INVALID_ARGUMENT;
    *flag = typeEnabled[type];
    return OK;
}

int SetEnableUpdates(int flag)
{
    if (!initialized)
        return NOTINIT;
    updatesEnabled = flag;
    return OK;
}

int GetEnableUpdates(int *flag)
{
    if (!initialized)
        return NOTINIT;
    *flag = updatesEnabled;
    return OK;
}
