/*
 * Stand-in for the few Windows kernel32 calls the libraries make, for Linux under Mono.
 * Not Windows: LoadLibrary and GetProcAddress hand on to dlopen and dlsym, and CloseHandle
 * has no handle table to release, so it only succeeds.
 * Mono passes the library name as UTF-8.
 */
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>

void *LoadLibrary(const char *fileName)
{
    char path[4096];

    /* Windows looks in the current folder for a bare file name; dlopen would not. */
    if (strchr(fileName, '/') == NULL) {
        snprintf(path, sizeof path, "./%s", fileName);
        fileName = path;
    }
    return dlopen(fileName, RTLD_NOW | RTLD_LOCAL);
}

void *GetProcAddress(void *module, const char *procName)
{
    return dlsym(module, procName);
}

int CloseHandle(void *handle)
{
    (void)handle;
    return 1;
}
