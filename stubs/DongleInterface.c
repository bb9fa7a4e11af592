/*
 * Stand-in for DongleInterface.dll, the USB dongle's driver on the controller bus (a device,
 * not rebuilt here). It lets the program's DeviceDriver calls run: Mono maps each imported
 * entry point to a function below through the dllmap in IRConfigurator.exe.config.
 *
 * The bus holds three controllers: node 0 an Omni (product 6, IR version 3), node 1 an Omni2
 * (product 19, IR version 4) and node 2 a JSM (product 2, IR version 4). Each node has a 64 KiB
 * EEPROM kept in a file under $DONGLE_STATE_DIR (else /tmp/dongle-state), so a menu written to a
 * controller is still there at the next start.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>
#include <sys/stat.h>

enum { CXTN_RNET = 3, CXTN_INIT = 7 };
enum { RB_NONE = 0, RB_NO_REP = 2, RB_INV_NODE = 6, RB_INV_PARM = 7 };

#define NODE_COUNT 3
#define E2_SIZE 0x10000
#define ODI_CLASS_E2 0

#define IR_VERSION 0xff010A
#define STRUCT_INDEX_ADDR 0xff010B
#define STRING_CODES_ADDR 0xff010C
#define ACCESS_FINISHED 0xff010D
#define ASSIGN_FUNCS 0xff010E
#define WRITE_BEGIN 0xff010f
#define READ_BEGIN 0xff0112
#define SEQUENCE_INDEX_ADDR 0xff0113
#define IR_CONFIG_ADDR 0xff0114

static const uint16_t product_id[NODE_COUNT] = { 6, 19, 2 };

/* Table layout of each node: IR_VERSION, STRUCT_INDEX_ADDR, STRING_CODES_ADDR, ASSIGN_FUNCS,
 * SEQUENCE_INDEX_ADDR, IR_CONFIG_ADDR. */
static const uint32_t layout[2][6] = {
    /* version 3: structure 0x0100, index 0x0500, text 0x0700, IR codes 0x1700,
       shortcuts 0x5300 (8 bytes), sequence area 0x5400 */
    { 0x02040403, 0x05000100, 0x17000700, 0x00085300, 0x00005400, 0x00000000 },
    /* version 4: structure 0x0100, text index 0x0900, text 0x0B00, shortcuts 0x1B00 (8),
       sequence 0x1C00 (0x4B0 bytes), IR codes 0x2100 up to 0x7B00 */
    { 0x00000004, 0x09000100, 0x21000B00, 0x00081B00, 0x04B01C00, 0x00007B00 },
};

static struct timespec opened_at;
static uint8_t *e2[NODE_COUNT];

static double seconds_since_open(void)
{
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    return (now.tv_sec - opened_at.tv_sec) + (now.tv_nsec - opened_at.tv_nsec) / 1e9;
}

static void state_path(int node, char *path, size_t size)
{
    const char *dir = getenv("DONGLE_STATE_DIR");
    if (dir == NULL || *dir == '\0')
        dir = "/tmp/dongle-state";
    mkdir(dir, 0777);
    snprintf(path, size, "%s/node%d.e2", dir, node);
}

/* Loads a node's EEPROM from its file; a node never written reads as erased (0xFF). */
static uint8_t *node_e2(int node)
{
    char path[4096];
    FILE *f;

    if (e2[node] != NULL)
        return e2[node];
    e2[node] = malloc(E2_SIZE);
    memset(e2[node], 0xFF, E2_SIZE);
    state_path(node, path, sizeof path);
    f = fopen(path, "rb");
    if (f != NULL) {
        if (fread(e2[node], 1, E2_SIZE, f) != E2_SIZE)
            memset(e2[node], 0xFF, E2_SIZE);
        fclose(f);
    }
    return e2[node];
}

static void save_node(int node)
{
    char path[4096];
    FILE *f;

    state_path(node, path, sizeof path);
    f = fopen(path, "wb");
    if (f != NULL) {
        fwrite(e2[node], 1, E2_SIZE, f);
        fclose(f);
    }
}

/* One transfer on the bus takes a few milliseconds. */
static void bus_delay(void)
{
    usleep(3000);
}

void dongle_open(void)
{
    clock_gettime(CLOCK_MONOTONIC, &opened_at);
}

/* The dongle scans the bus for about a second after Open. */
int dongle_get_cxtn_status(void)
{
    return seconds_since_open() < 1.0 ? CXTN_INIT : CXTN_RNET;
}

int dongle_read_product_id(uint8_t node, uint16_t *prodID)
{
    if (node >= NODE_COUNT)
        return RB_NO_REP;
    *prodID = product_id[node];
    return RB_NONE;
}

int dongle_read_dime(uint8_t node, uint64_t *dime)
{
    if (node >= NODE_COUNT)
        return RB_NO_REP;
    /* serial 0x20 + node, letters B and C, date code 206 */
    *dime = (uint64_t)(0x20 + node) | (0xC1ull << 8) | (0x10ull << 16) | (206ull << 24);
    return RB_NONE;
}

int dongle_quick_upload_dword(uint8_t node, uint32_t odi, uint32_t *value)
{
    const uint32_t *params;

    if (node >= NODE_COUNT)
        return RB_NO_REP;
    params = layout[node == 0 ? 0 : 1];
    switch (odi) {
    case IR_VERSION: *value = params[0]; break;
    case STRUCT_INDEX_ADDR: *value = params[1]; break;
    case STRING_CODES_ADDR: *value = params[2]; break;
    case ASSIGN_FUNCS: *value = params[3]; break;
    case SEQUENCE_INDEX_ADDR: *value = params[4]; break;
    case IR_CONFIG_ADDR: *value = params[5]; break;
    default: return RB_INV_PARM;
    }
    bus_delay();
    return RB_NONE;
}

int dongle_quick_download_dword(uint8_t node, uint32_t odi, uint32_t value)
{
    (void)value;
    if (node >= NODE_COUNT)
        return RB_NO_REP;
    if (odi != READ_BEGIN && odi != WRITE_BEGIN && odi != ACCESS_FINISHED)
        return RB_INV_PARM;
    bus_delay();
    return RB_NONE;
}

static int check_access(uint8_t node, int odiClass, uint32_t start, uint32_t size)
{
    if (node >= NODE_COUNT)
        return RB_NO_REP;
    if (odiClass != ODI_CLASS_E2 || start > E2_SIZE || size > E2_SIZE - start)
        return RB_INV_PARM;
    return RB_NONE;
}

int dongle_quick_upload(uint8_t node, int odiClass, uint32_t start, uint8_t *buffer, uint32_t size, int singleByte)
{
    int error = check_access(node, odiClass, start, size);
    (void)singleByte;
    if (error != RB_NONE)
        return error;
    memcpy(buffer, node_e2(node) + start, size);
    bus_delay();
    return RB_NONE;
}

int dongle_quick_download(uint8_t node, int odiClass, uint32_t start, uint8_t *buffer, uint32_t size, int singleByte)
{
    int error = check_access(node, odiClass, start, size);
    (void)singleByte;
    if (error != RB_NONE)
        return error;
    memcpy(node_e2(node) + start, buffer, size);
    save_node(node);
    bus_delay();
    return RB_NONE;
}
