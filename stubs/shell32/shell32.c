/* A plain stand-in for the two functions of the Windows shell (shell32.dll) that BrowseFolderDlg calls.
 * Linux has no Windows shell and no Browse for Computer dialog, so SHBrowseForFolderW answers as if the
 * user had picked this machine, "localhost". Mono resolves DllImport("shell32.dll") to libshell32.so. */
#include <stdint.h>
#include <stdlib.h>

typedef struct {
    void *hwndOwner;
    void *pidlRoot;
    uint16_t *pszDisplayName;
    const uint16_t *lpszTitle;
    uint32_t ulFlags;
    void *lpfn;
    void *lParam;
    int32_t iImage;
} BROWSEINFOW;

/* Each pidl is a block that the caller frees with Marshal.FreeCoTaskMem, which is free() under Mono. */
static void *new_pidl(void)
{
    return calloc(1, 2);
}

int32_t SHGetSpecialFolderLocation(void *hwndOwner, int32_t nFolder, void **ppidl)
{
    (void)hwndOwner;
    (void)nFolder;
    *ppidl = new_pidl();
    return 0;
}

void *SHBrowseForFolderW(BROWSEINFOW *lpbi)
{
    const char *chosen = "localhost";
    int i;
    for (i = 0; chosen[i]; i++)
        lpbi->pszDisplayName[i] = (uint16_t)chosen[i];
    lpbi->pszDisplayName[i] = 0;
    return new_pidl();
}
