/* Stand-in for LoadLibrary of Windows' kernel32.dll, which Mono lacks: EmbededResource's
 * Unicode import of it is looked up as LoadLibraryW in libkernel32.so. It opens the library
 * at that path with dlopen and returns its handle, or NULL. */
#include <dlfcn.h>
#include "utf16.h"

void *LoadLibraryW(const uint16_t *fileName)
{
    char *path = from_utf16(fileName, 1);
    void *handle = path ? dlopen(path, RTLD_NOW) : NULL;
    free(path);
    return handle;
}
