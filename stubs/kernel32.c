/* Stand-in for Windows' kernel32.dll on Linux under Mono: only the four calls that
   src/memoryeditor.cs declares. The handle is the process id; memory moves through
   process_vm_readv and process_vm_writev. Each returns nonzero on success. */
#define _GNU_SOURCE
#include <signal.h>
#include <stdint.h>
#include <sys/types.h>
#include <sys/uio.h>

typedef ssize_t (*vm_call)(pid_t, const struct iovec *, unsigned long, const struct iovec *, unsigned long, unsigned long);

void *OpenProcess(uint32_t desiredAccess, int32_t inheritHandle, uint32_t processId) {
    /* Zero when there is no such process. */
    return kill((pid_t)processId, 0) == 0 ? (void *)(intptr_t)processId : 0;
}

int32_t CloseHandle(void *handle) {
    return 1;
}

static int32_t move_memory(vm_call call, void *process, void *address, void *buffer, uint32_t size, intptr_t *moved) {
    struct iovec local = { buffer, size };
    struct iovec remote = { address, size };
    ssize_t count = call((pid_t)(intptr_t)process, &local, 1, &remote, 1, 0);

    *moved = count < 0 ? 0 : count;
    return count == (ssize_t)size;
}

int32_t ReadProcessMemory(void *process, void *address, void *buffer, uint32_t size, intptr_t *bytesRead) {
    return move_memory(process_vm_readv, process, address, buffer, size, bytesRead);
}

int32_t WriteProcessMemory(void *process, void *address, void *buffer, uint32_t size, intptr_t *bytesWritten) {
    return move_memory(process_vm_writev, process, address, buffer, size, bytesWritten);
}
