/*
 * Stand-in for SharkDivertControl.dll, the control library of the split-tunnel driver that 042 Calvelix.SplitTunnel
 * calls (Native/DriverMethodsNative.cs). The driver is a Windows device and is not rebuilt: this library keeps the
 * driver's state in the process, so that 024, 025 and the VPN service's bypasser run here. 042's project builds it
 * with gcc; Directory.Build.targets places it under the file name the DllImport gives.
 *
 * A handle is a descriptor of /dev/null, since on Linux a SafeFileHandle closes its descriptor when disposed.
 * Release ends the handle's session (later calls on it fail with ERROR_INVALID_HANDLE) and leaves the descriptor to
 * its SafeFileHandle: a value written back would make the marshaller create a second SafeFileHandle, and the first
 * would close the descriptor again. The calls between begin and commit take effect at commit; abort drops them; a
 * call outside a transaction fails with ERROR_INVALID_FUNCTION. Results are Win32 codes (042's ResultCode), 0 success.
 */
#include <fcntl.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define SUCCESS 0
#define INVALID_FUNCTION 1
#define FILE_NOT_FOUND 2
#define INVALID_HANDLE 6
#define OUTOFMEMORY 14
#define INVALID_PARAMETER 87
#define MAX_SESSIONS 64

typedef struct { uint32_t ipv4; uint64_t ipv6; } NDivert_BindAddress;
typedef struct { const uint16_t *path; const uint16_t *cmd; } NDivert_PathArgs;
typedef struct { int16_t sin_family; uint16_t sin_port; uint32_t sin_addr; } SocketAddressIn;
typedef struct {
    int16_t sin6_family; uint16_t sin6_port; uint32_t sin6_flowinfo; uint8_t sin6_addr[16]; uint32_t sin6_scope_id;
} SocketAddressInV6;
typedef union { int16_t si_family; SocketAddressIn ipv4; SocketAddressInV6 ipv6; } SocketAddressInet;

typedef struct { uint16_t *path, *cmd; } App;
typedef struct {
    int on; NDivert_BindAddress main_ip, vpn_ip; int32_t split_for_apps;
    App *split_apps; int split_count; App *whitelist_apps; int whitelist_count;
} Split;
typedef struct {
    int on; NDivert_BindAddress vpn_ip; App *whitelist_apps; int whitelist_count;
    SocketAddressInet *whitelist_addresses; int address_count;
} Rebind;
typedef struct {
    int in_use, fd, in_transaction, split_changed, rebind_changed;
    Split split; Rebind rebind; /* the transaction's changes */
} Session;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Split driver_split;   /* what the driver applies now */
static Rebind driver_rebind;
static Session sessions[MAX_SESSIONS];

static uint16_t *copy_string(const uint16_t *s)
{
    if (!s) return NULL;
    size_t n = 0;
    while (s[n]) n++;
    uint16_t *copy = malloc((n + 1) * sizeof *s);
    if (copy) memcpy(copy, s, (n + 1) * sizeof *s);
    return copy;
}

static void free_apps(App *apps, int count)
{
    for (int i = 0; i < count; i++) { free(apps[i].path); free(apps[i].cmd); }
    free(apps);
}

static int copy_apps(const NDivert_PathArgs *apps, int count, App **out, int *out_count)
{
    if (count < 0 || (count > 0 && !apps)) return INVALID_PARAMETER;
    *out = count ? calloc(count, sizeof **out) : NULL;
    if (count && !*out) return OUTOFMEMORY;
    *out_count = count;
    for (int i = 0; i < count; i++) {
        (*out)[i].path = copy_string(apps[i].path);
        (*out)[i].cmd = copy_string(apps[i].cmd);
        if ((apps[i].path && !(*out)[i].path) || (apps[i].cmd && !(*out)[i].cmd)) return OUTOFMEMORY;
    }
    return SUCCESS;
}

static void clear_split(Split *s)
{
    free_apps(s->split_apps, s->split_count);
    free_apps(s->whitelist_apps, s->whitelist_count);
    memset(s, 0, sizeof *s);
}

static void clear_rebind(Rebind *r)
{
    free_apps(r->whitelist_apps, r->whitelist_count);
    free(r->whitelist_addresses);
    memset(r, 0, sizeof *r);
}

static void drop_changes(Session *s)
{
    clear_split(&s->split);
    clear_rebind(&s->rebind);
    s->in_transaction = s->split_changed = s->rebind_changed = 0;
}

static Session *find(intptr_t handle)
{
    for (int i = 0; i < MAX_SESSIONS; i++)
        if (sessions[i].in_use && sessions[i].fd == handle) return &sessions[i];
    return NULL;
}

/* Locks and finds the handle's session; *result tells why there is none, or none in a transaction. */
static Session *begin_call(intptr_t handle, int need_transaction, int *result)
{
    pthread_mutex_lock(&lock);
    Session *s = find(handle);
    *result = !s ? INVALID_HANDLE : need_transaction && !s->in_transaction ? INVALID_FUNCTION : SUCCESS;
    return *result == SUCCESS ? s : NULL;
}

static int end_call(int result)
{
    pthread_mutex_unlock(&lock);
    return result;
}

int32_t NDivert_AcquireDriver(intptr_t *handle)
{
    if (!handle) return INVALID_PARAMETER;
    int fd = open("/dev/null", O_RDWR | O_CLOEXEC);
    if (fd < 0) return FILE_NOT_FOUND;
    pthread_mutex_lock(&lock);
    Session *s = NULL;
    /* A session whose descriptor was disposed without release is free again. */
    for (int i = 0; i < MAX_SESSIONS && !s; i++)
        if (sessions[i].in_use && sessions[i].fd == fd) s = &sessions[i];
    for (int i = 0; i < MAX_SESSIONS && !s; i++)
        if (!sessions[i].in_use || fcntl(sessions[i].fd, F_GETFD) < 0) s = &sessions[i];
    if (!s) { close(fd); return end_call(OUTOFMEMORY); }
    drop_changes(s);
    s->in_use = 1;
    s->fd = fd;
    *handle = fd;
    return end_call(SUCCESS);
}

int32_t NDivert_ReleaseDriver(intptr_t *handle)
{
    int result;
    if (!handle) return INVALID_PARAMETER;
    Session *s = begin_call(*handle, 0, &result);
    if (s) { drop_changes(s); s->in_use = 0; }
    return end_call(result);
}

int32_t NDivert_GroupBeginTransaction(intptr_t handle)
{
    int result;
    Session *s = begin_call(handle, 0, &result);
    if (s && s->in_transaction) result = INVALID_FUNCTION;
    else if (s) s->in_transaction = 1;
    return end_call(result);
}

int32_t NDivert_GroupCommitTransaction(intptr_t handle)
{
    int result;
    Session *s = begin_call(handle, 1, &result);
    if (s) {
        if (s->split_changed) { clear_split(&driver_split); driver_split = s->split; memset(&s->split, 0, sizeof s->split); }
        if (s->rebind_changed) { clear_rebind(&driver_rebind); driver_rebind = s->rebind; memset(&s->rebind, 0, sizeof s->rebind); }
        drop_changes(s);
    }
    return end_call(result);
}

int32_t NDivert_GroupAbortTransaction(intptr_t handle)
{
    int result;
    Session *s = begin_call(handle, 1, &result);
    if (s) drop_changes(s);
    return end_call(result);
}

int32_t NDivert_SplitEnable(intptr_t handle, const NDivert_BindAddress *main_ip, const NDivert_BindAddress *vpn_ip,
                            int32_t split_for_apps, const NDivert_PathArgs *split_apps, int32_t split_count,
                            const NDivert_PathArgs *whitelist_apps, int32_t whitelist_count)
{
    int result;
    Session *s = begin_call(handle, 1, &result);
    if (!s) return end_call(result);
    if (!main_ip || !vpn_ip) return end_call(INVALID_PARAMETER);
    Split split = { .on = 1, .main_ip = *main_ip, .vpn_ip = *vpn_ip, .split_for_apps = split_for_apps };
    result = copy_apps(split_apps, split_count, &split.split_apps, &split.split_count);
    if (result == SUCCESS)
        result = copy_apps(whitelist_apps, whitelist_count, &split.whitelist_apps, &split.whitelist_count);
    if (result != SUCCESS) { clear_split(&split); return end_call(result); }
    clear_split(&s->split);
    s->split = split;
    s->split_changed = 1;
    return end_call(SUCCESS);
}

int32_t NDivert_SplitDisable(intptr_t handle)
{
    int result;
    Session *s = begin_call(handle, 1, &result);
    if (s) { clear_split(&s->split); s->split_changed = 1; }
    return end_call(result);
}

int32_t NDivert_VpnAdapterRebindEnable(intptr_t handle, const NDivert_BindAddress *vpn_ip,
                                       const NDivert_PathArgs *whitelist_apps, int32_t whitelist_count,
                                       const SocketAddressInet *addresses, int32_t address_count)
{
    int result;
    Session *s = begin_call(handle, 1, &result);
    if (!s) return end_call(result);
    if (!vpn_ip || address_count < 0 || (address_count > 0 && !addresses)) return end_call(INVALID_PARAMETER);
    Rebind rebind = { .on = 1, .vpn_ip = *vpn_ip };
    result = copy_apps(whitelist_apps, whitelist_count, &rebind.whitelist_apps, &rebind.whitelist_count);
    if (result == SUCCESS && address_count) {
        rebind.whitelist_addresses = malloc(address_count * sizeof *addresses);
        if (rebind.whitelist_addresses) {
            memcpy(rebind.whitelist_addresses, addresses, address_count * sizeof *addresses);
            rebind.address_count = address_count;
        }
        else result = OUTOFMEMORY;
    }
    if (result != SUCCESS) { clear_rebind(&rebind); return end_call(result); }
    clear_rebind(&s->rebind);
    s->rebind = rebind;
    s->rebind_changed = 1;
    return end_call(SUCCESS);
}

int32_t NDivert_VpnAdapterRebindDisable(intptr_t handle)
{
    int result;
    Session *s = begin_call(handle, 1, &result);
    if (s) { clear_rebind(&s->rebind); s->rebind_changed = 1; }
    return end_call(result);
}
