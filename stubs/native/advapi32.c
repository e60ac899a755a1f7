/*
 * Stand-in for Windows' logon service (advapi32 LogonUser), for Linux under Mono.
 * It checks NO password: it only finds the account in the machine's user database and hands
 * back its uid as the token, which Mono's WindowsIdentity takes on Linux. An unknown account
 * fails with ERROR_LOGON_FAILURE (1326) as the last error.
 */
#include <errno.h>
#include <pwd.h>
#include <stddef.h>
#include <stdint.h>

#define ERROR_LOGON_FAILURE 1326

int LogonUser(const char *userName, const char *domain, const char *password,
              int logonType, int logonProvider, intptr_t *token)
{
    struct passwd *account = getpwnam(userName);

    (void)domain;
    (void)password;
    (void)logonType;
    (void)logonProvider;
    if (account == NULL) {
        errno = ERROR_LOGON_FAILURE;
        return 0;
    }
    *token = (intptr_t)account->pw_uid;
    return 1;
}
