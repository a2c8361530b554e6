/* Stand-in for the game client, a Windows game that is not rebuilt here. Run as
   client.exe X Y MAP: it holds X, Y and the map number at the addresses that
   src/FaldonClient.cs reads, and prints the fast-patching flag at the start and each
   time it changes, until it is ended. */
#define _GNU_SOURCE
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/mman.h>
#include <unistd.h>

static void map_page(uintptr_t address) {
    if(mmap((void *)address, 4096, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_FIXED_NOREPLACE, -1, 0) != (void *)address) {
        perror("mmap");
        exit(1);
    }
}

int main(int argc, char **argv) {
    if(argc != 4) {
        fprintf(stderr, "usage: client.exe X Y MAP\n");
        return 2;
    }
    map_page(0x516000);
    map_page(0x73a000);
    *(int32_t *)0x516484 = atoi(argv[1]);
    *(int32_t *)0x516488 = atoi(argv[2]);
    *(int32_t *)0x73a614 = atoi(argv[3]);

    /* The page starts zeroed, so the flag differs from -1 and is printed at once. */
    volatile int32_t *fastPatching = (volatile int32_t *)0x73a6bc;
    for(int32_t shown = -1;; usleep(10000)) {
        if(*fastPatching != shown) {
            shown = *fastPatching;
            printf("fast patching flag %d\n", shown);
            fflush(stdout);
        }
    }
}
